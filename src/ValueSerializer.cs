/*
 * Turns a FormulaValue into text by walking objects and arrays recursively, with an optional
 * replacer and indentation. Serialize resets the per-call state and reads the replacer either as a
 * callable or, for one class of object, as a list of property names. It then turns space into a
 * gap string and wraps the value in a new object under the empty key. SerializeProperty renders
 * each value and calls SerializeArray, SerializeObject or EscapeString, and the first two call
 * back into it for their children. The stack, indent, gap, property list and replacer are instance
 * fields shared by this recursion, so one instance must not run two calls at once.
 */
using System;
using PreferredType = ConversionHint;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ValueSerializer
{
    private readonly FormulaEngine _engine;
    /// <summary>
    /// Holds the arrays and objects on the current recursion path. EnsureNotCyclic checks it, and
    /// each Serialize call replaces it.
    /// </summary>
    private Stack<object> _stack;
    private string _indent;
    private string _gap;
    /// <summary>
    /// Null unless the replacer object has the matching class name. When set, it replaces each
    /// object's own enumerable keys in SerializeObject, at every depth.
    /// </summary>
    private List<string> _propertyList;
    private FormulaValue _replacerFunction = Defaults2.Undefined;

    public ValueSerializer(FormulaEngine engine)
    {
        _engine = engine;
    }

    public FormulaValue Serialize(FormulaValue value, FormulaValue replacer, FormulaValue space)
    {
        _stack = new Stack<object>();
        _replacerFunction = Defaults2.Undefined;
        _propertyList = null;
        // A callable value with no replacer returns Undefined at once instead of being serialized.
        if (value.Is<IExpressionEvaluator>())
        {
            if (replacer == Defaults2.Undefined)
            {
                return Defaults2.Undefined;
            }
        }
        if (replacer.IsObject())
        {
            if (replacer.Is<IExpressionEvaluator>())
            {
                // Set per call; it is cleared at the start of every call on the same instance.
                _replacerFunction = replacer;
            }
            else
            {
                var replacerObject = replacer.AsObject();
                // A list is created only for this class name. For other replacer objects the loop
                // below still reads each property, but with _propertyList null it adds nothing.
                if (replacerObject.GetClassName() == StringResolver.GetString(-997472970))
                {
                    _propertyList = new List<string>();
                }
                foreach (var property in replacerObject.GetOwnProperties().Select(pair => pair.Value))
                {
                    var propertyValue = _engine.GetValue(property);
                    string item = null;
                    if (propertyValue.IsString())
                    {
                        item = propertyValue.AsString();
                    }
                    else if (propertyValue.IsNumber())
                    {
                        item = ValueConverter2.ToString(propertyValue);
                    }
                    else if (propertyValue.IsDecimal())
                    {
                        // Decimals get the same resolved suffix that SerializeProperty appends to
                        // decimal output.
                        item = ValueConverter2.ToString(propertyValue) + StringResolver.GetString(-997469081);
                    }
                    else if (propertyValue.IsObject())
                    {
                        // Wrapper objects of the listed class names are converted to text. Any
                        // other value leaves item null and is ignored, and a repeated name is
                        // added only once.
                        var propertyObject = propertyValue.AsObject();
                        if (propertyObject.GetClassName() == StringResolver.GetString(-997470096) || propertyObject.GetClassName() == StringResolver.GetString(-997470118))
                        {
                            item = ValueConverter2.ToString(propertyValue);
                        }
                        else if (propertyObject.GetClassName() == StringResolver.GetString(-997469671))
                        {
                            item = ValueConverter2.ToString(propertyValue) + StringResolver.GetString(-997469081);
                        }
                    }
                    if (item != null && _propertyList != null && !_propertyList.Contains(item))
                    {
                        _propertyList.Add(item);
                    }
                }
            }
        }
        // A space wrapped in an object of one of three class names is first unwrapped to its
        // number, decimal or string, so it is handled like the primitive below.
        if (space.IsObject())
        {
            var spaceObject = space.AsObject();
            if (spaceObject.GetClassName() == StringResolver.GetString(-997470118))
            {
                space = ValueConverter2.ToNumber((FormulaValue)spaceObject);
            }
            else if (spaceObject.GetClassName() == StringResolver.GetString(-997469671))
            {
                space = ValueConverter2.ToDecimal((FormulaValue)spaceObject);
            }
            else if (spaceObject.GetClassName() == StringResolver.GetString(-997470096))
            {
                space = ValueConverter2.ToString((FormulaValue)spaceObject);
            }
        }
        // The gap is at most ten characters. A number is clamped and truncated: 3.7 gives three
        // spaces, 25 gives ten, and zero, 0.5, negative values or NaN give none. A string is cut
        // to its first ten characters.
        if (space.IsNumber())
        {
            if (space.AsNumber() > 0d)
            {
                _gap = new string(' ', (int)Math.Min(10d, space.AsNumber()));
            }
            else
            {
                _gap = string.Empty;
            }
        }
        else if (space.IsDecimal())
        {
            if (space.AsDecimal() > decimal.Zero)
            {
                _gap = new string(' ', (int)Math.Min(10m, space.AsDecimal()));
            }
            else
            {
                _gap = string.Empty;
            }
        }
        else if (space.IsString())
        {
            var str = space.AsString();
            _gap = str.Length <= 10 ? str : str.Substring(0, 10);
        }
        else
        {
            _gap = string.Empty;
        }
        // Placing the value under the empty key of a new object lets the top level pass through
        // SerializeProperty like any property, including the replacer call.
        var wrapper = _engine.GetObjectConstructor().Construct(ArrayExtensions.Empty);
        wrapper.DefineOwnProperty(string.Empty, new BindingBase(value, true, true, true), false);
        return SerializeProperty(string.Empty, wrapper);
    }

    /// <summary>
    /// Resolves holder's value for key in a fixed order. First, an object's callable property under
    /// a resolved name is invoked with the key. Next, the replacer function is invoked on holder
    /// with key and value. Then wrapper objects are unwrapped, and finally the result is rendered
    /// by its type.
    /// </summary>
    private FormulaValue SerializeProperty(string key, ScriptObject holder)
    {
        var value = holder.Get(key);
        if (value.IsObject())
        {
            var toJson = value.AsObject().Get(StringResolver.GetString(-997470945));
            if (toJson.IsObject())
            {
                var function = toJson.As<IExpressionEvaluator>();
                if (function != null)
                {
                    value = function.Invoke(value, ArrayExtensions.Identity(new FormulaValue[] { (FormulaValue)key }));
                }
            }
        }
        // The replacer sees the value after that first conversion, and whatever it returns is what
        // gets rendered.
        if (_replacerFunction != Defaults2.Undefined)
        {
            value = _replacerFunction.As<IExpressionEvaluator>().Invoke(holder, ArrayExtensions.Identity(new FormulaValue[] { (FormulaValue)key, value }));
        }
        if (value.IsObject())
        {
            var className = value.AsObject().GetClassName();
            if (className == StringResolver.GetString(-997470118))
            {
                value = ValueConverter2.ToNumber(value);
            }
            else if (className == StringResolver.GetString(-997469671))
            {
                value = ValueConverter2.ToDecimal(value);
            }
            else if (className == StringResolver.GetString(-997470096))
            {
                value = ValueConverter2.ToString(value);
            }
            else if (className == StringResolver.GetString(-997472140))
            {
                // Objects of this class are converted to a primitive with the default hint, then
                // rendered by the type checks below.
                value = ValueConverter2.ToPrimitive(value, PreferredType.Default);
            }
            else if (className == StringResolver.GetString(-997472970))
            {
                return SerializeArray(value.As<FunctionBuilder>());
            }
            else if (className == StringResolver.GetString(-997469307))
            {
                return SerializeObject(value.AsObject());
            }
        }
        if (value == Defaults3.Null)
        {
            return StringResolver.GetString(-997469879);
        }
        if (value.IsBoolean() && value.AsBoolean())
        {
            return StringResolver.GetString(-997472180);
        }
        if (value.IsBoolean() && !value.AsBoolean())
        {
            return StringResolver.GetString(-997472176);
        }
        if (value.IsString())
        {
            return EscapeString(value.AsString());
        }
        // Numbers that GlobalFunctions.IsFinite rejects render as the same resolved string used
        // for null.
        if (value.IsNumber())
        {
            if (GlobalFunctions.IsFinite(Defaults2.Undefined, ArrayExtensions.Identity(new FormulaValue[] { value })).AsBoolean())
            {
                return ValueConverter2.ToString(value);
            }
            return StringResolver.GetString(-997469879);
        }
        if (value.IsDecimal())
        {
            return ValueConverter2.ToString(value) + StringResolver.GetString(-997469081);
        }
        // Callables and any other remaining value return Undefined. SerializeObject then leaves
        // the key out, while SerializeArray writes the null string in its place.
        var isCallable = value.Is<IExpressionEvaluator>();
        if (value.IsObject() && !isCallable)
        {
            if (value.AsObject().GetClassName() == StringResolver.GetString(-997472970))
            {
                return SerializeArray(value.As<FunctionBuilder>());
            }
            return SerializeObject(value.AsObject());
        }
        return FormulaValue.Undefined;
    }

    /// <summary>
    /// Encloses text between a resolved opening string and a closing double quote. Quote, backslash
    /// and five control characters are replaced by resolved escapes.
    /// </summary>
    private static string EscapeString(string text)
    {
        var result = new StringBuilder(StringResolver.GetString(-997469089));

        foreach (var c in text)
        {
            switch (c)
            {
                case '\"':
                    result.Append(StringResolver.GetString(-997469097));
                    break;
                case '\\':
                    result.Append(StringResolver.GetString(-997469106));
                    break;
                case '\b':
                    result.Append(StringResolver.GetString(-997469127));
                    break;
                case '\f':
                    result.Append(StringResolver.GetString(-997469136));
                    break;
                case '\n':
                    result.Append(StringResolver.GetString(-997469141));
                    break;
                case '\r':
                    result.Append(StringResolver.GetString(-997469150));
                    break;
                case '\t':
                    result.Append(StringResolver.GetString(-997469155));
                    break;
                default:
                    // Any other character below space is written as a resolved prefix followed by
                    // its code in a resolved format. All remaining characters, including
                    // non-ASCII, are copied unchanged.
                    if (c < ' ')
                    {
                        result.Append(StringResolver.GetString(-997469164));
                        result.Append(((int)c).ToString(StringResolver.GetString(-997469169)));
                    }
                    else
                    {
                        result.Append(c);
                    }
                    break;
            }
        }
        result.Append('\"');

        return result.ToString();
    }

    /// <summary>
    /// Reads the length property as a uint32 and serializes indexes 0 to length-1 through
    /// SerializeProperty, so omitted items keep their positions.
    /// </summary>
    private string SerializeArray(FunctionBuilder array)
    {
        // The cycle check and push happen before descending, so a nested reference back to this
        // array is caught. Each normal return pops it and restores _indent.
        EnsureNotCyclic(array);
        _stack.Push(array);
        var stepback = _indent;
        _indent += _gap;
        var partial = new List<string>();
        var length = ValueConverter2.ToUint32(array.Get(StringResolver.GetString(-997473114)));
        for (var index = 0; index < length; index++)
        {
            var item = SerializeProperty(ValueConverter2.ToString(index), array);
            if (item == FormulaValue.Undefined)
            {
                item = StringResolver.GetString(-997469879);
            }
            partial.Add(item.AsString());
        }
        // An array of length zero returns a fixed resolved string and does not use the gap.
        if (partial.Count == 0)
        {
            _stack.Pop();
            _indent = stepback;
            return StringResolver.GetString(-997478720);
        }
        string final;
        // With no gap, items are joined by a single separator. Otherwise the separator is followed
        // by the current indent, and stepback supplies the outer indent for the closing part.
        if (_gap == string.Empty)
        {
            var properties = string.Join(StringResolver.GetString(-997471546), partial.ToArray());
            final = string.Format(StringResolver.GetString(-997469178), properties);
        }
        else
        {
            var properties = string.Join(StringResolver.GetString(-997468942) + _indent, partial.ToArray());
            final = string.Format(StringResolver.GetString(-997468947), _indent, properties, stepback);
        }
        _stack.Pop();
        _indent = stepback;
        return final;
    }

    /// <summary>
    /// Throws the engine's type error when value is already on the stack, which stops endless
    /// recursion on self-referencing arrays and objects.
    /// </summary>
    private void EnsureNotCyclic(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997468975));
        }
        if (_stack.Contains(value))
        {
            throw new ValidationFailedException(_engine.GetTypeError(), StringResolver.GetString(-997468982));
        }
    }

    private string SerializeObject(ScriptObject value)
    {
        EnsureNotCyclic(value);
        _stack.Push(value);
        var stepback = _indent;
        _indent += _gap;
        // Without a property list, only own properties whose enumerable flag is present and true
        // are used, in the order GetOwnProperties returns them.
        var keys = _propertyList ?? value.GetOwnProperties()
            .Where(pair => pair.Value.IsEnumerable().HasValue && pair.Value.IsEnumerable().Value)
            .Select(pair => pair.Key)
            .ToList();
        var partial = new List<string>();
        foreach (var key in keys)
        {
            var item = SerializeProperty(key, value);
            // Keys whose value serializes to Undefined are left out entirely.
            if (item != FormulaValue.Undefined)
            {
                var member = EscapeString(key) + StringResolver.GetString(-997468276);
                // An extra resolved string follows the key separator only when a gap is in use.
                if (_gap != string.Empty)
                {
                    member += StringResolver.GetString(-997469011);
                }
                member += item.AsString();
                partial.Add(member);
            }
        }
        string final;
        // An object with no serialized members yields a fixed string whatever the gap is.
        if (partial.Count == 0)
        {
            final = StringResolver.GetString(-997469019);
        }
        else if (_gap == string.Empty)
        {
            var properties = string.Join(StringResolver.GetString(-997471546), partial.ToArray());
            final = string.Format(StringResolver.GetString(-997469028), properties);
        }
        else
        {
            var properties = string.Join(StringResolver.GetString(-997468942) + _indent, partial.ToArray());
            final = string.Format(StringResolver.GetString(-997469046), _indent, properties, stepback);
        }
        _stack.Pop();
        _indent = stepback;
        return final;
    }
}
