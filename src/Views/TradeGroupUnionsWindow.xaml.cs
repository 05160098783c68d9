using System;
using System.Windows;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;

namespace Views
{
    /// <summary>
    /// The list of trade group unions, with new, edit and delete; the counterpart of
    /// TradeGroupsWindow over TradeGroupUnionsPresenter.
    /// </summary>
    public sealed partial class TradeGroupUnionsWindow : WindowLauncher, ITradeGroupView, ICollectionView, IDispatcherHost
    {
        private readonly PortfolioManager.Presenter.TradeGroupUnion.TradeGroupUnionsPresenter presenter;

        public TradeGroupUnionsWindow(ViewContext2 context)
        {
            InitializeComponent();
            presenter = new PortfolioManager.Presenter.TradeGroupUnion.TradeGroupUnionsPresenter(this, context);
            DataContext = GetPresenter();
        }

        public PortfolioManager.Presenter.TradeGroupUnion.TradeGroupUnionsPresenter GetPresenter()
        {
            return presenter;
        }

        public void ShowNewTradeGroupUnion(ViewContext2 context, IModelHolder<TradeGroupUnionObject> unions)
        {
            DialogHelper.ShowOwnedDialog(new Func<Window>(() => new NewTradeGroupUnionWindow(context, unions)), this);
        }

        public void ShowEditTradeGroupUnion(ViewContext2 context, IModelCollection<TradeGroupUnionObject, TradeGroupUnionObject> unionSource)
        {
            DialogHelper.ShowOwnedDialog(new Func<Window>(() => new TradeGroupUnionEditor(context, unionSource)), this);
        }

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
