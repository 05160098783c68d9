using FluentValidation;

using PortfolioManager.DatabaseModel.Formula;

/// <summary>The testing value validator</summary>
public abstract class TestingValueValidator<T> : AbstractValidator<T> where T : TestingValueObject {

   /// <summary>Initializes a new instance of the <see cref="TestingValueValidator{T}" /> class.</summary>
   protected TestingValueValidator() {
      // The rules are registered under the "Default" rule set. A validate call that selects only
      // other rule sets skips the Name rule.
      this.RuleSet("Default", this.RuleSetDefault);
   }

   /// <summary>Rules the set default.</summary>
   private void RuleSetDefault() {
      // Null fails NotNull, and an empty string fails the 1–64 length check. For example, a
      // 65-character name is rejected, while names of 1 to 64 characters pass.
      this.RuleFor(testingValue => testingValue.Name).NotNull().Length(1, 64).WithName("Name");
   }
}
