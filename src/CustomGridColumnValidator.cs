/*
 * Validates a custom grid column under the rule set "*": name and description lengths, a format
 * that suits the value type, a formula in the grid target's domain, and a non-negative order.
 */
using System;
using System.Linq;
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// implementation of <see cref="AbstractValidator{T}"/>
/// </summary>
public sealed class CustomGridColumnValidator : AbstractValidator<CustomGridColumnObject>
{
    public CustomGridColumnValidator()
    {
        RuleSet("*", () =>
        {
            RuleFor(e => e.Name).NotNull().Length(1, 64)
                .WithName("参数名称");

            RuleFor(e => e.Description).Length(0, 2048)
                .WithName("说明");

            // Standard suits any value type, Html needs a String value, and Decimal, Percent and
            // Integer need a Decimal value, so a Percent column of String values fails.
            RuleFor(e => e.ColumnFormatType).Must((e, format) => {
                switch (format)
                {
                    case ColumnFormatType.Standard:
                        return true;
                    case ColumnFormatType.Html:
                        return e.ColumnValueType == ColumnValueType.String;
                    case ColumnFormatType.Decimal:
                    case ColumnFormatType.Percent:
                    case ColumnFormatType.Integer:
                        return e.ColumnValueType == ColumnValueType.Decimal;
                    default:
                        // A format outside these cases throws rather than failing validation.
                        throw new InvalidEnumException(format, nameof(format));
                }
            }).WithMessage("列的格式不支持列值的数据类型。");

            RuleFor(e => e.FormulaObject).NotNull().WithName("公式");

            // The null test is repeated because this rule still runs when the NotNull rule above
            // fails, and f.BaseDomainEntry would otherwise be read on null.
            RuleFor(e => e.FormulaObject)
                .Must((e, f) => f != null && DomainCatalog.IsSameDomain(DomainCatalog.GetInstance().GetEntryForTarget(e.CustomGridObject.CustomGridTargetType), f.BaseDomainEntry))
                .WithMessage("公式的域和表格上方式对象的域不符。");

            RuleFor(e => e.Order).GreaterThanOrEqualTo(0).WithName("序号");
        });
    }
}
