/// <summary>
/// Requires the page model's default ordinary market object and default FX market object to both be
/// chosen, and reports each under its own display name. The rules sit inside a named rule set, so
/// they run only when validation selects that rule set.
/// </summary>
public sealed class ImportPage2Validator : FluentValidation.AbstractValidator<PortfolioManager.UI.Window.ImportTransaction.Page2Model> {
    public ImportPage2Validator() {
        RuleSet(StringResolver.GetString(-997508982), DefineMarketObjectRules);
    }

    private void DefineMarketObjectRules() {
        FluentValidation.DefaultValidatorOptions.WithName(FluentValidation.DefaultValidatorExtensions.NotNull(RuleFor(model => model.SelectedDefaultOrdinaryMarketObject)), StringResolver.GetString(-997595183));
        FluentValidation.DefaultValidatorOptions.WithName(FluentValidation.DefaultValidatorExtensions.NotNull(RuleFor(model => model.SelectedDefaultFxMarketObject)), StringResolver.GetString(-997595201));
    }
}
