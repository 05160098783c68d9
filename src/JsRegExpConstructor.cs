/*
 * Builds script regular-expression objects backed by .NET Regex, either from call arguments
 * (Invoke, then Resolve) or from slash-delimited literal text (Construct). Every new RegexMatcher
 * takes GetContext as its prototype, and only Create sets that context. Both paths record flags
 * through ParseFlags, compile the Regex, report compile failures as engine syntax errors, and then
 * publish flag and source properties.
 */
using System;
using System.Text.RegularExpressions;

internal sealed partial class JsRegExpConstructor : ArgumentFunction, IExpressionFactory
{
    public JsRegExpConstructor(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

	private FormulaFunctionLibrary context;

	public static JsRegExpConstructor Create(FormulaEngine engine)
	{
		JsRegExpConstructor regExpConstructor = new JsRegExpConstructor(engine);
		regExpConstructor.SetExtensible(true);
		regExpConstructor.SetPrototype(engine.GetFunction().GetPrototypeObject());
		// The context is set before the property that reads it back through GetContext. A
		// constructor made without Create leaves it unset for every instance it builds.
		regExpConstructor.SetContext(FormulaFunctionLibrary.CreateLibrary(engine, regExpConstructor));
		regExpConstructor.DefineProperty(StringResolver.GetString(-997473114), 2, false, false, false);
		regExpConstructor.DefineProperty(StringResolver.GetString(-997472913), regExpConstructor.GetContext(), false, false, false);
		return regExpConstructor;
	}

	public void Initialize()
	{
	}

	public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] arguments)
	{
		FormulaValue pattern = ArrayExtensions.GetAt(arguments, 0);
		FormulaValue flags = ArrayExtensions.GetAt(arguments, 1);
		// A defined pattern with no flags, whose object type name equals the resolved name, is
		// returned as is, and no new object is made.
		if (pattern != Defaults2.Undefined)
		{
			if (flags == Defaults2.Undefined && ValueConverter2.ToObject(GetEngine(), pattern).GetTypeName() == StringResolver.GetString(-997467695))
			{
				return pattern;
			}
		}
		return Resolve(arguments);
	}

	public ScriptObject Resolve(FormulaValue[] arguments)
	{
		FormulaValue pattern = ArrayExtensions.GetAt(arguments, 0);
		FormulaValue flags = ArrayExtensions.GetAt(arguments, 1);
		RegexMatcher regex = pattern.TryCast<RegexMatcher>();
		// An existing matcher passed with no flags is returned unchanged. Passing flags alongside
		// one is a type error.
		if (flags == Defaults2.Undefined)
		{
			if (regex != null)
			{
				return regex;
			}
		}
		if (flags != Defaults2.Undefined && regex != null)
		{
			throw new ValidationFailedException(GetEngine().GetTypeError());
		}
		string source;
		if (pattern == Defaults2.Undefined)
		{
			source = string.Empty;
		}
		else
		{
			source = ValueConverter2.ToText(pattern);
		}
		string flagText = (flags != Defaults2.Undefined) ? ValueConverter2.ToText(flags) : string.Empty;
		regex = new RegexMatcher(GetEngine());
		regex.SetPrototype(GetContext());
		regex.SetExtensible(true);
		// Flags are parsed before compiling, so a bad or repeated flag fails before any Regex is
		// built.
		RegexOptions regexOptions = ParseFlags(regex, flagText);
		try
		{
			regex.Value = new Regex(source, regexOptions);
		}
		catch (Exception ex)
		{
			throw new ValidationFailedException(GetEngine().GetSyntaxError(), ex.Message);
		}
		string name = source;
		// An empty source is shown through a resolved placeholder text, while the Regex itself
		// still uses the empty pattern.
		if (string.IsNullOrEmpty(name))
		{
			name = StringResolver.GetString(-997467699);
		}
		regex.SetFlags(flagText);
		regex.SetSource(name);
		// Four properties mirror the flags and source just set. The fifth starts at 0 and is the
		// only one whose first boolean argument is true.
		regex.DefineProperty(StringResolver.GetString(-997467706), regex.GetGlobal(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467723), regex.GetIgnoreCase(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467740), regex.GetMultiline(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467756), regex.GetSource(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467773), 0, true, false, false);
		return regex;
	}

	public RegexMatcher Construct(string literal)
	{
		RegexMatcher regex = new RegexMatcher(GetEngine());
		regex.SetPrototype(GetContext());
		regex.SetExtensible(true);
		// The first character must be a slash.
		if (literal[0] != '/')
		{
			throw new ValidationFailedException(GetEngine().GetSyntaxError(), StringResolver.GetString(-997466509));
		}
		int index;
		string adjusted;
		string pattern;
		RegexOptions regexOptions;
		// The pattern lies between the first and last slash, and the flags follow the last one.
		// For example, /a\/b/gi gives pattern a\/b and flags gi before the resolved replacement is
		// applied.
		int lastSlash = literal.LastIndexOf('/');
		pattern = literal.Substring(1, lastSlash - 1).Replace(StringResolver.GetString(-997466538), StringResolver.GetString(-997466559));
		string flags = literal.Substring(lastSlash + 1);
		regexOptions = ParseFlags(regex, flags);
		try
		{
			// Only with the multiline flag is the pattern scanned for a resolved token. Each match
			// preceded by a character other than a backslash gets a resolved text inserted before
			// it. A match at position 0 or after a backslash is left alone.
			if ((regexOptions & RegexOptions.Multiline) == RegexOptions.Multiline)
			{
				index = 0;
				adjusted = pattern;
				while ((index = adjusted.IndexOf(StringResolver.GetString(-997466573), index)) != -1)
				{
					if (index > 0 && adjusted[index - 1] != '\\')
					{
						adjusted = adjusted.Substring(0, index) + StringResolver.GetString(-997466567) + adjusted.Substring(index);
						// The scan resumes 4 characters after the rewritten position. Any other
						// case advances by one.
						index += 4;
					}
					else
					{
						index++;
					}
				}
				regex.Value = new Regex(adjusted, regexOptions);
			}
			else
			{
				regex.Value = new Regex(pattern, regexOptions);
			}
		}
		catch (Exception ex)
		{
			throw new ValidationFailedException(GetEngine().GetSyntaxError(), ex.Message);
		}
		regex.SetFlags(flags);
		regex.SetSource(string.IsNullOrEmpty(pattern) ? StringResolver.GetString(-997467699) : pattern);
		regex.DefineProperty(StringResolver.GetString(-997467706), regex.GetGlobal(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467723), regex.GetIgnoreCase(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467740), regex.GetMultiline(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467756), regex.GetSource(), false, false, false);
		regex.DefineProperty(StringResolver.GetString(-997467773), 0, true, false, false);
		return regex;
	}

	private RegexOptions ParseFlags(RegexMatcher regex, string flags)
	{
		// Only g, i and m are accepted. Any other character, or a flag already set on the matcher,
		// throws a syntax error, so "gig" fails on its second g.
		for (int num = 0; num < flags.Length; num++)
		{
			char c = flags[num];
			if (c == 'g')
			{
				if (regex.GetGlobal())
				{
					throw new ValidationFailedException(GetEngine().GetSyntaxError());
				}
				regex.SetGlobal(true);
			}
			else if (c == 'i')
			{
				if (regex.GetIgnoreCase())
				{
					throw new ValidationFailedException(GetEngine().GetSyntaxError());
				}
				regex.SetIgnoreCase(true);
			}
			else if (c == 'm')
			{
				if (regex.GetMultiline())
				{
					throw new ValidationFailedException(GetEngine().GetSyntaxError());
				}
				regex.SetMultiline(true);
			}
			else
			{
				throw new ValidationFailedException(GetEngine().GetSyntaxError());
			}
		}
		// Every pattern compiles in ECMAScript mode. The g flag adds no option and is only
		// recorded on the matcher.
		RegexOptions regexOptions = RegexOptions.ECMAScript;
		if (regex.GetMultiline())
		{
			regexOptions |= RegexOptions.Multiline;
		}
		if (regex.GetIgnoreCase())
		{
			regexOptions |= RegexOptions.IgnoreCase;
		}
		return regexOptions;
	}

	public FormulaFunctionLibrary GetContext()
	{
		return this.context;
	}

	private void SetContext(FormulaFunctionLibrary context)
	{
		this.context = context;
	}
}
