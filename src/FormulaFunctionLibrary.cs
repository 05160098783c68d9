/*
 * Builds the regex-matching object used by the formula engine. CreateLibrary gives it the engine's
 * object prototype, makes it extensible and stores a regexp constructor on it. RegisterFunctions
 * adds three delegate functions and five data properties. RegexMatchFunction does one match and
 * keeps its position in a property on the matcher, so repeated calls on the same object continue
 * from there. Test reduces that match to a boolean, and ToPatternString shows the source and flags
 * as text.
 */
using System.Text.RegularExpressions;

internal sealed partial class FormulaFunctionLibrary : RegexMatcher
{
    public FormulaFunctionLibrary(FormulaEngine engine)
        : base(engine)
    {
    }

    public static FormulaFunctionLibrary CreateLibrary(FormulaEngine engine, JsRegExpConstructor regExpConstructor)
    {
        var library = new FormulaFunctionLibrary(engine);
        library.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
        library.SetExtensible(true);
        // The prototype and extensibility are set before the constructor property is added.
        library.AddProperty(StringResolver.GetString(-997473005), regExpConstructor, true, false, true);
        return library;
    }

    public void RegisterFunctions()
    {
        AddProperty(StringResolver.GetString(-997472990), new DelegateFormulaFunction(GetEngine(), ToPatternString), true, false, true);
        AddProperty(StringResolver.GetString(-997466581), new DelegateFormulaFunction(GetEngine(), RegexMatchFunction, 1), true, false, true);
        AddProperty(StringResolver.GetString(-997466588), new DelegateFormulaFunction(GetEngine(), Test, 1), true, false, true);
        AddProperty(StringResolver.GetString(-997467706), false, false, false, false);
        AddProperty(StringResolver.GetString(-997467723), false, false, false, false);
        AddProperty(StringResolver.GetString(-997467740), false, false, false, false);
        // This value is the same resolved string that RegexMatchFunction checks the source against
        // for its immediate empty match.
        AddProperty(StringResolver.GetString(-997467756), StringResolver.GetString(-997467699), false, false, false);
        // This property is the position counter that RegexMatchFunction reads and writes, under
        // the same resolved name. It starts at 0 and is the only data property registered here
        // with its second flag true.
        AddProperty(StringResolver.GetString(-997467773), 0, true, false, false);
    }

    private FormulaValue ToPatternString(FormulaValue thisObject, FormulaValue[] arguments)
    {
        // If thisObject is not a RegexMatcher, the TryCast fallback throws the engine's type
        // error.
        var matcher = thisObject.TryCast<RegexMatcher>(value =>
        {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        });

        var delimiter = StringResolver.GetString(-997466559);
        var firstFlag = StringResolver.GetString(-997478166);
        var secondFlag = StringResolver.GetString(-997466607);
        var thirdFlag = StringResolver.GetString(-997466615);

        // Output is the source between delimiters, then each flag that appears in the flags, always
        // in this set order whatever order the flags had.
        return delimiter + matcher.GetSource() + delimiter
            + (matcher.GetFlags().Contains(firstFlag) ? firstFlag : string.Empty)
            + (matcher.GetFlags().Contains(secondFlag) ? secondFlag : string.Empty)
            + (matcher.GetFlags().Contains(thirdFlag) ? thirdFlag : string.Empty);
    }

    private FormulaValue Test(FormulaValue thisObject, FormulaValue[] arguments)
    {
        if (!thisObject.Is<RegexMatcher>())
        {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        }

        // Any non-null result counts as a match, including the special empty-match array.
        return RegexMatchFunction(thisObject, arguments) != Defaults3.Null;
    }

    internal FormulaValue RegexMatchFunction(FormulaValue thisObject, FormulaValue[] arguments)
    {
        var matcher = thisObject.TryCast<RegexMatcher>(value =>
        {
            throw new ValidationFailedException(GetEngine().GetTypeError());
        });

        // The start position lives on the matcher object and not in a local, so it persists
        // between calls on the same matcher.
        var lastIndexName = StringResolver.GetString(-997467773);
        string input = ValueConverter2.ToText(ArrayExtensions.GetAt(arguments, 0));
        int length = input.Length;
        double lastIndex = ValueConverter2.ToInteger(matcher.Get(lastIndexName));
        bool global = matcher.GetGlobal();

        // This one source matches at once with an empty first element, no matter what the input is.
        if (matcher.GetSource() == StringResolver.GetString(-997467699))
        {
            // The array has length 1 and index 0 whatever the input is; only its first element is
            // set, to an empty string.
            ScriptObject emptyResult = InitializeResultArray(GetEngine().GetArrayConstructor().Resolve(ArrayExtensions.Empty), input, 1, 0);
            emptyResult.DefineOwnProperty(0u, new BindingBase(string.Empty, true, true, true), true);
            return emptyResult;
        }

        if (global)
        {
            // A stored position past the input resets to 0 and fails. For example, with input
            // length 5, a stored 6 gives null, while 5 is still allowed.
            if (lastIndex < 0d || lastIndex > length)
            {
                matcher.Put(lastIndexName, 0d, true);
                return Defaults3.Null;
            }
        }
        else
        {
            // Non-global matching always starts at 0 and never writes the stored position.
            lastIndex = 0d;
        }

        Match match = matcher.MatchAt(input, lastIndex);
        if (!match.Success)
        {
            if (global)
            {
                // A failed global match resets the position, so the next call searches from the
                // start again.
                matcher.Put(lastIndexName, 0d, true);
            }

            return Defaults3.Null;
        }

        if (global)
        {
            // The next global search starts where this match ended; a match at index 2 with length
            // 3 stores 5.
            int endIndex = match.Index + match.Length;
            matcher.Put(lastIndexName, endIndex, true);
        }

        // Groups.Count includes the whole match at position 0, so a pattern with two capture
        // groups gives three elements.
        int groupCount = match.Groups.Count;
        ScriptObject result = InitializeResultArray(GetEngine().GetArrayConstructor().Resolve(ArrayExtensions.Empty), input, groupCount, match.Index);
        for (int i = 0; i < groupCount; i++)
        {
            Group group = match.Groups[i];
            // A group that did not take part in the match becomes undefined rather than an empty
            // string.
            FormulaValue groupValue = group.Success ? group.Value : Defaults2.Undefined;
            result.DefineOwnProperty((uint)i, new BindingBase(groupValue, true, true, true), true);
        }

        return result;
    }

    private static ScriptObject InitializeResultArray(ScriptObject array, string input, int length, int index)
    {
        array.DefineOwnProperty(StringResolver.GetString(-997466623), new BindingBase(index, true, true, true), true);
        array.DefineOwnProperty(StringResolver.GetString(-997466371), new BindingBase(input, true, true, true), true);
        // Length gets different binding flags from index and input, whose flags are all true.
        array.DefineOwnProperty(StringResolver.GetString(-997473114), new BindingBase(length, true, false, false), true);
        return array;
    }
}
