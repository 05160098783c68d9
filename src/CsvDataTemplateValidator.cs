/*
 * FluentValidation rules for a CSV import template: name and description lengths, and delimiter,
 * quote and comment characters that are usable and don't collide.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvDataTemplateValidator : AbstractValidator<CsvDataTemplateObject>
{
    public CsvDataTemplateValidator()
    {
        // The rules sit inside a named rule set, so a validation call runs them only when that
        // rule set is selected.
        RuleSet(StringResolver.GetString(-997508982), AddRules);
    }

    private void AddRules()
    {
        RuleFor(x => x.Name)
            .NotNull()
            .Length(1, 64)
            .WithName(StringResolver.GetString(-997511652));

        RuleFor(x => x.Description)
            .Length(0, 2048)
            .WithName(StringResolver.GetString(-997507515));

        RuleFor(x => x.Delimiter)
            .NotNull()
            .Length(1, 5)
            .Must((template, text) =>
                text == null
                || (!text.Contains(StringResolver.GetString(-997472473))
                && !text.Contains(StringResolver.GetString(-997472481))
                && !text.Contains(StringResolver.GetString(-997596359))
                && text != template.Quote.ToString()))
            .WithName(StringResolver.GetString(-997503192));

        RuleFor(x => x.Quote)
            .Must((template, quote) =>
                quote != '\n'
                && quote != '\r'
                && quote != '\0'
                && quote.ToString() != template.Delimiter)
            .WithName(StringResolver.GetString(-997503208));

        RuleFor(x => x.Comment)
            .Must((template, comment) =>
                comment != '\n'
                && comment != '\r'
                && comment != '\0'
                && comment != ' '
                && comment != '\t'
                && comment != template.Quote
                && comment.ToString() != template.Delimiter)
            .When(x => x.AllowComments, ApplyConditionTo.AllValidators)
            .WithName(StringResolver.GetString(-997503148));
    }
}
