using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reads formula text into syntax nodes: a program of statements (var, function, if, for, for-in,
/// while, do-while, break, continue, return, throw, try, switch, labels, blocks) over expressions
/// with the usual operator precedence. A number with an m suffix is a decimal. The first error
/// throws ParseException with its line and column.
/// </summary>
public sealed class FormulaParser
{
    private static readonly HashSet<string> Keywords = new HashSet<string>
    {
        "break", "case", "catch", "continue", "debugger", "default", "delete", "do", "else", "finally",
        "for", "function", "if", "in", "instanceof", "new", "return", "switch", "this", "throw", "try",
        "typeof", "var", "void", "while", "with", "true", "false", "null"
    };

    private static readonly string[] Punctuators =
    {
        ">>>=", "===", "!==", ">>>", "<<=", ">>=", "<=", ">=", "==", "!=", "&&", "||", "++", "--", "+=", "-=",
        "*=", "/=", "%=", "&=", "|=", "^=", "<<", ">>", "{", "}", "(", ")", "[", "]", ";", ",", "<", ">",
        "+", "-", "*", "/", "%", "&", "|", "^", "!", "~", "?", ":", "=", "."
    };

    private static readonly Dictionary<string, int> BinaryPrecedence = new Dictionary<string, int>
    {
        { "||", 1 }, { "&&", 2 }, { "|", 3 }, { "^", 4 }, { "&", 5 },
        { "==", 6 }, { "!=", 6 }, { "===", 6 }, { "!==", 6 },
        { "<", 7 }, { ">", 7 }, { "<=", 7 }, { ">=", 7 }, { "in", 7 }, { "instanceof", 7 },
        { "<<", 8 }, { ">>", 8 }, { ">>>", 8 },
        { "+", 9 }, { "-", 9 }, { "*", 10 }, { "/", 10 }, { "%", 10 }
    };

    private static readonly string[] AssignmentOperators = { "=", "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "<<=", ">>=", ">>>=" };

    private readonly bool strict;
    private readonly Stack<RecordCollections> scopes = new Stack<RecordCollections>();
    private string source;
    private string sourceName;
    private List<ExportOptions> tokens;
    private int position;
    private bool allowIn = true;

    public FormulaParser()
        : this(false)
    {
    }

    public FormulaParser(bool strict)
    {
        this.strict = strict;
    }

    public LinkedModelSet Parse(string code) => Parse(code, new SessionFlags());

    public LinkedModelSet Parse(string code, SessionFlags flags)
    {
        source = code ?? string.Empty;
        sourceName = flags != null ? flags.GetLabel() : string.Empty;
        tokens = Tokenize(source);
        position = 0;

        RecordCollections scope = EnterScope();
        LinkedModelSet program = Start<LinkedModelSet>(FormulaNodeKind.Program);
        List<Expression2> body = new List<Expression2>();
        while (Peek().Source != ExportSource.EndOfSource)
        {
            body.Add(ParseStatement());
        }

        program.BaseItems = body;
        program.Records = tokens;
        program.Entries = new List<FilterSpec>();
        program.Lines = new List<ParseException>();
        program.IsEnabled = strict;
        LeaveScope(scope, program);
        return program;
    }

    // ---- tokens ----

    private List<ExportOptions> Tokenize(string text)
    {
        List<ExportOptions> list = new List<ExportOptions>();
        int index = 0;
        int line = 1;
        int lineStart = 0;
        bool newLineBefore = false;

        while (true)
        {
            while (index < text.Length)
            {
                char c = text[index];
                if (c == '\n')
                {
                    line++;
                    lineStart = index + 1;
                    newLineBefore = true;
                    index++;
                }
                else if (char.IsWhiteSpace(c))
                {
                    index++;
                }
                else if (c == '/' && index + 1 < text.Length && text[index + 1] == '/')
                {
                    while (index < text.Length && text[index] != '\n') index++;
                }
                else if (c == '/' && index + 1 < text.Length && text[index + 1] == '*')
                {
                    int end = text.IndexOf("*/", index + 2, StringComparison.Ordinal);
                    if (end < 0) throw Error("Unterminated comment", index, line, index - lineStart);
                    for (int i = index; i < end; i++)
                    {
                        if (text[i] == '\n')
                        {
                            line++;
                            lineStart = i + 1;
                            newLineBefore = true;
                        }
                    }

                    index = end + 2;
                }
                else
                {
                    break;
                }
            }

            ExportOptions token = new ExportOptions();
            token.Position = index;
            token.Limit = line;
            token.OptionalId = index - lineStart;
            token.IsActive = newLineBefore;
            newLineBefore = false;

            if (index >= text.Length)
            {
                token.Source = ExportSource.EndOfSource;
                token.Label = string.Empty;
                list.Add(token);
                return list;
            }

            char first = text[index];
            if (char.IsLetter(first) || first == '_' || first == '$')
            {
                int start = index;
                while (index < text.Length && (char.IsLetterOrDigit(text[index]) || text[index] == '_' || text[index] == '$')) index++;
                string word = text.Substring(start, index - start);
                token.Label = word;
                if (word == "true" || word == "false")
                {
                    token.Source = ExportSource.BooleanLiteral;
                    token.Tag = word == "true";
                }
                else if (word == "null")
                {
                    token.Source = ExportSource.NullLiteral;
                }
                else
                {
                    token.Source = Keywords.Contains(word) ? ExportSource.Keyword : ExportSource.Identifier;
                }
            }
            else if (char.IsDigit(first) || (first == '.' && index + 1 < text.Length && char.IsDigit(text[index + 1])))
            {
                int start = index;
                token.Source = ExportSource.NumericLiteral;
                if (first == '0' && index + 1 < text.Length && (text[index + 1] == 'x' || text[index + 1] == 'X'))
                {
                    index += 2;
                    while (index < text.Length && Uri.IsHexDigit(text[index])) index++;
                    token.Tag = (double)Convert.ToInt64(text.Substring(start + 2, index - start - 2), 16);
                }
                else
                {
                    while (index < text.Length && char.IsDigit(text[index])) index++;
                    if (index < text.Length && text[index] == '.')
                    {
                        index++;
                        while (index < text.Length && char.IsDigit(text[index])) index++;
                    }

                    if (index < text.Length && (text[index] == 'e' || text[index] == 'E'))
                    {
                        int exponent = index + 1;
                        if (exponent < text.Length && (text[exponent] == '+' || text[exponent] == '-')) exponent++;
                        if (exponent < text.Length && char.IsDigit(text[exponent]))
                        {
                            index = exponent;
                            while (index < text.Length && char.IsDigit(text[index])) index++;
                        }
                    }

                    string number = text.Substring(start, index - start);
                    if (index < text.Length && (text[index] == 'm' || text[index] == 'M'))
                    {
                        index++;
                        token.Tag = decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        token.Tag = double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }

                if (index < text.Length && (char.IsLetter(text[index]) || text[index] == '_'))
                {
                    throw Error("Unexpected character after a number", index, line, index - lineStart);
                }

                token.Label = text.Substring(start, index - start);
            }
            else if (first == '"' || first == '\'')
            {
                int start = index;
                StringBuilder value = new StringBuilder();
                index++;
                while (true)
                {
                    if (index >= text.Length || text[index] == '\n')
                    {
                        throw Error("Unterminated string", start, line, start - lineStart);
                    }

                    char c = text[index++];
                    if (c == first) break;
                    if (c != '\\')
                    {
                        value.Append(c);
                        continue;
                    }

                    if (index >= text.Length) throw Error("Unterminated string", start, line, start - lineStart);
                    char escaped = text[index++];
                    switch (escaped)
                    {
                        case 'n': value.Append('\n'); break;
                        case 't': value.Append('\t'); break;
                        case 'r': value.Append('\r'); break;
                        case 'b': value.Append('\b'); break;
                        case 'f': value.Append('\f'); break;
                        case 'v': value.Append('\v'); break;
                        case '0': value.Append('\0'); break;
                        case 'u':
                            if (index + 4 > text.Length) throw Error("Invalid escape", index, line, index - lineStart);
                            value.Append((char)Convert.ToInt32(text.Substring(index, 4), 16));
                            index += 4;
                            break;
                        case 'x':
                            if (index + 2 > text.Length) throw Error("Invalid escape", index, line, index - lineStart);
                            value.Append((char)Convert.ToInt32(text.Substring(index, 2), 16));
                            index += 2;
                            break;
                        default: value.Append(escaped); break;
                    }
                }

                token.Source = ExportSource.StringLiteral;
                token.Tag = value.ToString();
                token.Label = text.Substring(start, index - start);
            }
            else
            {
                string punctuator = null;
                foreach (string candidate in Punctuators)
                {
                    if (string.CompareOrdinal(text, index, candidate, 0, candidate.Length) == 0)
                    {
                        punctuator = candidate;
                        break;
                    }
                }

                if (punctuator == null)
                {
                    throw Error("Unexpected character '" + first + "'", index, line, index - lineStart);
                }

                token.Source = ExportSource.Punctuator;
                token.Label = punctuator;
                index += punctuator.Length;
            }

            token.Indexes = new[] { token.Position, index };
            list.Add(token);
        }
    }

    private ParseException Error(string message, int index, int line, int column)
    {
        return new ParseException("Line " + line + ": " + message, index, line, column + 1);
    }

    private ParseException Unexpected(ExportOptions token)
    {
        string text = token.Source == ExportSource.EndOfSource ? "end of input" : "token " + token.Label;
        return Error("Unexpected " + text, token.Position, token.Limit, token.OptionalId ?? 0);
    }

    private ExportOptions Peek() => tokens[position];

    private ExportOptions Next() => tokens[position++];

    private bool Match(string punctuatorOrKeyword)
    {
        ExportOptions token = Peek();
        return (token.Source == ExportSource.Punctuator || token.Source == ExportSource.Keyword) && token.Label == punctuatorOrKeyword;
    }

    private bool Accept(string punctuatorOrKeyword)
    {
        if (!Match(punctuatorOrKeyword)) return false;
        position++;
        return true;
    }

    private void Expect(string punctuatorOrKeyword)
    {
        if (!Accept(punctuatorOrKeyword)) throw Unexpected(Peek());
    }

    private void ConsumeSemicolon()
    {
        if (Accept(";")) return;
        ExportOptions token = Peek();
        if (Match("}") || token.Source == ExportSource.EndOfSource || token.IsActive) return;
        throw Unexpected(token);
    }

    private string ExpectIdentifier()
    {
        ExportOptions token = Next();
        if (token.Source != ExportSource.Identifier) throw Unexpected(token);
        return token.Label;
    }

    // ---- nodes ----

    private T Start<T>(FormulaNodeKind kind) where T : ModelBase, new()
    {
        ExportOptions token = Peek();
        T node = new T();
        node.Context = kind;
        node.Codes = new[] { token.Position, token.Position };
        node.Config = new SourceRange
        {
            Start = new SourcePosition(token.Limit, (token.OptionalId ?? 0) + 1),
            Source = sourceName
        };
        return node;
    }

    private LabelledItem Identifier(string name, ExportOptions token)
    {
        LabelledItem node = new LabelledItem();
        node.Context = FormulaNodeKind.Identifier;
        node.label = name;
        node.Config = new SourceRange { Start = new SourcePosition(token.Limit, (token.OptionalId ?? 0) + 1), Source = sourceName };
        return node;
    }

    private RecordCollections EnterScope()
    {
        RecordCollections scope = new RecordCollections();
        scope.SetSecondaryItems(new List<ItemGroup2>());
        scopes.Push(scope);
        return scope;
    }

    private void LeaveScope(RecordCollections scope, IItemListEditor owner)
    {
        scopes.Pop();
        owner.SetItems(scope.GetItems());
        owner.SetSecondaryItems(scope.GetSecondaryItems());
    }

    // ---- statements ----

    private Expression2 ParseStatement()
    {
        ExportOptions token = Peek();
        if (token.Source == ExportSource.Punctuator)
        {
            if (token.Label == "{") return ParseBlock();
            if (token.Label == ";")
            {
                EmptyNode empty = Start<EmptyNode>(FormulaNodeKind.EmptyStatement);
                Next();
                return empty;
            }
        }

        if (token.Source == ExportSource.Keyword)
        {
            switch (token.Label)
            {
                case "var": return ParseVariableStatement();
                case "function": return ParseFunctionDeclaration();
                case "if": return ParseIf();
                case "for": return ParseFor();
                case "while": return ParseWhile();
                case "do": return ParseDoWhile();
                case "break":
                case "continue": return ParseJump(token.Label == "break");
                case "return": return ParseReturn();
                case "throw": return ParseThrow();
                case "try": return ParseTry();
                case "switch": return ParseSwitch();
                case "with": return ParseWith();
                case "debugger":
                    DebugNode debug = Start<DebugNode>(FormulaNodeKind.DebuggerStatement);
                    Next();
                    ConsumeSemicolon();
                    return debug;
            }
        }

        if (token.Source == ExportSource.Identifier && tokens[position + 1].Source == ExportSource.Punctuator && tokens[position + 1].Label == ":")
        {
            ReferencedTag labelled = Start<ReferencedTag>(FormulaNodeKind.LabeledStatement);
            Next();
            Next();
            labelled.Tag = Identifier(token.Label, token);
            labelled.Parent = ParseStatement();
            return labelled;
        }

        SingleReferenceRecord statement = Start<SingleReferenceRecord>(FormulaNodeKind.ExpressionStatement);
        statement.Reference = ParseExpression();
        ConsumeSemicolon();
        return statement;
    }

    private GroupNode ParseBlock()
    {
        GroupNode block = Start<GroupNode>(FormulaNodeKind.BlockStatement);
        Expect("{");
        List<Expression2> children = new List<Expression2>();
        while (!Accept("}"))
        {
            if (Peek().Source == ExportSource.EndOfSource) throw Unexpected(Peek());
            children.Add(ParseStatement());
        }

        block.Children = children;
        return block;
    }

    private ItemGroup2 ParseVariableDeclarations()
    {
        ItemGroup2 declaration = Start<ItemGroup2>(FormulaNodeKind.VariableDeclaration);
        Expect("var");
        List<NodeLink> declarators = new List<NodeLink>();
        do
        {
            NodeLink declarator = Start<NodeLink>(FormulaNodeKind.VariableDeclarator);
            ExportOptions nameToken = Peek();
            declarator.Key = Identifier(ExpectIdentifier(), nameToken);
            if (Accept("="))
            {
                declarator.Next = ParseAssignment();
            }

            declarators.Add(declarator);
        }
        while (Accept(","));

        declaration.Groups = declarators;
        scopes.Peek().GetSecondaryItems().Add(declaration);
        return declaration;
    }

    private Expression2 ParseVariableStatement()
    {
        ItemGroup2 declaration = ParseVariableDeclarations();
        ConsumeSemicolon();
        return declaration;
    }

    private Expression2 ParseFunctionDeclaration()
    {
        ChartSeriesNode function = Start<ChartSeriesNode>(FormulaNodeKind.FunctionDeclaration);
        Expect("function");
        ExportOptions nameToken = Peek();
        function.SetParent(Identifier(ExpectIdentifier(), nameToken));
        RecordCollections scope = EnterScope();
        function.SetChildren(ParseParameters());
        function.SetTarget(ParseBlock());
        LeaveScope(scope, function);
        scopes.Peek().GetItems().Add(function);
        return function;
    }

    private List<LabelledItem> ParseParameters()
    {
        Expect("(");
        List<LabelledItem> parameters = new List<LabelledItem>();
        if (!Accept(")"))
        {
            do
            {
                ExportOptions nameToken = Peek();
                parameters.Add(Identifier(ExpectIdentifier(), nameToken));
            }
            while (Accept(","));

            Expect(")");
        }

        return parameters;
    }

    private Expression2 ParseIf()
    {
        InNode node = Start<InNode>(FormulaNodeKind.IfStatement);
        Expect("if");
        Expect("(");
        node.Operand = ParseExpression();
        Expect(")");
        node.Low = ParseStatement();
        if (Accept("else"))
        {
            node.High = ParseStatement();
        }

        return node;
    }

    private Expression2 ParseFor()
    {
        ExportOptions start = Peek();
        Expect("for");
        Expect("(");
        ModelBase init = null;
        if (!Match(";"))
        {
            allowIn = false;
            if (Match("var"))
            {
                init = ParseVariableDeclarations();
            }
            else
            {
                init = ParseExpression();
            }

            allowIn = true;
            if (Accept("in"))
            {
                ExpressionNode forIn = Start<ExpressionNode>(FormulaNodeKind.ForInStatement);
                forIn.Config.Start = new SourcePosition(start.Limit, (start.OptionalId ?? 0) + 1);
                forIn.Operand = init;
                forIn.Left = ParseExpression();
                Expect(")");
                forIn.Right = ParseStatement();
                return forIn;
            }
        }

        QueryNode node = Start<QueryNode>(FormulaNodeKind.ForStatement);
        node.Config.Start = new SourcePosition(start.Limit, (start.OptionalId ?? 0) + 1);
        node.Owner = init;
        Expect(";");
        if (!Match(";")) node.Condition = ParseExpression();
        Expect(";");
        if (!Match(")")) node.WhenFalse = ParseExpression();
        Expect(")");
        node.WhenTrue = ParseStatement();
        return node;
    }

    private Expression2 ParseWhile()
    {
        OrNode node = Start<OrNode>(FormulaNodeKind.WhileStatement);
        Expect("while");
        Expect("(");
        node.Left = ParseExpression();
        Expect(")");
        node.Right = ParseStatement();
        return node;
    }

    private Expression2 ParseDoWhile()
    {
        ReferenceGroup node = Start<ReferenceGroup>(FormulaNodeKind.DoWhileStatement);
        Expect("do");
        node.Owner = ParseStatement();
        Expect("while");
        Expect("(");
        node.Item = ParseExpression();
        Expect(")");
        Accept(";");
        return node;
    }

    private Expression2 ParseJump(bool isBreak)
    {
        ExportOptions start = Peek();
        Next();
        LabelledItem label = null;
        if (Peek().Source == ExportSource.Identifier && !Peek().IsActive)
        {
            ExportOptions labelToken = Peek();
            label = Identifier(ExpectIdentifier(), labelToken);
        }

        ConsumeSemicolon();
        if (isBreak)
        {
            LinkedItem node = new LinkedItem { Reference = label, Context = FormulaNodeKind.BreakStatement };
            node.Config = new SourceRange { Start = new SourcePosition(start.Limit, (start.OptionalId ?? 0) + 1), Source = sourceName };
            return node;
        }

        ValueBinding2 next = new ValueBinding2 { Source = label, Context = FormulaNodeKind.ContinueStatement };
        next.Config = new SourceRange { Start = new SourcePosition(start.Limit, (start.OptionalId ?? 0) + 1), Source = sourceName };
        return next;
    }

    private Expression2 ParseReturn()
    {
        NotNode node = Start<NotNode>(FormulaNodeKind.ReturnStatement);
        Expect("return");
        if (!Match(";") && !Match("}") && Peek().Source != ExportSource.EndOfSource && !Peek().IsActive)
        {
            node.Operand = ParseExpression();
        }

        ConsumeSemicolon();
        return node;
    }

    private Expression2 ParseThrow()
    {
        ThrowNode node = Start<ThrowNode>(FormulaNodeKind.ThrowStatement);
        Expect("throw");
        node.Value = ParseExpression();
        ConsumeSemicolon();
        return node;
    }

    private Expression2 ParseTry()
    {
        ComparisonNode node = Start<ComparisonNode>(FormulaNodeKind.TryStatement);
        Expect("try");
        node.Left = ParseBlock();
        List<PairedLink> handlers = new List<PairedLink>();
        if (Match("catch"))
        {
            PairedLink handler = Start<PairedLink>(FormulaNodeKind.CatchClause);
            Expect("catch");
            Expect("(");
            ExportOptions nameToken = Peek();
            handler.Key = Identifier(ExpectIdentifier(), nameToken);
            Expect(")");
            handler.Link = ParseBlock();
            handlers.Add(handler);
        }

        node.Criteria = handlers;
        if (Accept("finally"))
        {
            node.Right = ParseBlock();
        }

        if (handlers.Count == 0 && node.Right == null) throw Unexpected(Peek());
        return node;
    }

    private Expression2 ParseSwitch()
    {
        BetweenNode node = Start<BetweenNode>(FormulaNodeKind.SwitchStatement);
        Expect("switch");
        Expect("(");
        node.Source = ParseExpression();
        Expect(")");
        Expect("{");
        List<SeriesCollection> cases = new List<SeriesCollection>();
        while (!Accept("}"))
        {
            SeriesCollection branch = Start<SeriesCollection>(FormulaNodeKind.SwitchCase);
            if (Accept("default"))
            {
                branch.Source = null;
            }
            else
            {
                Expect("case");
                branch.Source = ParseExpression();
            }

            Expect(":");
            List<Expression2> body = new List<Expression2>();
            while (!Match("case") && !Match("default") && !Match("}"))
            {
                if (Peek().Source == ExportSource.EndOfSource) throw Unexpected(Peek());
                body.Add(ParseStatement());
            }

            branch.Series = body;
            cases.Add(branch);
        }

        node.Keys = cases;
        return node;
    }

    private Expression2 ParseWith()
    {
        ChainedReferenceNode node = Start<ChainedReferenceNode>(FormulaNodeKind.WithStatement);
        Expect("with");
        Expect("(");
        node.Head = ParseExpression();
        Expect(")");
        node.Tail = ParseStatement();
        return node;
    }

    // ---- expressions ----

    private ComponentBase ParseExpression()
    {
        ComponentBase first = ParseAssignment();
        if (!Match(",")) return first;

        SequenceNode sequence = new SequenceNode { Context = FormulaNodeKind.SequenceExpression, Config = first.Config };
        sequence.Items = new List<ComponentBase> { first };
        while (Accept(","))
        {
            sequence.Items.Add(ParseAssignment());
        }

        return sequence;
    }

    private ComponentBase ParseAssignment()
    {
        ComponentBase left = ParseConditional();
        ExportOptions token = Peek();
        if (token.Source != ExportSource.Punctuator) return left;
        int op = Array.IndexOf(AssignmentOperators, token.Label);
        if (op < 0) return left;
        if (!(left is LabelledItem) && !(left is MemberNode))
        {
            throw Error("Invalid left-hand side in assignment", token.Position, token.Limit, token.OptionalId ?? 0);
        }

        Next();
        AssignmentNode assignment = new AssignmentNode { Context = FormulaNodeKind.AssignmentExpression, Config = left.Config };
        assignment.Operator = (AssignmentOperatorKind)op;
        assignment.Target = left;
        assignment.Value = ParseAssignment();
        return assignment;
    }

    private ComponentBase ParseConditional()
    {
        ComponentBase test = ParseBinary(1);
        if (!Accept("?")) return test;

        ReferenceTriple conditional = new ReferenceTriple { Context = FormulaNodeKind.ConditionalExpression, Config = test.Config };
        conditional.First = test;
        bool previous = allowIn;
        allowIn = true;
        conditional.Second = ParseAssignment();
        allowIn = previous;
        Expect(":");
        conditional.Third = ParseAssignment();
        return conditional;
    }

    private ComponentBase ParseBinary(int minimumPrecedence)
    {
        ComponentBase left = ParseUnary();
        while (true)
        {
            ExportOptions token = Peek();
            int precedence;
            if ((token.Source != ExportSource.Punctuator && token.Source != ExportSource.Keyword)
                || !BinaryPrecedence.TryGetValue(token.Label, out precedence)
                || precedence < minimumPrecedence
                || (token.Label == "in" && !allowIn))
            {
                return left;
            }

            Next();
            ComponentBase right = ParseBinary(precedence + 1);
            if (token.Label == "&&" || token.Label == "||")
            {
                LogicalNode logical = new LogicalNode { Context = FormulaNodeKind.LogicalExpression, Config = left.Config };
                logical.Operator = token.Label == "&&" ? LogicalOperatorKind.And : LogicalOperatorKind.Or;
                logical.Left = left;
                logical.Right = right;
                left = logical;
            }
            else
            {
                left = new BinaryNode { Context = FormulaNodeKind.BinaryExpression, Config = left.Config, Operator = token.Label, Left = left, Right = right };
            }
        }
    }

    private ComponentBase ParseUnary()
    {
        ExportOptions token = Peek();
        if (token.Source == ExportSource.Punctuator && (token.Label == "++" || token.Label == "--"))
        {
            Next();
            ComponentBase operand = ParseUnary();
            CheckUpdateTarget(operand, token);
            return new UpdateNode { Context = FormulaNodeKind.UpdateExpression, Config = operand.Config, Increment = token.Label == "++", Prefix = true, Operand = operand };
        }

        UnaryOperatorKind kind;
        if (UnaryKind(token, out kind))
        {
            UnaryNode unary = Start<UnaryNode>(FormulaNodeKind.UnaryExpression);
            Next();
            unary.Operator = kind;
            unary.Prefix = true;
            unary.Operand = ParseUnary();
            return unary;
        }

        ComponentBase expression = ParsePostfix();
        return expression;
    }

    private static bool UnaryKind(ExportOptions token, out UnaryOperatorKind kind)
    {
        kind = UnaryOperatorKind.Plus;
        if (token.Source != ExportSource.Punctuator && token.Source != ExportSource.Keyword) return false;
        switch (token.Label)
        {
            case "+": kind = UnaryOperatorKind.Plus; return true;
            case "-": kind = UnaryOperatorKind.Minus; return true;
            case "~": kind = UnaryOperatorKind.BitwiseNot; return true;
            case "!": kind = UnaryOperatorKind.Not; return true;
            case "delete": kind = UnaryOperatorKind.Delete; return true;
            case "void": kind = UnaryOperatorKind.Void; return true;
            case "typeof": kind = UnaryOperatorKind.TypeOf; return true;
            default: return false;
        }
    }

    private void CheckUpdateTarget(ComponentBase operand, ExportOptions token)
    {
        if (!(operand is LabelledItem) && !(operand is MemberNode))
        {
            throw Error("Invalid left-hand side in update", token.Position, token.Limit, token.OptionalId ?? 0);
        }
    }

    private ComponentBase ParsePostfix()
    {
        ComponentBase expression = ParseCallOrMember();
        ExportOptions token = Peek();
        if (token.Source == ExportSource.Punctuator && !token.IsActive && (token.Label == "++" || token.Label == "--"))
        {
            CheckUpdateTarget(expression, token);
            Next();
            return new UpdateNode { Context = FormulaNodeKind.UpdateExpression, Config = expression.Config, Increment = token.Label == "++", Prefix = false, Operand = expression };
        }

        return expression;
    }

    private ComponentBase ParseCallOrMember()
    {
        ComponentBase expression;
        if (Match("new"))
        {
            NewNode created = Start<NewNode>(FormulaNodeKind.NewExpression);
            Next();
            created.Callee = ParseMemberOnly();
            created.Arguments = Match("(") ? ParseArguments() : new List<ComponentBase>();
            expression = created;
        }
        else
        {
            expression = ParsePrimary();
        }

        while (true)
        {
            if (Match("."))
            {
                Next();
                ExportOptions nameToken = Next();
                if (nameToken.Source == ExportSource.EndOfSource || nameToken.Source == ExportSource.Punctuator
                    || nameToken.Source == ExportSource.NumericLiteral || nameToken.Source == ExportSource.StringLiteral)
                {
                    throw Unexpected(nameToken);
                }

                expression = new MemberNode { Context = FormulaNodeKind.MemberExpression, Config = expression.Config, Owner = expression, Member = Identifier(nameToken.Label, nameToken) };
            }
            else if (Match("["))
            {
                Next();
                ComponentBase member = ParseExpression();
                Expect("]");
                expression = new MemberNode { Context = FormulaNodeKind.MemberExpression, Config = expression.Config, Owner = expression, Member = member, Computed = true };
            }
            else if (Match("("))
            {
                ItemSequence call = new ItemSequence { Context = FormulaNodeKind.CallExpression, Config = expression.Config };
                call.Leading = expression;
                call.Rest = ParseArguments();
                expression = call;
            }
            else
            {
                return expression;
            }
        }
    }

    private ComponentBase ParseMemberOnly()
    {
        ComponentBase expression = Match("new") ? ParseCallOrMember() : ParsePrimary();
        while (true)
        {
            if (Accept("."))
            {
                ExportOptions nameToken = Next();
                if (nameToken.Source != ExportSource.Identifier && nameToken.Source != ExportSource.Keyword) throw Unexpected(nameToken);
                expression = new MemberNode { Context = FormulaNodeKind.MemberExpression, Config = expression.Config, Owner = expression, Member = Identifier(nameToken.Label, nameToken) };
            }
            else if (Accept("["))
            {
                ComponentBase member = ParseExpression();
                Expect("]");
                expression = new MemberNode { Context = FormulaNodeKind.MemberExpression, Config = expression.Config, Owner = expression, Member = member, Computed = true };
            }
            else
            {
                return expression;
            }
        }
    }

    private List<ComponentBase> ParseArguments()
    {
        Expect("(");
        List<ComponentBase> arguments = new List<ComponentBase>();
        if (Accept(")")) return arguments;
        bool previous = allowIn;
        allowIn = true;
        do
        {
            arguments.Add(ParseAssignment());
        }
        while (Accept(","));

        allowIn = previous;
        Expect(")");
        return arguments;
    }

    private ComponentBase ParsePrimary()
    {
        ExportOptions token = Peek();
        switch (token.Source)
        {
            case ExportSource.Identifier:
                Next();
                return Identifier(token.Label, token);
            case ExportSource.NumericLiteral:
            case ExportSource.StringLiteral:
            case ExportSource.BooleanLiteral:
            case ExportSource.NullLiteral:
                ValueCell literal = Start<ValueCell>(FormulaNodeKind.Literal);
                Next();
                literal.Value = token.Tag;
                literal.Label = token.Label;
                if (token.Source == ExportSource.NullLiteral) literal.Expression = FormulaValue.Null;
                return literal;
            case ExportSource.Keyword:
                if (token.Label == "this")
                {
                    ThisNode node = Start<ThisNode>(FormulaNodeKind.ThisExpression);
                    Next();
                    return node;
                }

                if (token.Label == "function") return ParseFunctionExpression();
                break;
            case ExportSource.Punctuator:
                if (token.Label == "(")
                {
                    Next();
                    bool previous = allowIn;
                    allowIn = true;
                    ComponentBase inner = ParseExpression();
                    allowIn = previous;
                    Expect(")");
                    return inner;
                }

                if (token.Label == "[") return ParseArray();
                if (token.Label == "{") return ParseObject();
                break;
        }

        throw Unexpected(token);
    }

    private ComponentBase ParseFunctionExpression()
    {
        QueryContext function = Start<QueryContext>(FormulaNodeKind.FunctionExpression);
        Expect("function");
        if (Peek().Source == ExportSource.Identifier)
        {
            ExportOptions nameToken = Peek();
            function.Document = Identifier(ExpectIdentifier(), nameToken);
        }

        RecordCollections scope = EnterScope();
        function.Documents = ParseParameters();
        function.Filter = ParseBlock();
        LeaveScope(scope, function);
        return function;
    }

    private ComponentBase ParseArray()
    {
        ChildGroup array = Start<ChildGroup>(FormulaNodeKind.ArrayExpression);
        Expect("[");
        array.Children = new List<ComponentBase>();
        while (!Accept("]"))
        {
            if (Accept(","))
            {
                array.Children.Add(null);
                continue;
            }

            array.Children.Add(ParseAssignment());
            if (!Match("]")) Expect(",");
        }

        return array;
    }

    private ComponentBase ParseObject()
    {
        ObjectNode node = Start<ObjectNode>(FormulaNodeKind.ObjectExpression);
        Expect("{");
        node.Properties = new List<SettingsHolder2>();
        while (!Accept("}"))
        {
            SettingsHolder2 property = Start<SettingsHolder2>(FormulaNodeKind.Property);
            ExportOptions key = Next();
            switch (key.Source)
            {
                case ExportSource.Identifier:
                case ExportSource.Keyword:
                case ExportSource.BooleanLiteral:
                case ExportSource.NullLiteral:
                    property.Options = Identifier(key.Label, key);
                    break;
                case ExportSource.StringLiteral:
                case ExportSource.NumericLiteral:
                    property.Options = Identifier(Convert.ToString(key.Tag, CultureInfo.InvariantCulture), key);
                    break;
                default:
                    throw Unexpected(key);
            }

            property.Settings = SettingsScope.Data;
            Expect(":");
            property.Parent = ParseAssignment();
            node.Properties.Add(property);
            if (!Match("}")) Expect(",");
        }

        return node;
    }
}
