/*
 * Validates a saved string value under the "Test" rule set, requiring a non-null value of 1 to 256
 * characters, reported as "Enter Text".
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public sealed class StringSavedValueValidator : AbstractValidator<StringSavedValueObject> {
    public StringSavedValueValidator() {
       this.RuleSet("Test", () => RuleFor(c => c.Value)
           .NotNull()
           .Length(1, 256)
           .WithName("Enter Text")
           );
    }
}
