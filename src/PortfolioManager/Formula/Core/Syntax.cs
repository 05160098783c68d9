using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

/// <summary>The kind of a syntax node of the formula language.</summary>
public enum FormulaNodeKind
{
    Program,
    EmptyStatement,
    ExpressionStatement,
    BlockStatement,
    VariableDeclaration,
    VariableDeclarator,
    IfStatement,
    WhileStatement,
    DoWhileStatement,
    ForStatement,
    ForInStatement,
    BreakStatement,
    ContinueStatement,
    ReturnStatement,
    ThrowStatement,
    TryStatement,
    CatchClause,
    SwitchStatement,
    SwitchCase,
    LabeledStatement,
    WithStatement,
    DebuggerStatement,
    FunctionDeclaration,
    FunctionExpression,
    Identifier,
    Literal,
    ThisExpression,
    ArrayExpression,
    ObjectExpression,
    Property,
    AssignmentExpression,
    BinaryExpression,
    LogicalExpression,
    UnaryExpression,
    UpdateExpression,
    ConditionalExpression,
    CallExpression,
    NewExpression,
    MemberExpression,
    SequenceExpression
}

/// <summary>Assignment operators, in the order =, +=, -=, *=, /=, %=, &amp;=, |=, ^=, &lt;&lt;=, &gt;&gt;=, &gt;&gt;&gt;=.</summary>
internal enum AssignmentOperatorKind
{
    Assign,
    AddAssign,
    SubtractAssign,
    MultiplyAssign,
    DivideAssign,
    ModuloAssign,
    BitwiseAndAssign,
    BitwiseOrAssign,
    BitwiseXorAssign,
    LeftShiftAssign,
    RightShiftAssign,
    UnsignedRightShiftAssign
}

/// <summary>Logical operators: And is &amp;&amp;, Or is ||.</summary>
internal enum LogicalOperatorKind
{
    And,
    Or
}

/// <summary>
/// Unary operators, in the order the parser reads them: Plus +, Minus -, Increment ++, Decrement --,
/// BitwiseNot ~, Not !, Delete delete, Void void, TypeOf typeof.
/// </summary>
internal enum UnaryOperatorKind
{
    Plus,
    Minus,
    Increment,
    Decrement,
    BitwiseNot,
    Not,
    Delete,
    Void,
    TypeOf
}

/// <summary>A line and column in formula text.</summary>
public sealed class SourcePosition
{
    public SourcePosition(int line, int column)
    {
        Line = line;
        Column = column;
    }

    public int Line { get; }
    public int Column { get; }
}

/// <summary>Where a syntax node stands in the formula text.</summary>
public sealed class SourceRange
{
    public SourcePosition Start;
    public SourcePosition End;
    public string Source;

    /// <summary>The start and end, under the names the step hooks use.</summary>
    public SourcePosition From => Start;
    public SourcePosition To => End ?? Start;
}

/// <summary>A node that has a text value (an identifier's name or a literal's text).</summary>
public interface INamed
{
    string GetValueText();
}

/// <summary>A scope-owning node: its function and variable declarations.</summary>
public interface IItemList
{
    IList<ChartSeriesNode> GetItems();
    IList<ItemGroup2> GetSecondaryItems();
}

public interface IItemListEditor
{
    void SetItems(IList<ChartSeriesNode> value);
    void SetSecondaryItems(IList<ItemGroup2> value);
}

/// <summary>A function node: its name, parameters and body.</summary>
public interface IPositionSource : IItemList
{
    LabelledItem Document { get; }
    IEnumerable<LabelledItem> Documents { get; }
    bool IsEnabled { get; }
}

/// <summary>The body of a function node.</summary>
internal static class PositionSourceExtensions
{
    public static Expression2 GetBody(this IPositionSource function)
    {
        ChartSeriesNode declaration = function as ChartSeriesNode;
        return declaration != null ? declaration.Target : ((QueryContext)function).Filter;
    }
}

/// <summary>A binding that reads and writes a member of the .NET object last given.</summary>
internal interface IDataSink
{
    void SetTarget(object target);
}

/// <summary>Base of every expression node.</summary>
public class ComponentBase : ModelBase
{
}

/// <summary>Base of every statement node; Text is the label set on it by a labelled statement.</summary>
public class Expression2 : ModelBase
{
    public string Text;

    public SourceRange Position => Config;

    public SourceRange Range => Config;
}

/// <summary>A comment found in the formula text.</summary>
public sealed class FilterSpec
{
    public string Text;
}

/// <summary>The kind of a token.</summary>
public enum ExportSource
{
    EndOfSource,
    Identifier,
    Keyword,
    NumericLiteral,
    StringLiteral,
    Punctuator,
    BooleanLiteral,
    NullLiteral
}

/// <summary>A syntax error in formula text, with its position.</summary>
public sealed class ParseException : Exception
{
    public ParseException(string message, int index, int line, int column)
        : base(message)
    {
        Index = index;
        Line = line;
        Column = column;
    }

    public int Index { get; }
    public int Line { get; }
    public int Column { get; }
}

/// <summary>The kind of an object literal member.</summary>
internal enum SettingsScope
{
    Data,
    Get,
    Set
}

internal sealed class EmptyNode : Expression2
{
}

/// <summary>if: Operand is the test, Low the statement when true, High the one when false.</summary>
internal sealed class InNode : Expression2
{
    public ComponentBase Operand;
    public Expression2 Low;
    public Expression2 High;
}

/// <summary>while: Left is the test, Right the body.</summary>
internal sealed class OrNode : Expression2
{
    public ComponentBase Left;
    public Expression2 Right;
}

/// <summary>for: Owner the initializer, Condition the test, WhenTrue the body, WhenFalse the update.</summary>
internal sealed class QueryNode : Expression2
{
    public ModelBase Owner;
    public ComponentBase Condition;
    public Expression2 WhenTrue;
    public ComponentBase WhenFalse;
}

/// <summary>for-in: Operand the variable, Left the object, Right the body.</summary>
internal sealed class ExpressionNode : Expression2
{
    public ModelBase Operand;
    public ComponentBase Left;
    public Expression2 Right;
}

/// <summary>return with an optional value.</summary>
internal sealed class NotNode : Expression2
{
    public ComponentBase Operand;
}

/// <summary>switch: Source is the value, Keys the cases.</summary>
internal sealed class BetweenNode : Expression2
{
    public ComponentBase Source;
    public IEnumerable<SeriesCollection> Keys;
}

/// <summary>try: Left the block, Criteria the catch clauses, Right the finally block.</summary>
internal sealed class ComparisonNode : Expression2
{
    public Expression2 Left;
    public IEnumerable<PairedLink> Criteria;
    public Expression2 Right;
}

/// <summary>A block of statements.</summary>
internal sealed class GroupNode : Expression2
{
    public IEnumerable<Expression2> Children;
}

internal sealed class DebugNode : Expression2
{
}

/// <summary>throw with its value.</summary>
internal sealed class ThrowNode : Expression2
{
    public ComponentBase Value;
}

/// <summary>A binary operator with its two operands.</summary>
internal sealed class BinaryNode : ComponentBase
{
    public string Operator;
    public ComponentBase Left;
    public ComponentBase Right;
}

/// <summary>Member access: Owner.Member, or Owner[Member] when Computed.</summary>
internal sealed class MemberNode : ComponentBase
{
    public ComponentBase Owner;
    public ComponentBase Member;
    public bool Computed;
}

/// <summary>++ or -- before or after its operand.</summary>
internal sealed class UpdateNode : ComponentBase
{
    public bool Increment;
    public bool Prefix;
    public ComponentBase Operand;
}

internal sealed class ThisNode : ComponentBase
{
}

/// <summary>Expressions separated by commas; the value is the last one's.</summary>
internal sealed class SequenceNode : ComponentBase
{
    public IList<ComponentBase> Items;
}

/// <summary>new Callee(Arguments).</summary>
internal sealed class NewNode : ComponentBase
{
    public ComponentBase Callee;
    public IList<ComponentBase> Arguments;
}

/// <summary>An object literal; each property is a SettingsHolder2.</summary>
internal sealed class ObjectNode : ComponentBase
{
    public IList<SettingsHolder2> Properties;
}

/// <summary>How a statement completed.</summary>
internal enum ResultKind
{
    Normal,
    Break,
    Continue,
    Return,
    Throw,
    Error,
    Failed = Throw,
    Faulted = Error
}

/// <summary>
/// The completion of a statement: its kind, its value, the label of a break or continue, where a
/// throw happened and the captured exception of an error.
/// </summary>
internal sealed class EvaluationResult2
{
    private readonly ResultKind kind;
    private readonly string label;
    private readonly SourceRange location;
    private readonly ExceptionDispatchInfo errorInfo;

    public EvaluationResult2(ResultKind kind, FormulaValue value, string label, SourceRange location = null, ExceptionDispatchInfo errorInfo = null)
    {
        this.kind = kind;
        Value = value;
        this.label = label;
        this.location = location;
        this.errorInfo = errorInfo;
    }

    public FormulaValue Value { get; }

    public ResultKind Kind() => kind;
    public string Label() => label;
    public SourceRange Location() => location;
    public ExceptionDispatchInfo ErrorInfo() => errorInfo;

    public FormulaValue GetValue() => Value ?? FormulaValue.Undefined;
    public OptionalValue<SourceRange> GetOptionalLocation() => location != null ? location : default(OptionalValue<SourceRange>);

    // Names the callers use for the members above.
    public ResultKind GetStatus() => kind;
    public ExceptionDispatchInfo GetDispatchInfo() => errorInfo;

    public static EvaluationResult2 Normal() => new EvaluationResult2(ResultKind.Normal, null, null);
    public static EvaluationResult2 Normal(FormulaValue value) => new EvaluationResult2(ResultKind.Normal, value, null);
    public static EvaluationResult2 Break(string label) => new EvaluationResult2(ResultKind.Break, null, label);
    public static EvaluationResult2 Continue(string label) => new EvaluationResult2(ResultKind.Continue, null, label);
    public static EvaluationResult2 Return(FormulaValue value) => new EvaluationResult2(ResultKind.Return, value, null);
    public static EvaluationResult2 Throw(FormulaValue value, SourceRange location) => new EvaluationResult2(ResultKind.Throw, value, null, location);
    public static EvaluationResult2 Error(ExceptionDispatchInfo errorInfo) => new EvaluationResult2(ResultKind.Error, null, null, null, errorInfo);
}

/// <summary>One entry of a declarative scope: its value (Value), whether it may be written
/// (IsMutable) and whether it may be removed (IsDeletable).</summary>
internal sealed class ScopeEntry
{
    public FormulaValue Value;
    public bool IsDeletable;
    public bool IsMutable;
}

/// <summary>Whether the region being stepped through is included (RuleResolver).</summary>
internal enum ValueResult
{
    Undecided,
    Included,
    Excluded
}
