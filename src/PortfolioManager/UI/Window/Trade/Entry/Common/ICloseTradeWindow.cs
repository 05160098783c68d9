/*
 * Adds to the common trade window what closing a trade needs: the business model state, the close
 * trade object, an open trade object and the user's sell quantities list.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System.ComponentModel;

namespace PortfolioManager.UI.Window.Trade.Entry.Common
{
    public interface ICloseTradeWindow : ITradeWindow, INotifyPropertyChanged
    {
        IBusinessModelState BusinessModelState { get; }

        CloseTradeBaseObject CloseTradeBaseObject { get; }

        OpenTradeBaseObject OpenTradeBaseObject { get; }

        PortfolioManager.BusinessModel.UserSellQuantity.UserSellQuantitiesList UserSellQuantitiesList { get; }
    }
}
