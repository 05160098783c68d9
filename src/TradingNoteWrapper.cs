/*
 * Business-model wrapper for one trading note that exposes the note's owner type, title, note
 * type, time and text as read-only values.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel.TradingNote;
using System;

public sealed class TradingNoteWrapper : BusinessModelItem
{
    private readonly TradingNoteObject _tradingNoteObject;

    public TradingNoteWrapper(IBusinessModelState businessModelState, TradingNoteObject tradingNoteObject) : base(businessModelState)
    {
        _tradingNoteObject = tradingNoteObject;

        Initialize();
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Every property reads through to the wrapped object on each access, so values follow changes
    /// to it instead of being copied at construction.
    /// </summary>
    public TradingNoteObject TradingNoteObject => _tradingNoteObject;

    public TradingNoteOwnerType TradingNoteOwnerType => _tradingNoteObject.TradingNoteOwnerType;

    public String Title => _tradingNoteObject.Title;

    public TradingNoteType TradingNoteType => _tradingNoteObject.TradingNoteType;

    public DateTime DateTime => _tradingNoteObject.DateTime;

    public string Text => _tradingNoteObject.Text;

    /// <summary>
    /// Two wrappers are equal when they have the exact same runtime type and wrap notes with the
    /// same TypeSafeTradingNoteObjectID; null or any other type gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj != null && GetType() == obj.GetType())
        {
            var noteItem = (TradingNoteWrapper)obj;

            return _tradingNoteObject.TypeSafeTradingNoteObjectID == noteItem._tradingNoteObject.TypeSafeTradingNoteObjectID;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return _tradingNoteObject.Oid.GetHashCode();
    }
}
