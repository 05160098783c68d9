/*
 * Defines FluentValidation rules for an output field formula: required, length-limited name and
 * category, optional description, a formula from the primary domain, and a positive order.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Validation rules for output field formulas.
/// </summary>
public sealed class OutputFieldFormulaObjectValidator2 : AbstractValidator<OutputFieldFormulaObject>
{
    #region Constructors...

    /// <summary>
    /// Constructor.
    /// </summary>
    public OutputFieldFormulaObjectValidator2()
    {
        // These rules apply only when the insert/update rule set is requested, so a plain
        // Validate call checks none of them.
        RuleSet(DefaultRuleSets.InsertUpdateRuleSet, () =>
        {
            #region Name

            // Length does not fail on null, so NotNull is what makes the name required; 1 to 64
            // characters pass.
            RuleFor(o => o.Name)
                .NotNull()
                .WithName("Name")
                .Length(1, 64);

            #endregion

            #region Description

            // There is no NotNull here, so a null description passes, and so does any string of up
            // to 2048 characters.
            RuleFor(o => o.Description)
                .Length(0, 2048)
                .WithName("Description");

            #endregion

            #region Category

            RuleFor(o => o.Category)
                .NotNull()
                .WithName("Category")
                .Length(1, 64);

            #endregion

            #region Formula

            RuleFor(o => o.FormulaObject)
                .NotNull()
                .WithName("Formula");

            // The null check keeps the domain lookup from running on a missing formula. A null
            // formula therefore fails both this rule and the NotNull rule above, giving two
            // messages.
            RuleFor(o => o.FormulaObject)
                .Must(a => a != null && DomainCatalog.IsSameDomain(DomainCatalog.GetInstance().GetPrimaryEntry(), a.BaseDomainEntry))
                .WithMessage("Only free formulas can be inserted into output fields.");

            #endregion

            #region Order

            // Zero and negative orders fail, and 1 is the smallest accepted value.
            RuleFor(o => o.Order)
                .GreaterThan(0)
                .WithName("Order");

            #endregion
        });
    }

    #endregion
}
