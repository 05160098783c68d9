using System.Collections.Generic;
using System.Linq;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;

/// <summary>
/// The trading notes of an opening or a closing trade, as business model items (TradeBase's
/// OpenTradeTradingNotes and CloseTradeTradingNotes).
/// </summary>
public sealed class TradingNotesList : BusinessModelCollection<TradingNoteWrapper>
{
    public TradingNotesList(IBusinessModelState businessModelState, OpenTradeBaseObject openTradeBaseObject)
        : this(businessModelState, openTradeBaseObject.TradingNoteObjects)
    {
    }

    public TradingNotesList(IBusinessModelState businessModelState, CloseTradeBaseObject closeTradeBaseObject)
        : this(businessModelState, closeTradeBaseObject.TradingNoteObjects)
    {
    }

    public TradingNotesList(IBusinessModelState businessModelState, IEnumerable<TradingNoteObject> tradingNoteObjects)
        : base(businessModelState)
    {
        AddRange(tradingNoteObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateTradingNote(businessModelState, a)));
    }
}
