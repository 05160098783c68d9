/*
 * Checks a trading note: it needs an owner, carries only the trade link that matches its owner
 * type, has a date strictly inside fixed bounds, and has limited title and text lengths.
 * FluentValidation runs these rules only when the "validator" rule set is requested.
 */
using System;
using FluentValidation;
using PortfolioManager.DatabaseModel.TradingNote;

public sealed class TradingNoteValidator4 : AbstractValidator<TradingNoteObject>
{
    public TradingNoteValidator4()
    {
        this.RuleSet("validator", () =>
        {
            RuleFor(a => a.UserObject).NotNull().WithName("Owner");
            // Each Null/NotNull pair allows a trade link only for the matching owner type, so a
            // CloseTrade note that has an open trade fails.
            RuleFor(a => a.OpenTradeBaseObject).Null().When(a => a.TradingNoteOwnerType != TradingNoteOwnerType.OpenTrade).WithName("Open Trade");
            RuleFor(a => a.OpenTradeBaseObject).NotNull().When(a => a.TradingNoteOwnerType == TradingNoteOwnerType.OpenTrade).WithName("Open Trade");
            RuleFor(a => a.CloseTradeBaseObject).Null().When(a => a.TradingNoteOwnerType != TradingNoteOwnerType.CloseTrade).WithName("Close Trade");
            RuleFor(a => a.CloseTradeBaseObject).NotNull().When(a => a.TradingNoteOwnerType == TradingNoteOwnerType.CloseTrade).WithName("Close Trade");
            // Exclusive bounds, so a date equal to either bound fails.
            RuleFor(a => a.DateTime).ExclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Date");
            // A minimum of 1 rejects an empty title, while Text below allows an empty string.
            RuleFor(a => a.Title).NotNull().Length(1, 256).WithName("Title");
            RuleFor(a => a.Text).NotNull().Length(0, 65536).WithName("Text");
        });
    }
}
