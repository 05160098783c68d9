using FluentValidation;

/// <summary>
/// Base of the validators of the saved-value objects; the subclasses add their rules in a rule set.
/// </summary>
public abstract class ValidatorBase2<T> : AbstractValidator<T>
{
}
