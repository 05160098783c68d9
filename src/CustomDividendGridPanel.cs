/*
 * Shows dividends in a grid whose columns the user configures, with a toolbar holding a show-all
 * checkbox, begin and end date edits and a reload button. The constructor builds the toolbar, ties
 * the checkbox to enabling the date edits and subscribes to reload-incomes messages. When the
 * original state is saved, a working copy of the settings is taken, and FetchRawRows reads that
 * copy rather than the live model. Each dividend becomes one row whose cells are the selected
 * columns' outputs in column order. Both the button and the bus message reload through LoadView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Custom;

using Views;

public sealed class CustomDividendGridPanel : CustomGridBase<Dividend>
{
    /// <summary>
    /// Live settings bound to the toolbar controls; edits land here at once.
    /// </summary>
    private readonly CustomDividendGridViewPanelModel _panelModel;
    /// <summary>
    /// Snapshot of the settings used for fetching; it is set in OnAfterSaveOriginal, which must run
    /// before FetchRawRows reads it.
    /// </summary>
    private DividendGridSettings _panelModelCopy;
    private readonly ModelKey<CustomGridObject> _gridParam;
    private WeakEventHandler<MessageEventArgs> _appMessageListener;
    private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> _itemClickListener;

    public CustomDividendGridPanel( Window window, ViewContext2 context, ModelKey<CustomGridObject> gridKey ) : base( window, context, gridKey )
    {
        _gridParam = gridKey;
        _panelModel = new CustomDividendGridViewPanelModel();
        // Listeners must exist before CreateBarItems adds the button and before RegisterHandlers
        // subscribes.
        CreateListener();
        CreateBarItems();
        LinkProperties();
        // Must follow CreateBarItems, because it looks up the date edits by key in BarItems.
        UpdateDateEditsEnabled();
        ViewPanelState().ViewContent = GetGridModel().Grid;
        RegisterHandlers();
    }

    private void RegisterHandlers()
    {
        MessageBus.GetInstance().Subscribe( Views.ReloadRequestType.ReloadIncomes, GetContext(), _appMessageListener, true );
    }

    private void CreateListener()
    {
        _appMessageListener = new WeakEventHandler<MessageEventArgs>( OnAppMessageEvent );
        // Click arguments are ignored; any click simply reloads the view.
        _itemClickListener = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>( ( sender, e ) => LoadView() );
    }

    private void LinkProperties()
    {
        GetPropertyChangedLinks().WatchShallow( _panelModel, x => x.ShowAll, UpdateDateEditsEnabled );
    }

    private void CreateBarItems()
    {
        // The first bar holds the settings controls and the second holds the reload button; later
        // controls refer to a bar by the same resolved key.
        ViewPanelState().AddBar( StringResolver.GetString( -997583300 ), StringResolver.GetString( -997583324 ), 0 );
        ViewPanelState().AddBar( StringResolver.GetString( -997585749 ), StringResolver.GetString( -997585766 ), 0 );

        // model properties
        ViewPanelState().AddCheckBox( StringResolver.GetString( -997583300 ), StringResolver.GetString( -997584577 ), StringResolver.GetString( -997584594 ), _panelModel, x => x.ShowAll, StringResolver.GetString( -997583324 ) );
        ViewPanelState().AddDateEdit( StringResolver.GetString( -997583300 ), StringResolver.GetString( -997585630 ), StringResolver.GetString( -997585642 ), StringResolver.GetString( -997583350 ), _panelModel, x => x.BeginDateTime, StringResolver.GetString( -997583324 ) );
        ViewPanelState().AddDateEdit( StringResolver.GetString( -997583300 ), StringResolver.GetString( -997585662 ), StringResolver.GetString( -997585420 ), StringResolver.GetString( -997583350 ), _panelModel, x => x.EndDateTime, StringResolver.GetString( -997583324 ) );

        ViewPanelState().AddButton( StringResolver.GetString( -997585749 ), StringResolver.GetString( -997585536 ), StringResolver.GetString( -997585766 ), StringResolver.GetString( -997585766 ), StringResolver.GetString( -997584281 ), _itemClickListener );
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        _panelModelCopy = _panelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<ValueWithArguments<Dividend>, InstanceHolder>> FetchRawRows()
    {
        var session = new BusinessModelContext( GetHost() );

        // When ShowAll is set, no date range is applied, so the session covers every date.
        if( !_panelModelCopy.ShowAll() )
        {
            DateRange dateRange = new DateRange( _panelModelCopy.BeginDate(), _panelModelCopy.EndDate() );
            session.DataRange.ApplyDates( true, dateRange );
        }

        CustomGridObject gridObject;
        // If the grid definition can't be found, an error is logged and an empty result is
        // returned, so the grid shows no rows.
        if( !session.Session.TryGetObject( _gridParam, out gridObject ) )
        {
            LogMessage( MessageType.Error, StringResolver.GetString( -997583358 ) );
            return ResultFactory.Empty();
        }

        return new TaggedList<ValueWithArguments<Dividend>, InstanceHolder>( GetViewModels( session, gridObject ), InstanceHolder.GetInstance() );
    }

    private static IReadOnlyList<ValueWithArguments<Dividend>> GetViewModels( BusinessModelContext session, CustomGridObject gridObject )
    {
        int count;
        // Dividends are loaded in the currency of the session's user.
        DividendsList businessModels = new DividendsList( session, session.Session.UserObject.CurrencyObject );
        var viewModels = new List<ValueWithArguments<Dividend>>();
        GridParameterEditor gridColumns = new GridParameterEditor( session, gridObject );

        // Columns are sorted by Order once and reused for every dividend, so cell i of every row
        // comes from the same column; with Orders 2, 0, 1, cell 0 holds the Order 0 column.
        List<CustomGridColumn> orderedSelectedColumns = CollectionExtensions.AsReusable( gridColumns.BusinessModels.OrderBy( x => x.Order ) );

        for( count = 0; count < businessModels.BusinessModels.Count; count++ )
        {
            var business = businessModels.BusinessModels[ count ];

            // Assignment to CalculatedOutput object
            object[] calculatedOutput = GetViewModelData( orderedSelectedColumns, business );

            // Finally, create the new view model and add it to view models list
            var viewModel = new ValueWithArguments<Dividend>( business, calculatedOutput );
            viewModels.Add( viewModel );
        }
        return viewModels;
    }

    private static object[] GetViewModelData( IReadOnlyList<CustomGridColumn> orderedSelectedColumns, Dividend business )
    {
        object[] calculatedOutput = new object[ orderedSelectedColumns.Count ];

        for( int index = 0; index < orderedSelectedColumns.Count; index++ )
        {
            var column = orderedSelectedColumns[ index ];

            // The column object is shared across dividends, so its CalculatedOutput is read
            // straight after writing this dividend's records, before the next dividend overwrites
            // it.
            DividendRecordWriter.WriteDividendRecords( business, ChartSeriesFactory.Yield<ObservableDictionary<string, object>>( column.Parameters ) );
            calculatedOutput[ index ] = column.CalculatedOutput;
        }
        return calculatedOutput;
    }

    private void UpdateDateEditsEnabled()
    {
        // The date edits are disabled while ShowAll is on because FetchRawRows ignores the dates
        // then.
        ViewPanelState().BarItems[ StringResolver.GetString( -997585630 ) ].IsEnabled = !_panelModel.ShowAll;
        ViewPanelState().BarItems[ StringResolver.GetString( -997585662 ) ].IsEnabled = !_panelModel.ShowAll;
    }

    private void OnAppMessageEvent( object sender, MessageEventArgs e )
    {
        // Other message types are ignored.
        if( e.Message == Views.ReloadRequestType.ReloadIncomes )
        {
            LoadView();
        }
    }
}
