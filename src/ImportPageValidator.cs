/*
 * Validates the import page model under the basic-requirements rule set: a schema mapping and a
 * data table must both be chosen, and the chosen table must contain rows.
 */
using FluentValidation;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.UI.Window.ImportTransaction;

public sealed class ImportPageValidator : FluentValidation.AbstractValidator<Page1Model>
{
  public ImportPageValidator()
  {
    RuleSet(SwitchableRules.RuleSetBasicRequirements, () =>
    {
      RuleFor(x => x.ColumnToFieldMaps).NotNull().WithName("Schema Selection");
      RuleFor(x => x.DataTable).NotNull().WithName("Data Selection");
      // The When guard skips the row count on a null table, so only the NotNull rule above reports
      // that case.
      RuleFor(x => x.DataTable.Rows.Count).GreaterThan(0).When(x => x.DataTable != null)
        .WithMessage("Data import cannot have 0 rows.");
    });
  }
}
