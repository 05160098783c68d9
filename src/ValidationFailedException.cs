using System;

/// <summary>
/// Carries the formula result and the optional location that a validation failure reports.
/// </summary>
internal sealed class ValidationFailedException : Exception
{
	private readonly FormulaValue result;

	private readonly OptionalValue<SourceRange> location;

	internal ValidationFailedException(IExpressionFactory function)
		: this(function, default(OptionalValue<SourceRange>))
	{
	}

	internal ValidationFailedException(IExpressionFactory function, string message)
		: this(function, default(OptionalValue<SourceRange>), message)
	{
	}

	internal ValidationFailedException(IExpressionFactory function, OptionalValue<SourceRange> location)
		: base(string.Empty)
	{
		// The result comes from invoking the function with no arguments, while the exception
		// message stays empty.
		this.result = function.Resolve(ArrayExtensions.Empty);
		this.location = location;
	}

	internal ValidationFailedException(IExpressionFactory function, OptionalValue<SourceRange> location, string message)
		: base(message)
	{
		this.result = function.Resolve(new FormulaValue[] { (FormulaValue)message });
		this.location = location;
	}

	internal ValidationFailedException(FormulaValue result, OptionalValue<SourceRange> location)
		: base(BuildMessage(result, location))
	{
		this.result = result;
		this.location = location;
	}

	private static string BuildMessage(FormulaValue result, OptionalValue<SourceRange> location)
	{
		// A result that is not an error gives an empty message.
		if (!result.IsError())
			return string.Empty;

		string text = result.GetErrorList().Join(StringResolver.GetString(-997469449)).GetText();
		// When a location is present, its start's line and column are formatted into the
		// message.
		if (location.HasValue())
		{
			return string.Format(StringResolver.GetString(-997458069), text, location.Value.Start.Line, location.Value.Start.Column);
		}

		return text;
	}

	public FormulaValue GetResult()
	{
		return this.result;
	}

	public OptionalValue<SourceRange> GetLocation()
	{
		return this.location;
	}

	public override string ToString()
	{
		return this.result.ToString();
	}
}
