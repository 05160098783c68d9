/*
 * Validates a trading note within one named rule set: the date must lie strictly inside the date
 * bounds, the title must be non-null and 1 to 256 characters, and the text must be non-null and at
 * most 65536 characters.
 */
using System;
using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class TradingNoteValidator3 : AbstractValidator<TradingNote>
{
    #region Constructors
    public TradingNoteValidator3()
    {

        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            RuleFor(x => x.DateTime).ExclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName(StringResolver.GetString(-997578544));
            RuleFor(x => x.Title).NotNull().Length(1, 256).WithName(StringResolver.GetString(-997501686));
            RuleFor(x => x.Text).NotNull().Length(0, 65536).WithName(StringResolver.GetString(-997501690));
        });
    }
    #endregion
}
