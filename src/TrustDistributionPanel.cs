/*
 * Shows a grid of trust distributions with one row per distribution and one cell per custom grid
 * column, plus a toolbar with a show-all checkbox, begin and end date editors and a reload button.
 * The constructor wires the handlers, toolbar items and a watch on ShowAll that enables or
 * disables the date editors, then subscribes to reload messages. OnAfterSaveOriginal snapshots the
 * filter into _workingCopy, and FetchRawRows reads only that snapshot, so it depends on a snapshot
 * having been taken. Both the reload message and the button lead to LoadView.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;
using Views;

public sealed class TrustDistributionPanel : CustomGridBase<TrustDistribution>
{
    #region Fields
    private readonly CustomTrustDistributionGridViewPanelModel _viewModel;
    /// <summary>
    /// Rows are fetched from this snapshot rather than from the live view model. Changes to the
    /// checkbox or dates take effect only after the next OnAfterSaveOriginal.
    /// </summary>
    private TrustDistributionFilter _workingCopy;
    private readonly ModelKey<CustomGridObject> _customObject;
    private WeakEventHandler<MessageEventArgs> _messageHandler;
    private WeakEventHandler<ItemClickEventArgs> _itemClickHandler;
    #endregion

    #region Constructors
    public TrustDistributionPanel(Window mainWindow, ViewContext2 viewContext,
        ModelKey<CustomGridObject> customObject) : base(mainWindow, viewContext, customObject)
    {
        _customObject = customObject;
        _viewModel = new CustomTrustDistributionGridViewPanelModel();

        // This order matters. The handlers must exist before CreateBindings hands
        // _itemClickHandler to the button and before SubscribeMessages registers _messageHandler.
        // The date editors must also be added before SetLocalizedFinanceParameters looks them up
        // in BarItems by key.
        CreateMessengerDelegates();
        CreateBindings();
        CreateNotifyPropertyChangedDelegate();
        SetLocalizedFinanceParameters();

        ViewPanelState().ViewContent = GetGridModel().Grid;
        SubscribeMessages();
    }
    #endregion

    #region Methods
    private void SubscribeMessages()
    {
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTrustDistributions, GetContext(), _messageHandler, true);
    }

    private void CreateMessengerDelegates()
    {
        _messageHandler = new WeakEventHandler<MessageEventArgs>(OnMessageReceived);

        // Any click on the button reloads the view, ignoring the sender and event arguments.
        _itemClickHandler = new WeakEventHandler<ItemClickEventArgs>((sender, e) => LoadView());
    }

    private void CreateNotifyPropertyChangedDelegate()
    {
        // Each change of ShowAll re-runs the enable and disable logic for the date editors.
        GetPropertyChangedLinks().WatchShallow(_viewModel, p => p.ShowAll, SetLocalizedFinanceParameters);
    }

    private void CreateBindings()
    {
        var view = ViewPanelState();
        // Two bars are created. The checkbox and both date editors go on the first bar, and the
        // button goes on the second.
        view.AddBar(StringResolver.GetString(-997583826), StringResolver.GetString(-997583871), 0);
        view.AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

        view.AddCheckBox(StringResolver.GetString(-997583826), StringResolver.GetString(-997584577),
            StringResolver.GetString(-997584594), _viewModel, p => p.ShowAll, StringResolver.GetString(-997583871));
        view.AddDateEdit(StringResolver.GetString(-997583826), StringResolver.GetString(-997585630),
            StringResolver.GetString(-997585642), StringResolver.GetString(-997583350), _viewModel, p => p.BeginDateTime,
            StringResolver.GetString(-997583871));
        view.AddDateEdit(StringResolver.GetString(-997583826), StringResolver.GetString(-997585662),
            StringResolver.GetString(-997585420), StringResolver.GetString(-997583350), _viewModel, p => p.EndDateTime,
            StringResolver.GetString(-997583871));

        view.AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536),
            StringResolver.GetString(-997585766), StringResolver.GetString(-997585766),
            StringResolver.GetString(-997584281), _itemClickHandler);
    }

    private void SetLocalizedFinanceParameters()
    {
        // The date editors are disabled while ShowAll is true, because FetchRawRows then applies
        // no date range. The keys used here match the item keys given to AddDateEdit.
        ViewPanelState().BarItems[StringResolver.GetString(-997585630)].IsEnabled = !_viewModel.ShowAll;
        ViewPanelState().BarItems[StringResolver.GetString(-997585662)].IsEnabled = !_viewModel.ShowAll;
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        _workingCopy = _viewModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<ValueWithArguments<TrustDistribution>, InstanceHolder>> FetchRawRows()
    {
        var session = new BusinessModelContext(GetHost());
        // A begin-to-end date range is applied to the session only when show-all is off.
        if (!_workingCopy.GetShowAll())
        {
            var range = new DateRange(_workingCopy.GetBeginDateTime(), _workingCopy.GetEndDateTime());
            session.DataRange.ApplyDates(true, range);
        }

        CustomGridObject customGridReference;
        // When the custom grid object cannot be found in this session, an error is logged and an
        // empty result is returned instead of rows.
        if (!session.Session.TryGetObject(_customObject, out customGridReference))
        {
            LogMessage(MessageType.Error, StringResolver.GetString(-997583358));
            return ResultFactory.Empty();
        }

        return new TaggedList<ValueWithArguments<TrustDistribution>, InstanceHolder>(
            GetDistribution(session, customGridReference), InstanceHolder.GetInstance());
    }

    private static IReadOnlyList<ValueWithArguments<TrustDistribution>> GetDistribution(BusinessModelContext session,
        CustomGridObject customGridObject)
    {
        // Rows come from the distributions list built for the session user's currency object.
        var datailsList = new TrustDistributionsList(session, session.Session.UserObject.CurrencyObject);

        var gridDataModels = new List<ValueWithArguments<TrustDistribution>>();
        var values = new GridParameterEditor(session, customGridObject);

        // Columns are sorted by Order once and shared by every row, so each cell index maps to the
        // same column across rows.
        var columns = CollectionExtensions.AsReusable(values.BusinessModels.OrderBy(p => p.Order));

        for (var i = 0; i < datailsList.BusinessModels.Count; i++)
        {
            var model = datailsList.BusinessModels[i];
            var cells = GetDistributionCells(columns, model);
            var dataModel = new ValueWithArguments<TrustDistribution>(model, cells);
            gridDataModels.Add(dataModel);
        }

        return gridDataModels;
    }

    private static object[] GetDistributionCells(IReadOnlyList<CustomGridColumn> columns,
        TrustDistribution detail)
    {
        // For each column, the column's parameters are filled from this distribution and then its
        // CalculatedOutput is read into the cell at that column's index. For example, three
        // columns give cells[0] through cells[2].
        var cells = new object[columns.Count];
        for (var i = 0; i < columns.Count; i++)
        {
            var item = columns[i];
            TrustDistributionExporter.FillDictionaries(detail,
                ChartSeriesFactory.Yield<ObservableDictionary<string, object>>(item.Parameters));
            cells[i] = item.CalculatedOutput;
        }

        return cells;
    }

    private void OnMessageReceived(object sender, MessageEventArgs e)
    {
        // Only reload requests for trust distributions trigger a reload, and any other message is
        // ignored.
        if (e.Message == Views.ReloadRequestType.ReloadTrustDistributions)
        {
            LoadView();
        }
    }
    #endregion
}
