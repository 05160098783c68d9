// Stand-in for the DevExpress criteria language (DevExpress.Data.Filtering, its .Helpers and
// .Exceptions namespaces), written from the program's calls: criteria are parsed from text or built
// in code and evaluated against persistent objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    /// <summary>A function that criteria texts can call by name.</summary>
    public interface ICustomFunctionOperator
    {
        string Name { get; }
        Type ResultType(params Type[] operands);
        object Evaluate(params object[] operands);
    }

    public interface ICustomFunctionOperatorFormattable
    {
        string Format(Type resultType, params string[] operands);
    }

    /// <summary>A node of a criteria expression; evaluated by <see cref="ExpressionEvaluator"/>.</summary>
    public abstract class CriteriaOperator
    {
        private static readonly Dictionary<string, ICustomFunctionOperator> customFunctions =
            new Dictionary<string, ICustomFunctionOperator>(StringComparer.OrdinalIgnoreCase);

        internal abstract object Eval(EvalContext context);

        private static readonly Dictionary<string, CriteriaOperator> parsed = new Dictionary<string, CriteriaOperator>();

        /// <summary>Parses criteria text; <c>?</c> marks take the parameters in order.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            // Texts without parameters give immutable trees, so each is parsed once.
            if (parameters != null && parameters.Length > 0) return new CriteriaParser(criteria, parameters).ParseAll();
            lock (parsed) {
                CriteriaOperator result;
                if (criteria != null && parsed.TryGetValue(criteria, out result)) return result;
                result = new CriteriaParser(criteria, new object[0]).ParseAll();
                if (criteria != null) parsed[criteria] = result;
                return result;
            }
        }

        /// <summary>A later function of the same name replaces the earlier one.</summary>
        public static void RegisterCustomFunction(ICustomFunctionOperator function)
        {
            lock (customFunctions) customFunctions[function.Name] = function;
        }

        internal static ICollection<ICustomFunctionOperator> GetCustomFunctions()
        {
            lock (customFunctions) return customFunctions.Values.ToList();
        }
    }

    /// <summary>A property path of the evaluated object, e.g. <c>MarketObject.CurrencyObject</c>.</summary>
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; }

        internal override object Eval(EvalContext context) => context.GetPath(PropertyName);
    }

    /// <summary>Compares a property with a value (equality).</summary>
    public class BinaryOperator : CriteriaOperator
    {
        private readonly CriteriaOperator left;
        private readonly CriteriaOperator right;
        private readonly string op;

        public BinaryOperator(string propertyName, object value)
            : this(new OperandProperty(propertyName), new ConstantOperand(value), "=") { }

        internal BinaryOperator(CriteriaOperator left, CriteriaOperator right, string op)
        {
            this.left = left;
            this.right = right;
            this.op = op;
        }

        internal override object Eval(EvalContext context)
        {
            if (op == "and") return EvalContext.IsTrue(left.Eval(context)) && EvalContext.IsTrue(right.Eval(context));
            if (op == "or") return EvalContext.IsTrue(left.Eval(context)) || EvalContext.IsTrue(right.Eval(context));
            return context.Binary(op, left.Eval(context), right.Eval(context));
        }
    }

    internal sealed class ConstantOperand : CriteriaOperator
    {
        private readonly object value;
        public ConstantOperand(object value) { this.value = value; }
        internal override object Eval(EvalContext context) => value;
    }

    internal sealed class UnaryOperand : CriteriaOperator
    {
        private readonly string op;
        private readonly CriteriaOperator operand;
        public UnaryOperand(string op, CriteriaOperator operand) { this.op = op; this.operand = operand; }

        internal override object Eval(EvalContext context)
        {
            var value = operand.Eval(context);
            switch (op) {
                case "not": return !EvalContext.IsTrue(value);
                case "isnull": return value == null;
                case "-": return value == null ? null : context.Binary("-", 0m, value);
                default: throw new InvalidOperationException(op);
            }
        }
    }

    internal sealed class FunctionOperand : CriteriaOperator
    {
        private readonly string name;
        private readonly CriteriaOperator[] operands;
        public FunctionOperand(string name, CriteriaOperator[] operands) { this.name = name; this.operands = operands; }

        internal override object Eval(EvalContext context)
        {
            switch (name.ToLowerInvariant()) {
                case "iif":
                    // Iif(c1, v1, c2, v2, ..., else)
                    int i = 0;
                    for (; i + 1 < operands.Length; i += 2) {
                        if (EvalContext.IsTrue(operands[i].Eval(context))) return operands[i + 1].Eval(context);
                    }
                    return i < operands.Length ? operands[i].Eval(context) : null;
                case "isnull":
                    if (operands.Length == 1) return operands[0].Eval(context) == null;
                    return operands[0].Eval(context) ?? operands[1].Eval(context);
                case "isnullorempty":
                    var s = operands[0].Eval(context);
                    return s == null || (s as string) == string.Empty;
                case "isinstanceoftype":
                    var obj = operands[0].Eval(context);
                    return obj != null && EvalContext.IsOfType(obj.GetType(), Convert.ToString(operands[1].Eval(context)));
                case "upper": return Convert.ToString(operands[0].Eval(context))?.ToUpperInvariant();
                case "lower": return Convert.ToString(operands[0].Eval(context))?.ToLowerInvariant();
                case "len": return operands[0].Eval(context) is string str ? (object)str.Length : null;
                case "now": return DateTime.Now;
                case "today": return DateTime.Today;
            }
            var function = context.FindFunction(name);
            if (function == null) throw new InvalidPropertyPathException("Unknown function " + name);
            return function.Evaluate(operands.Select(o => o.Eval(context)).ToArray());
        }
    }

    /// <summary>The object being evaluated itself (<c>This</c>).</summary>
    internal sealed class ThisOperand : CriteriaOperator
    {
        internal override object Eval(EvalContext context) => context.Current;
    }

    /// <summary>
    /// An aggregate over a collection property: <c>Coll[cond].Sum(expr)</c>, <c>Coll.Exists</c>,
    /// <c>Coll[cond].Single()</c>.
    /// </summary>
    internal sealed class AggregateOperand : CriteriaOperator
    {
        private readonly string collection;
        private readonly CriteriaOperator condition;
        private readonly string aggregate;
        private readonly CriteriaOperator expression;

        public AggregateOperand(string collection, CriteriaOperator condition, string aggregate, CriteriaOperator expression)
        {
            this.collection = collection;
            this.condition = condition;
            this.aggregate = aggregate.ToLowerInvariant();
            this.expression = expression;
        }

        internal override object Eval(EvalContext context)
        {
            var items = new List<object>();
            if (context.GetPath(collection) is IEnumerable source) {
                foreach (var item in source) {
                    if (item == null) continue;
                    if (condition == null || EvalContext.IsTrue(context.Nested(item, condition))) items.Add(item);
                }
            }
            switch (aggregate) {
                case "exists": return items.Count > 0;
                case "count": return items.Count;
                case "single":
                    if (items.Count == 0) return null;
                    if (items.Count > 1) throw new InvalidOperationException("Single() over " + collection + " found " + items.Count + " objects.");
                    return expression == null ? items[0] : context.Nested(items[0], expression);
            }
            var values = items.Select(x => context.Nested(x, expression)).Where(v => v != null).ToList();
            if (values.Count == 0) return aggregate == "sum" ? (object)0m : null;
            switch (aggregate) {
                case "sum": return values.Aggregate((a, b) => context.Binary("+", a, b));
                case "avg": return context.Binary("/", values.Aggregate((a, b) => context.Binary("+", a, b)), (decimal)values.Count);
                case "min": return values.Aggregate((a, b) => context.Compare(a, b) <= 0 ? a : b);
                case "max": return values.Aggregate((a, b) => context.Compare(a, b) >= 0 ? a : b);
                default: throw new InvalidOperationException(aggregate);
            }
        }
    }

    /// <summary>A criteria made from a LINQ predicate (XPQuery.TransformExpression).</summary>
    internal sealed class PredicateOperand : CriteriaOperator
    {
        private readonly Func<object, bool> predicate;
        public PredicateOperand(Func<object, bool> predicate) { this.predicate = predicate; }
        internal override object Eval(EvalContext context) => predicate(context.Current);
    }

    /// <summary>Parses the criteria text forms the program uses.</summary>
    internal sealed class CriteriaParser
    {
        private static readonly HashSet<string> aggregates =
            new HashSet<string>(new[] { "exists", "count", "sum", "min", "max", "avg", "single" }, StringComparer.OrdinalIgnoreCase);

        private readonly string text;
        private readonly object[] parameters;
        private int pos;
        private int parameterIndex;

        public CriteriaParser(string text, object[] parameters)
        {
            this.text = text ?? string.Empty;
            this.parameters = parameters;
        }

        public CriteriaOperator ParseAll()
        {
            SkipSpace();
            if (pos >= text.Length) return null;
            var result = ParseOr();
            SkipSpace();
            if (pos < text.Length) throw Error("unexpected text");
            return result;
        }

        private CriteriaParserException Error(string message) =>
            new CriteriaParserException(message + " at " + pos + " in '" + text + "'");

        private void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        private bool TryWord(string word)
        {
            SkipSpace();
            if (string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            int end = pos + word.Length;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) return false;
            pos = end;
            return true;
        }

        private bool TrySymbol(string symbol)
        {
            SkipSpace();
            if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0) return false;
            pos += symbol.Length;
            return true;
        }

        private void Expect(string symbol)
        {
            if (!TrySymbol(symbol)) throw Error("expected '" + symbol + "'");
        }

        private CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            while (TryWord("or") || TrySymbol("||")) left = new BinaryOperator(left, ParseAnd(), "or");
            return left;
        }

        private CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            while (TryWord("and") || TrySymbol("&&")) left = new BinaryOperator(left, ParseNot(), "and");
            return left;
        }

        private CriteriaOperator ParseNot()
        {
            if (TryWord("not") || TrySymbolNotFollowedBy("!", '=')) return new UnaryOperand("not", ParseNot());
            return ParseComparison();
        }

        private bool TrySymbolNotFollowedBy(string symbol, char next)
        {
            SkipSpace();
            if (pos + 1 < text.Length && text[pos + 1] == next) return false;
            return TrySymbol(symbol);
        }

        private CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            if (TryWord("is")) {
                bool negate = TryWord("not");
                if (!TryWord("null")) throw Error("expected null");
                CriteriaOperator isNull = new UnaryOperand("isnull", left);
                return negate ? new UnaryOperand("not", isNull) : isNull;
            }
            foreach (var op in new[] { "==", "<>", "!=", "<=", ">=", "=", "<", ">" }) {
                if (TrySymbol(op)) {
                    string normal = op == "==" ? "=" : op == "!=" ? "<>" : op;
                    return new BinaryOperator(left, ParseAdditive(), normal);
                }
            }
            return left;
        }

        private CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true) {
                if (TrySymbol("+")) left = new BinaryOperator(left, ParseMultiplicative(), "+");
                else if (TrySymbol("-")) left = new BinaryOperator(left, ParseMultiplicative(), "-");
                else return left;
            }
        }

        private CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true) {
                if (TrySymbol("*")) left = new BinaryOperator(left, ParseUnary(), "*");
                else if (TrySymbol("/")) left = new BinaryOperator(left, ParseUnary(), "/");
                else if (TrySymbol("%")) left = new BinaryOperator(left, ParseUnary(), "%");
                else return left;
            }
        }

        private CriteriaOperator ParseUnary()
        {
            if (TrySymbol("-")) return new UnaryOperand("-", ParseUnary());
            return ParsePrimary();
        }

        private CriteriaOperator ParsePrimary()
        {
            SkipSpace();
            if (pos >= text.Length) throw Error("unexpected end");
            char c = text[pos];
            if (c == '(') {
                pos++;
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (c == '?') {
                pos++;
                if (parameterIndex >= parameters.Length) throw Error("missing parameter");
                return new ConstantOperand(parameters[parameterIndex++]);
            }
            if (c == '\'') return new ConstantOperand(ReadString());
            if (c == '#') return new ConstantOperand(ReadDate());
            if (char.IsDigit(c)) return new ConstantOperand(ReadNumber());
            if (TryWord("true")) return new ConstantOperand(true);
            if (TryWord("false")) return new ConstantOperand(false);
            if (TryWord("null")) return new ConstantOperand(null);
            if (TryWord("This")) return ContinuePath("This");
            // A function call: Name(args)
            int save = pos;
            if (char.IsLetter(c) || c == '_') {
                string name = ReadIdentifier();
                SkipSpace();
                if (pos < text.Length && text[pos] == '(') {
                    pos++;
                    var args = new List<CriteriaOperator>();
                    if (!TrySymbol(")")) {
                        do { args.Add(ParseOr()); } while (TrySymbol(","));
                        Expect(")");
                    }
                    return new FunctionOperand(name, args.ToArray());
                }
                pos = save;
            }
            return ContinuePath(ReadPathSegment());
        }

        /// <summary>
        /// Reads the rest of a property path after its first segment: dotted names, filters
        /// <c>[cond]</c> and aggregates (<c>.Exists</c>, <c>.Sum(x)</c>, <c>.Single()</c>).
        /// </summary>
        private CriteriaOperator ContinuePath(string path)
        {
            while (true) {
                SkipSpace();
                if (pos < text.Length && text[pos] == '[') {
                    pos++;
                    CriteriaOperator condition = null;
                    if (!TrySymbol("]")) {
                        condition = ParseOr();
                        Expect("]");
                    }
                    return ReadAggregate(path, condition, true);
                }
                if (pos < text.Length && text[pos] == '.') {
                    int save = pos;
                    pos++;
                    SkipSpace();
                    int wordStart = pos;
                    string word = pos < text.Length && (char.IsLetter(text[pos]) || text[pos] == '_') ? ReadIdentifier() : null;
                    if (word != null && aggregates.Contains(word)) {
                        pos = save;
                        return ReadAggregate(path, null, false);
                    }
                    pos = wordStart;
                    path = path + "." + ReadPathSegment();
                    continue;
                }
                return path == "This" ? (CriteriaOperator)new ThisOperand() : new OperandProperty(path);
            }
        }

        private CriteriaOperator ReadAggregate(string collection, CriteriaOperator condition, bool filtered)
        {
            SkipSpace();
            if (pos < text.Length && text[pos] == '.') {
                pos++;
                SkipSpace();
                string name = ReadIdentifier();
                CriteriaOperator expression = null;
                if (TrySymbol("(")) {
                    if (!TrySymbol(")")) {
                        expression = ParseOr();
                        Expect(")");
                    }
                }
                return new AggregateOperand(collection, condition, name, expression);
            }
            // [Collection][condition] alone tests for existence.
            if (!filtered) throw Error("expected aggregate");
            return new AggregateOperand(collection, condition, "exists", null);
        }

        private string ReadPathSegment()
        {
            SkipSpace();
            if (pos >= text.Length) throw Error("expected a property");
            char c = text[pos];
            if (c == '^') {
                pos++;
                return "^";
            }
            if (c == '<') {
                // <ClassName>Property: an upcast to a subclass
                int end = text.IndexOf('>', pos);
                if (end < 0) throw Error("expected '>'");
                string type = text.Substring(pos, end - pos + 1).Replace(" ", "");
                pos = end + 1;
                return type + ReadPathSegment();
            }
            if (c == '[') {
                int end = text.IndexOf(']', pos);
                if (end < 0) throw Error("expected ']'");
                string name = text.Substring(pos + 1, end - pos - 1).Trim();
                pos = end + 1;
                return name;
            }
            if (char.IsLetter(c) || c == '_') return ReadIdentifier();
            throw Error("unexpected '" + c + "'");
        }

        private string ReadIdentifier()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
            if (start == pos) throw Error("expected a name");
            return text.Substring(start, pos - start);
        }

        private string ReadString()
        {
            var sb = new StringBuilder();
            pos++;
            while (true) {
                if (pos >= text.Length) throw Error("unterminated string");
                if (text[pos] == '\'') {
                    if (pos + 1 < text.Length && text[pos + 1] == '\'') { sb.Append('\''); pos += 2; continue; }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(text[pos++]);
            }
        }

        private DateTime ReadDate()
        {
            int end = text.IndexOf('#', pos + 1);
            if (end < 0) throw Error("unterminated date");
            var value = DateTime.Parse(text.Substring(pos + 1, end - pos - 1), CultureInfo.InvariantCulture);
            pos = end + 1;
            return value;
        }

        private object ReadNumber()
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            string number = text.Substring(start, pos - start);
            char suffix = pos < text.Length ? char.ToLowerInvariant(text[pos]) : '\0';
            if (suffix == 'm') { pos++; return decimal.Parse(number, CultureInfo.InvariantCulture); }
            if (suffix == 'l') { pos++; return long.Parse(number, CultureInfo.InvariantCulture); }
            if (number.Contains('.')) return double.Parse(number, CultureInfo.InvariantCulture);
            int i;
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            return long.Parse(number, CultureInfo.InvariantCulture);
        }
    }
}

namespace DevExpress.Data.Filtering.Exceptions
{
    /// <summary>Thrown when criteria text can't be parsed.</summary>
    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }

    /// <summary>Thrown when a criteria names a property or function that doesn't exist.</summary>
    public class InvalidPropertyPathException : Exception
    {
        public InvalidPropertyPathException(string message) : base(message) { }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>Describes how the evaluator reads the members of one class.</summary>
    public class EvaluatorContextDescriptor
    {
        public EvaluatorContextDescriptor(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>Evaluates a criteria against one object.</summary>
    public class ExpressionEvaluator
    {
        private readonly CriteriaOperator criteria;
        private readonly bool caseSensitive;
        private readonly ICollection<ICustomFunctionOperator> customFunctions;

        public ExpressionEvaluator(EvaluatorContextDescriptor descriptor, CriteriaOperator criteria, bool caseSensitive,
            ICollection<ICustomFunctionOperator> customFunctions)
        {
            this.criteria = criteria;
            this.caseSensitive = caseSensitive;
            this.customFunctions = customFunctions;
        }

        public object Evaluate(object theObject)
        {
            if (ReferenceEquals(criteria, null)) return null;
            return criteria.Eval(new EvalContext(theObject, caseSensitive, customFunctions));
        }

        public bool Fit(object theObject)
        {
            return ReferenceEquals(criteria, null) || EvalContext.IsTrue(Evaluate(theObject));
        }
    }

    /// <summary>The objects a criteria is evaluated on: the innermost first, the outer ones for <c>^</c>.</summary>
    internal sealed class EvalContext
    {
        private readonly List<object> stack = new List<object>();
        private readonly bool caseSensitive;
        private readonly ICollection<ICustomFunctionOperator> functions;

        public EvalContext(object root, bool caseSensitive, ICollection<ICustomFunctionOperator> functions)
        {
            stack.Add(root);
            this.caseSensitive = caseSensitive;
            this.functions = functions;
        }

        public object Current => stack[stack.Count - 1];

        public object Nested(object item, CriteriaOperator op)
        {
            stack.Add(item);
            try { return ReferenceEquals(op, null) ? item : op.Eval(this); }
            finally { stack.RemoveAt(stack.Count - 1); }
        }

        public ICustomFunctionOperator FindFunction(string name)
        {
            var all = functions ?? CriteriaOperator.GetCustomFunctions();
            return all.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? CriteriaOperator.GetCustomFunctions().FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public object GetPath(string path)
        {
            int level = stack.Count - 1;
            object value = null;
            bool first = true;
            foreach (var rawSegment in path.Split('.')) {
                string segment = rawSegment.Trim();
                if (segment == "^") {
                    if (!first) throw new InvalidPropertyPathException(path);
                    level--;
                    if (level < 0) throw new InvalidPropertyPathException(path);
                    value = stack[level];
                    continue;
                }
                if (first) value = stack[level];
                first = false;
                if (value == null) return null;
                if (segment.StartsWith("<")) {
                    int end = segment.IndexOf('>');
                    if (!IsOfType(value.GetType(), segment.Substring(1, end - 1))) return null;
                    segment = segment.Substring(end + 1);
                }
                if (segment == "This") continue;
                value = ReadMember(value, segment);
            }
            return first ? stack[level] : value;
        }

        private static readonly Dictionary<Tuple<Type, string>, System.Reflection.PropertyInfo> properties =
            new Dictionary<Tuple<Type, string>, System.Reflection.PropertyInfo>();

        private static object ReadMember(object target, string name)
        {
            var type = target.GetType();
            var key = Tuple.Create(type, name);
            System.Reflection.PropertyInfo property;
            lock (properties) {
                if (!properties.TryGetValue(key, out property)) {
                    // The most derived declaration wins over ones it hides.
                    for (var t = type; t != null && property == null; t = t.BaseType) {
                        property = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)
                            .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                    }
                    properties[key] = property;
                }
            }
            if (property == null) throw new InvalidPropertyPathException("No property '" + name + "' on " + type.Name);
            return property.GetValue(target, null);
        }

        public static bool IsOfType(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType) {
                if (t.Name == name || t.FullName == name) return true;
            }
            return false;
        }

        public static bool IsTrue(object value) => value is bool b && b;

        private static bool IsNumber(object v) =>
            v is int || v is long || v is decimal || v is double || v is float || v is short || v is byte ||
            v is uint || v is ulong || v is ushort || v is sbyte;

        public int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (IsNumber(a) && IsNumber(b)) {
                if (a is double || a is float || b is double || b is float) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            }
            if (a is Enum || b is Enum) return Convert.ToInt64(a).CompareTo(Convert.ToInt64(b));
            if (a is string sa && b is string sb)
                return string.Compare(sa, sb, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
            throw new InvalidOperationException("Can't compare " + a.GetType().Name + " with " + b.GetType().Name);
        }

        private bool AreEqual(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (ReferenceEquals(a, b) || a.Equals(b)) return true;
            if ((IsNumber(a) || a is Enum) && (IsNumber(b) || b is Enum)) return Compare(a, b) == 0;
            if (a is string sa && b is string sb) return Compare(sa, sb) == 0;
            return false;
        }

        public object Binary(string op, object a, object b)
        {
            switch (op) {
                case "=": return AreEqual(a, b);
                case "<>": return !AreEqual(a, b);
                case "<": return a != null && b != null && Compare(a, b) < 0;
                case ">": return a != null && b != null && Compare(a, b) > 0;
                case "<=": return a != null && b != null && Compare(a, b) <= 0;
                case ">=": return a != null && b != null && Compare(a, b) >= 0;
            }
            if (a == null || b == null) return null;
            if (op == "+" && (a is string || b is string)) return Convert.ToString(a) + Convert.ToString(b);
            if (a is DateTime da && b is DateTime db && op == "-") return da - db;
            if (a is double || a is float || b is double || b is float) {
                double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
                switch (op) {
                    case "+": return x + y;
                    case "-": return x - y;
                    case "*": return x * y;
                    case "/": return x / y;
                    case "%": return x % y;
                }
            } else {
                decimal x = Convert.ToDecimal(a), y = Convert.ToDecimal(b);
                object result;
                switch (op) {
                    case "+": result = x + y; break;
                    case "-": result = x - y; break;
                    case "*": result = x * y; break;
                    case "/": result = x / y; break;
                    case "%": result = x % y; break;
                    default: throw new InvalidOperationException(op);
                }
                // Integer operands keep an integer result.
                if (op != "/" && (a is int || a is long) && (b is int || b is long)) return Convert.ToInt64(result);
                return result;
            }
            throw new InvalidOperationException(op);
        }
    }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}
