using FluentValidation;

/// <summary>
/// Base of the trade validators (opening and closing trades); the subclasses add their rules in a
/// rule set.
/// </summary>
public abstract class ValidatorBase3<T> : AbstractValidator<T>
{
}
