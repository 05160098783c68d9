/*
 * Runs a multi-page wizard that turns CSV data into trades and saves them through the session.
 * Page 1 loads CSV text from a file, a script file, the clipboard or a plugin into a DataTable,
 * maps its columns to fields and validates the rows in the background. The page 2 defaults then
 * drive conversion into intermediate trades, which are mapped to final trades with a chosen
 * account, trade groups and brokerage formula. Close trades are then assigned to open trades,
 * first automatically and then by hand, before the finished handler writes everything and commits
 * the unit of work. Commit handlers set e.Cancel to keep the wizard on a page, and Rollback
 * handlers undo what the next step appends, so that moving back and forward again does not stack
 * up trades.
 */
using AvalonWizard;
using CsvHelper.Configuration;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.ImportTransaction.Core.Plugin;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;
using PortfolioManager.UI.Window.ImportTransaction;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.UI.Window.ImportTransaction;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CsvSourceType = PortfolioManager.UI.Window.ImportTransaction.Common.CsvSourceType;
using Intermediate = PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

namespace Views
{
    [ViewName("TransactionImportWizard")]
    public sealed partial class ImportTransactionWindow : SessionWindowBase
    {
        #region Variables
        /// <summary>
        /// Replaced with a new source by LoadCsvAsync and ProcessTradesAsync, so Cancel only
        /// reaches the most recent long operation. It stays null until the first of them runs,
        /// which Cancel allows for with a null-conditional call.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Read by HasIntermediateTradeErrors and TradeAssignmentPage_Commit. Its open and close
        /// lists are emptied by ReviewIntermediatePage_Rollback.
        /// </summary>
        private readonly IntermediateTradesModel _intermediateTradesModel;
        /// <summary>
        /// Filled by TradeAssignmentPage_Commit and emptied by TradeAssignmentPage_Rollback. The
        /// CloseTradeQuantities of its trades carry every open-to-close link, and
        /// ImportWizard_Finished writes its lists.
        /// </summary>
        private readonly FinalTradesModel _finalTradesModel;

        /// <summary>
        /// Holds the source choice, file path, template and plugin selection, and, after a
        /// successful load, the DataTable and column maps that ProcessTradesAsync reads. It is the
        /// only page model built with the session.
        /// </summary>
        private readonly Page1Model _page1Model;

        /// <summary>
        /// Page 2 supplies the default instrument type, position type and markets used when rows
        /// become trades. Page 3 shows progress and the per-row errors of that conversion.
        /// </summary>
        private readonly Page2Model _page2Model;
        private readonly Page3Model _page3Model;
        private readonly Page4Model _page4Model;

        /// <summary>
        /// Supplies the account, trade groups, brokerage formula and close-trade assignment
        /// strategy. The strategy is used twice: for the automatic assignment in
        /// FinalConfirmPage_Commit and again when ImportWizard_Finished writes the trades.
        /// </summary>
        private readonly Page5Model _page5Model;

        private readonly Page6Model _page6Model;
        /// <summary>
        /// Page 7 lists the open trades and the close trades that still have quantity to place; its
        /// SelectedOpenTrade and SelectedCloseTrade drive manual matching.
        /// </summary>
        private readonly Page7Model _page7Model;

        /// <summary>
        /// Collects the trades shown on the summary page, appended by TradeMatchingPage_Commit.
        /// </summary>
        private readonly Page8Model _page8Model;
        #endregion Variables
        #region Properties
        /// <summary>
        /// Each get asks the session afresh, so these lists are never cached by the window and
        /// reflect the session's state at the time of reading.
        /// </summary>
        public SortableBindingList<AccountObject> AccountObjects => Session.GetAccountListModel().ActiveAccountObjects;
        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;
        public SortableBindingList<TradeGroupObject> TradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        public SortableBindingList<MarketObject> OrdinaryMarketObjects => Session.GetMarketObjectCache().OrdinaryMarketObjects;
        public SortableBindingList<MarketObject> FxMarketObjects => Session.GetMarketObjectCache().FxMarketObjects;

        public SortableBindingList<StockTickerObject> StockTickerObjects => Session.GetStockTickerCollection().GetTickers().DatabaseModelObjectCollection;
        public SortableBindingList<FuturesTickerObject> FuturesTickerObjects => Session.GetFuturesCollection().GetTickers().DatabaseModelObjectCollection;
        public SortableBindingList<CurrencyPairTickerObject> CurrencyPairTickerObjects => Session.GetCurrencyPairCollection().GetTickers().DatabaseModelObjectCollection;

        public SortableBindingList<CsvDataTemplateObject> CsvDataTemplateObjects => Session.GetCsvDataTemplateProvider().GetTemplates().DatabaseModelObjectCollection;

        public IntermediateTradesModel IntermediateTradesModel => _intermediateTradesModel;
        public FinalTradesModel FinalTradesModel => _finalTradesModel;

        public Page1Model Page1Model => _page1Model;

        public Page2Model Page2Model => _page2Model;
        public Page3Model Page3Model => _page3Model;
        public Page4Model Page4Model => _page4Model;

        public Page5Model Page5Model => _page5Model;

        public Page6Model Page6Model => _page6Model;
        public Page7Model Page7Model => _page7Model;

        public Page8Model Page8Model => _page8Model;
        #endregion Properties

        /// <summary>
        /// All models and defaults are in place before InitializeComponent, because the properties
        /// that expose them are plain getters with no change notification.
        /// </summary>
        public ImportTransactionWindow(ViewContext2 viewContext) : base(viewContext, true)
        {
            _intermediateTradesModel = new IntermediateTradesModel();

            _finalTradesModel = new FinalTradesModel();

            _page1Model = new Page1Model(Session);

            _page2Model = new Page2Model();
            _page3Model = new Page3Model();
            _page4Model = new Page4Model();

            _page5Model = new Page5Model();

            _page6Model = new Page6Model();
            _page7Model = new Page7Model();

            _page8Model = new Page8Model();

            // ProcessTradesAsync later reads Name from both default market selections, so these
            // values must be set by the time page 2 is committed.
            Page2Model.SelectedDefaultFxMarketObject = Session.UserObject.DefaultFxMarketObject;
            Page2Model.SelectedDefaultOrdinaryMarketObject = Session.UserObject.DefaultOrdinaryMarketObject;
            Page5Model.SelectedAccountObject = Session.UserObject.DefaultAccountObject;
            Page5Model.SelectedBrokerageFormulaObject = Session.UserObject.DefaultBrokerageFormulaObject;

            InitializeComponent();
        }

        #region Functions

        /// <summary>
        /// Event-handler form of Cancel, for sources that raise a plain EventHandler.
        /// </summary>
        private void CancelOperation(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Passed to plugins as their busy callback, so it can be called from a worker thread. It
        /// posts the update to the window's dispatcher at Background priority instead of touching
        /// the model directly. The caller does not wait for the message to appear.
        /// </summary>
        private void ShowLoadingMessage(string message)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<Page1Model, string>(SetLoadingMessage), Page1Model, new object[] { message });
        }

        private static void SetLoadingMessage(Page1Model page1Model, string message)
        {
            page1Model.LoadingMessage = message;
        }

        /// <summary>
        /// Fetches the CSV text through TaskRunner.RunOnStaThread and parses it only when the fetch
        /// succeeds. A failed fetch is converted to a DataTable result that carries the same error,
        /// so the caller checks one result kind for both steps.
        /// </summary>
        private static Task<EvaluationResult<DataTable>> LoadDataTableAsync(ICsvSourcePlugin csvSourcePlugin, CsvHelper.Configuration.Configuration csvConfiguration, CancellationToken cancellationToken, Action<string> showBusy)
        {
            return TaskRunner.RunOnStaThread(() =>
            {
                var csvTextResult = csvSourcePlugin.GetCsvText(cancellationToken, showBusy);
                if (csvTextResult.GetKind() == ResultState.Success)
                    return CsvImportService.ParseCsv(csvTextResult.Value, csvConfiguration);
                else
                    return (EvaluationResult<DataTable>)csvTextResult.GetError();
            });
        }

        /// <summary>
        /// Runs row validation on the thread pool against the same table and maps that the caller
        /// holds. The returned value is only awaited for completion; LoadCsvAsync stores its own
        /// reference to the maps afterwards.
        /// </summary>
        private static Task MapDataTypesAsync(DataTable dataTable, IList<ColumnToFieldMap> columnToFieldMaps, IReadOnlyDictionary<string, CsvDataColumnObject> csvDataColumnObjects, CancellationToken cancellationToken)
        {
            return TaskRunner.RunOnThreadPool(() =>
            {
                CsvImportService.ValidateRows(dataTable, columnToFieldMaps, csvDataColumnObjects, cancellationToken);
                return columnToFieldMaps;
            });
        }

        /// <summary>
        /// Load pipeline for every source type. It builds the CSV configuration, parses off the UI
        /// thread, derives column maps, validates rows, and only then publishes the table and maps
        /// to page 1. The UI is disabled and Next is hidden for the whole run; the finally block
        /// restores both whether the load succeeded, failed or was cancelled.
        /// </summary>
        private async Task LoadCsvAsync(ICsvSourcePlugin csvSourcePlugin)
        {
            _cancellationTokenSource = new CancellationTokenSource();

            _page1Model.IsUiEnabled = false;
            _page1Model.ShowNext = false;

            _page1Model.ContentControlTemplateType = Page1ContentControlTemplateType.Loading;
            _page1Model.LoadingMessage = StringResolver.GetString(-997558987);

            try
            {
                // The defaults skip any record whose fields are all null or empty (for example a
                // line ",," yields three empty fields and is dropped), trim every field and read
                // numbers with the invariant culture.
                var csvConfiguration = new CsvHelper.Configuration.Configuration
                {
                    CultureInfo = System.Globalization.CultureInfo.InvariantCulture,
                    AllowComments = true,
                    IgnoreBlankLines = true,
                    ShouldSkipRecord = record => Array.TrueForAll(record, string.IsNullOrEmpty),
                    TrimOptions = TrimOptions.Trim,
                    HasHeaderRecord = true,
                };

                // A template overrides only the header, comment, delimiter and quote settings.
                // Culture, trimming, blank-line and empty-record handling keep the defaults above.
                if (_page1Model.SelectedCsvDataTemplateObject != null)
                {
                    csvConfiguration.HasHeaderRecord = _page1Model.SelectedCsvDataTemplateObject.HasHeaderRecord;
                    csvConfiguration.AllowComments = _page1Model.SelectedCsvDataTemplateObject.AllowComments;
                    csvConfiguration.Comment = _page1Model.SelectedCsvDataTemplateObject.Comment;
                    csvConfiguration.Delimiter = _page1Model.SelectedCsvDataTemplateObject.Delimiter;
                    csvConfiguration.Quote = _page1Model.SelectedCsvDataTemplateObject.Quote;
                    csvConfiguration.IgnoreQuotes = _page1Model.SelectedCsvDataTemplateObject.IgnoreQuotes;
                }

                // ShowLoadingMessage is handed over as the busy callback, so progress texts from
                // the source reach page 1 through the dispatcher.
                var resultDataTable = await LoadDataTableAsync(
                    csvSourcePlugin,
                    csvConfiguration,
                    _cancellationTokenSource.Token,
                    ShowLoadingMessage);

                // A failed parse shows the result's error and leaves page 1 on the Empty template.
                // It does not throw into the catch blocks below.
                if (resultDataTable.GetKind() == ResultState.Success)
                {
                    // Without a template the dictionary is empty, and the maps come from
                    // MapColumns on the table alone.
                    var csvDataColumnObjects = _page1Model.SelectedCsvDataTemplateObject != null ? ColumnMapper2.BuildColumnMap(resultDataTable.Value, _page1Model.SelectedCsvDataTemplateObject.CsvDataColumnObjects) : new Dictionary<string, CsvDataColumnObject>();

                    var columnToFieldMaps = ColumnMapper.MapColumns(resultDataTable.Value, csvDataColumnObjects);
                    ColumnMapper.AssignFieldTypes(columnToFieldMaps);

                    await MapDataTypesAsync(
                        resultDataTable.Value,
                        columnToFieldMaps,
                        csvDataColumnObjects,
                        _cancellationTokenSource.Token);

                    // These are assigned only after validation finishes. A cancelled or failing
                    // run leaves whatever table and maps were stored by an earlier successful
                    // load.
                    _page1Model.DataTable = resultDataTable.Value;
                    _page1Model.ColumnToFieldMaps = columnToFieldMaps;

                    _page1Model.ContentControlTemplateType = Page1ContentControlTemplateType.Data;
                }
                else
                {
                    _page1Model.ContentControlTemplateType = Page1ContentControlTemplateType.Empty;

                    ValidationHelpers.ShowOperationResultError(this, resultDataTable.GetError());
                }
            }
            catch (OperationCanceledException)
            {
                _page1Model.ContentControlTemplateType = Page1ContentControlTemplateType.Empty;
            }
            catch (Exception ex)
            {
                // Any other exception is reported in an error dialog owned by this window, after
                // the page has switched to Empty.
                _page1Model.ContentControlTemplateType = Page1ContentControlTemplateType.Empty;

                var errorDialog = new ErrorDialog(StringResolver.GetString(-997559005), ex, this);
                errorDialog.ShowDialog();
            }
            finally
            {
                _page1Model.ShowNext = true;
                _page1Model.IsUiEnabled = true;
            }
        }

        /// <summary>
        /// A non-empty result from ValidatePath counts as a rejected path, and a well-formed path
        /// to a file that does not exist is rejected too. Only CsvFileSourcePlugin distinguishes
        /// this from LoadFromFile.
        /// </summary>
        private async void LoadFromScript()
        {
            if (PathValidator.ValidatePath(_page1Model.SelectedFilePath).HasValue() || !File.Exists(_page1Model.SelectedFilePath))
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997557688), StringResolver.GetString(-997557705), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var csvSourcePlugin = new CsvFileSourcePlugin(_page1Model.SelectedFilePath);
            await LoadCsvAsync(csvSourcePlugin);
        }

        /// <summary>
        /// Same path check as LoadFromScript, but it uses CsvFileSourcePlugin2 and shows its own
        /// message texts.
        /// </summary>
        private async void LoadFromFile()
        {
            if (PathValidator.ValidatePath(_page1Model.SelectedFilePath).HasValue() || !File.Exists(_page1Model.SelectedFilePath))
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997558805), StringResolver.GetString(-997558860), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var csvSourcePlugin = new CsvFileSourcePlugin2(_page1Model.SelectedFilePath);
            await LoadCsvAsync(csvSourcePlugin);
        }

        /// <summary>
        /// The clipboard source needs no prior check. Any failure comes back through LoadCsvAsync's
        /// result or catch blocks.
        /// </summary>
        private async void LoadFromClipboard()
        {
            await LoadCsvAsync(new ClipboardCsvSource());
        }

        /// <summary>
        /// The plugin is wrapped only when one is selected. A null selection is rejected here,
        /// before LoadCsvAsync disables the UI.
        /// </summary>
        private async void LoadFromPlugin()
        {
            if (_page1Model.SelectedCsvSourcePluginInfo == null)
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997558899), StringResolver.GetString(-997557656), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var csvSourcePlugin = new CsvSourcePluginWrapper(_page1Model.SelectedCsvSourcePluginInfo);
            await LoadCsvAsync(csvSourcePlugin);
        }

        /// <summary>
        /// Dispatches on the selected source type. A value outside the four handled types throws
        /// instead of silently doing nothing.
        /// </summary>
        private void ImportSourceButton_Click(object sender, RoutedEventArgs e)
        {
            var csvSourceType = _page1Model.SelectedCsvSourceType;

            if (csvSourceType == CsvSourceType.CsvClipboard)
            {
                LoadFromClipboard();
            }
            else if (csvSourceType == CsvSourceType.CsvFile)
            {
                LoadFromFile();
            }
            else if (csvSourceType == CsvSourceType.CsvPlugin)
            {
                LoadFromPlugin();
            }
            else if (csvSourceType == CsvSourceType.CsvScript)
            {
                LoadFromScript();
            }
            else
                throw new InvalidEnumException(csvSourceType, StringResolver.GetString(-997557460));
        }

        /// <summary>
        /// Leaving page 1 is blocked while the validator reports errors. The validator is built
        /// fresh on every commit, so it checks the model as it is now.
        /// </summary>
        private void SourcePage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            var page1ModelValidator = new Page1ModelValidator(_page1Model);
            if (page1ModelValidator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, page1ModelValidator.Errors);
                e.Cancel = true;
            }
        }

        private void CsvDataTemplatesButton_Click(object sender, RoutedEventArgs e)
        {
            // The template list works on a session of its own; the picker's list is refreshed
            // after it closes, so it shows the templates as they are now.
            DialogHelper.ShowOwnedDialog(() => new CsvDataTemplate(PortfolioManagerState), this);
            Session.GetCsvDataTemplateProvider().OnRelevantChange();
        }

        /// <summary>
        /// Only the file and script source types use this dialog, each with its own filter and
        /// title; any other type throws. ShowDialog returns a nullable bool, so only an explicit
        /// true stores the chosen path.
        /// </summary>
        private void BrowseFileButton_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            if (_page1Model.SelectedCsvSourceType == CsvSourceType.CsvFile)
            {
                openFileDialog.Filter = StringResolver.GetString(-997557750);
                openFileDialog.Title = StringResolver.GetString(-997557513);
            }
            else if (_page1Model.SelectedCsvSourceType == CsvSourceType.CsvScript)
            {
                openFileDialog.Filter = StringResolver.GetString(-997557557);
                openFileDialog.Title = StringResolver.GetString(-997557581);
            }
            else
            {
                throw new InvalidEnumException(_page1Model.SelectedCsvSourceType, StringResolver.GetString(-997557611));
            }

            if (openFileDialog.ShowDialog() == true)
            {
                _page1Model.SelectedFilePath = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Settings are saved only when the dialog could be shown and was not cancelled. SaveAsync
        /// is started without waiting, so the click returns at once. The guard property is relied
        /// on to make Settings.Value available to both this method and CreateObjectSettingsDialog.
        /// </summary>
        private void PluginSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            if (Page1Model.IsCsvSourcePluginInfoSelectedAndHasSettings)
            {
                if (DialogHelper.TryShowDialog<ObjectSettingsDialog>(CreateObjectSettingsDialog, out var objectSettingsDialog, this) && !objectSettingsDialog.CancelClicked)
                {
                    var pluginKey = new CsvSourcePluginKey(_page1Model.SelectedCsvSourcePluginInfo);
                    var settingsWriter = new PluginSettingsWriter(Session.GetSessionProvider(), pluginKey, false);
                    settingsWriter.AssignSettings(_page1Model.SelectedCsvSourcePluginInfo.Settings.Value.Settings);
                    settingsWriter.SaveAsync().Forget();
                }
            }
            else
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997557392), StringResolver.GetString(-997557455), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private ObjectSettingsDialog CreateObjectSettingsDialog()
        {
            return new ObjectSettingsDialog(_page1Model.SelectedCsvSourcePluginInfo.Settings.Value);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// e.Cancel is set only when validation fails, which happens before any await. Once
        /// ProcessTradesAsync starts, the handler has already returned at its first await and the
        /// wizard moves to page 3. Page 3 shows the Processing template, with Back and Next hidden,
        /// until the work ends.
        /// </summary>
        private async void DataLoadPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            var page2ModelValidator = new Page2ModelValidator(_page2Model);
            if (!page2ModelValidator.Errors.HasErrors)
            {
                await ProcessTradesAsync();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, page2ModelValidator.Errors);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Converts rows to intermediate trades on the thread pool. ImportTrades fills
        /// errorDictionary as it goes. Passing the token to Task.Run also cancels the task if it
        /// has not started yet, which surfaces as OperationCanceledException at the await.
        /// </summary>
        private static Task<IEnumerable<Intermediate.TradeBase>> CreateTradesAsync(Dictionary<int, Errors> errorDictionary, IEnumerable<ColumnToFieldMap> columnToFieldMaps, DataTable dataTable, InstrumentType defaultInstrumentType, PositionType defaultPositionType, string defaultTickerBaseIdentifier, string defaultCurrencyIsoCode, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                // Defaults for rows that leave these values blank. In ProcessTradesAsync the
                // ticker base identifier receives the default ordinary market's Name, and the
                // currency ISO code receives the default FX market's Name.
                var instrumentPositionKey = new InstrumentPositionKey(
                    defaultInstrumentType,
                    defaultPositionType,
                    defaultTickerBaseIdentifier,
                    defaultCurrencyIsoCode);

                return TradeRowImporter.ImportTrades(
                     errorDictionary,
                     columnToFieldMaps,
                     dataTable,
                     instrumentPositionKey,
                     cancellationToken);
            }, cancellationToken);
        }

        /// <summary>
        /// Builds the intermediate trades from page 1's table and maps, using page 2's defaults,
        /// with a fresh cancellation source. Only cancellation is caught here. Back and Next are
        /// restored after success or cancellation, and any other exception leaves the method before
        /// those two lines.
        /// </summary>
        private async Task ProcessTradesAsync()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            _page3Model.ShowNext = false;
            _page3Model.ShowBack = false;

            _page3Model.ContentControlTemplateType = Page3ContentControlTemplateType.Processing;

            try
            {
                _page3Model.LoadingMessage = StringResolver.GetString(-997558960);

                // A new dictionary on every run. It is handed to page 3 only after the trades have
                // been added, so a cancelled run never publishes partial errors.
                var errorsByRow = new Dictionary<int, Errors>();

                var intermediateTrades = await CreateTradesAsync(errorsByRow, _page1Model.ColumnToFieldMaps, _page1Model.DataTable, _page2Model.SelectedDefaultInstrumentType, _page2Model.SelectedDefaultPositionType, _page2Model.SelectedDefaultOrdinaryMarketObject.Name, _page2Model.SelectedDefaultFxMarketObject.Name, _cancellationTokenSource.Token);

                AddIntermediateTrades(intermediateTrades);

                _page3Model.ErrorsByRow = errorsByRow;
                _page3Model.ContentControlTemplateType = Page3ContentControlTemplateType.Normal;
            }
            catch (OperationCanceledException)
            {
                _page3Model.ContentControlTemplateType = Page3ContentControlTemplateType.Cancelled;
            }

            _page3Model.ShowNext = true;
            _page3Model.ShowBack = true;
        }

        private void AddIntermediateTrades(IEnumerable<Intermediate.TradeBase> intermediateTrades)
        {
            // The window itself and the trade sequence are passed, in that order, as the argument
            // array of the engine call on the resource stream.
            var arguments = new object[] { this, intermediateTrades };
            IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
            Stream resourceStream = ManifestResourceProvider.GetResourceStream();
            interpreter.Execute(resourceStream, "!QgXnOcYci", arguments);
        }

        /// <summary>
        /// Going back from the intermediate review empties both intermediate lists, so the next
        /// pass through page 2 starts from empty lists.
        /// </summary>
        private void ReviewIntermediatePage_Rollback(object sender, WizardPageConfirmEventArgs e)
        {
            IntermediateTradesModel.OpenTrades.Clear();
            IntermediateTradesModel.CloseTrades.Clear();
        }

        private void IntermediateValidationPage_Rollback(object sender, WizardPageConfirmEventArgs e)
        {
        }

        /// <summary>
        /// Every intermediate trade and expense is validated. Any failure keeps the wizard on this
        /// page.
        /// </summary>
        private void IntermediateValidationPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            if (HasIntermediateTradeErrors())
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997557484), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
                e.Cancel = true;
            }
        }

        private void IntermediateTradesTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Page4Model.SelectedItem = IntermediateTradesTree.SelectedItem;
        }

        /// <summary>
        /// TradeAssignmentPage_Commit appends to these lists, so going back clears them. Without
        /// this, moving forward again would add a second copy of every final trade.
        /// </summary>
        private void TradeAssignmentPage_Rollback(object sender, WizardPageConfirmEventArgs e)
        {
            FinalTradesModel.OpenTrades.Clear();
            FinalTradesModel.CloseTrades.Clear();
        }

        /// <summary>
        /// One account context is shared by every mapped trade. Open trades are mapped first, then
        /// close trades, each appended to the matching final list in source order.
        /// </summary>
        private void TradeAssignmentPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            var page5ModelValidator = new Page5ModelValidator(_page5Model);
            if (!page5ModelValidator.Errors.HasErrors)
            {
                var accountTradeContext = new AccountTradeContext(_page5Model.SelectedAccountObject, _page5Model.SelectedTradeGroupObjects, _page5Model.SelectedBrokerageFormulaObject);
                foreach (var intermediateOpenTradeBase in IntermediateTradesModel.OpenTrades)
                {
                    var openTradeBase = TradeImportMapper.MapOpenTrade(Session, intermediateOpenTradeBase, accountTradeContext);
                    _finalTradesModel.OpenTrades.Add(openTradeBase);
                }

                foreach (var intermediateCloseTradeBase in IntermediateTradesModel.CloseTrades)
                {
                    var closeTradeBase = TradeImportMapper.MapCloseTrade(Session, intermediateCloseTradeBase, accountTradeContext);
                    _finalTradesModel.CloseTrades.Add(closeTradeBase);
                }
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, page5ModelValidator.Errors);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Mapping errors from earlier passes are cleared before validation runs again. Automatic
        /// assignment then links close trades to open trades with the page 5 strategy. Page 7
        /// receives all open trades, but only the close trades whose QuantityUnassigned is still
        /// non-zero afterwards, which leaves those for manual matching.
        /// </summary>
        private void FinalConfirmPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            ClearMappingErrors();

            if (!HasFinalTradeErrors())
            {
                var closeTradeAssigner = new OpenTradeAssigner(Page5Model.SelectedCloseTradeAssignmentStrategyType);
                closeTradeAssigner.AddOpenTrades(FinalTradesModel.OpenTrades);
                closeTradeAssigner.AssignCloseTrades(FinalTradesModel.CloseTrades);

                Page7Model.OpenTrades.AddRange(FinalTradesModel.OpenTrades);

                foreach (var closeTradeBase in FinalTradesModel.CloseTrades)
                {
                    if (closeTradeBase.QuantityUnassigned != decimal.Zero)
                        Page7Model.CloseTrades.Add(closeTradeBase);
                }
            }
            else
            {
                DXMessageBox.Show(this, StringResolver.GetString(-997557484), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
                e.Cancel = true;
            }
        }

        private void FinalTradesTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Page6Model.SelectedItem = FinalTradesTree.SelectedItem;
        }

        /// <summary>
        /// Going back removes every open-to-close link, automatic and manual alike, together with
        /// page 7's lists. The next commit of the previous page then reruns automatic assignment
        /// from scratch.
        /// </summary>
        private void TradeMatchingPage_Rollback(object sender, WizardPageConfirmEventArgs e)
        {
            foreach (var tradeBase in _finalTradesModel.Trades)
            {
                tradeBase.CloseTradeQuantities.Clear();
            }

            _page7Model.OpenTrades.Clear();
            _page7Model.CloseTrades.Clear();
        }

        /// <summary>
        /// For each page 7 open trade, every trade reached from it takes that open trade's account.
        /// Linked open trades also take its brokerage formula and a copy of its trade group list,
        /// so editing one list later does not change another. The open trades and the close trades
        /// still listed on page 7 are then appended to the summary.
        /// </summary>
        private void TradeMatchingPage_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            var tradeGraphWalker = new TradeGraphWalker();
            foreach (var openTradeBase in Page7Model.OpenTrades)
            {
                tradeGraphWalker.TryRegister(openTradeBase);
                tradeGraphWalker.VisitTrade(openTradeBase, tradeBase =>
                {
                    tradeBase.AccountObject = openTradeBase.AccountObject;

                    if (tradeBase is OpenTradeBase linkedOpenTradeBase)
                    {
                        linkedOpenTradeBase.BrokerageFormulaObject = openTradeBase.BrokerageFormulaObject;
                        linkedOpenTradeBase.TradeGroupObjects = new List<TradeGroupObject>(openTradeBase.TradeGroupObjects);
                    }
                });
            }

            Page8Model.Trades.AddRange(Page7Model.OpenTrades);
            Page8Model.Trades.AddRange(Page7Model.CloseTrades);
        }

        private void OpenTradesTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Page7Model.SelectedOpenTrade = OpenTradesTree.SelectedItem as OpenTradeBase;
        }

        private void SummaryTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Page8Model.SelectedItem = SummaryTree.SelectedItem;
        }

        /// <summary>
        /// Sets the quantity linking the selected open and close trades. Both must pass row
        /// validation, share ticker, instrument and position type, and the open trade must be
        /// earlier. An existing link for the pair is overwritten rather than duplicated.
        /// </summary>
        private void AssignQuantityButton_Click(object sender, RoutedEventArgs e)
        {
            if (TradeRowValidator.IsOpenTradeValid(this, _page7Model.SelectedOpenTrade) && TradeRowValidator.IsCloseTradeValid(this, _page7Model.SelectedCloseTrade))
            {
                if (!IsOpenTradeAndCloseTradeValid(_page7Model.SelectedOpenTrade, _page7Model.SelectedCloseTrade))
                {
                    DXMessageBox.Show(this, StringResolver.GetString(-997557259), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // The same resolved text is passed as both arguments of the input dialog.
                if (DialogHelper.TryShowDialog<InputDialog>(() => new InputDialog(StringResolver.GetString(-997558925), StringResolver.GetString(-997558925)), out var inputDialog, this) && !inputDialog.CancelClicked)
                {
                    // Only whole numbers of zero or more are accepted. Input such as "1.5" fails to
                    // parse here even though quantities are compared as decimals.
                    if (!int.TryParse(inputDialog.Input, out var quantity) || quantity < 0)
                    {
                        DXMessageBox.Show(this, StringResolver.GetString(-997557309), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // Zero changes nothing: an existing link keeps its quantity and no new link is
                    // created.
                    if (quantity == 0)
                    {
                        return;
                    }

                    // Example of the cap below: the open trade has 50 unassigned, the close trade
                    // has 20 unassigned, and the pair is already linked with 30. Entering 45
                    // passes both checks (45 ≤ 50 and 45 ≤ 20 + 30), and the link becomes 45.
                    // Entering 55 fails on the open side.
                    var isLinked = TryGetExistingCloseTradeQuantity(_page7Model.SelectedOpenTrade.CloseTradeQuantities, _page7Model.SelectedOpenTrade, _page7Model.SelectedCloseTrade, out var closeTradeQuantity);

                    // The quantity is capped by what the open trade still has unassigned, and by
                    // what the close trade has unassigned plus the quantity the pair's link, if
                    // any, already holds (the entered quantity replaces that one).
                    if (quantity > _page7Model.SelectedOpenTrade.QuantityUnassigned || quantity > _page7Model.SelectedCloseTrade.QuantityUnassigned + (isLinked ? closeTradeQuantity.Quantity : 0))
                    {
                        DXMessageBox.Show(this, StringResolver.GetString(-997557350), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    // The existing link is updated in place, so both trades' collections already
                    // hold it.
                    if (isLinked)
                    {
                        closeTradeQuantity.Quantity = quantity;
                    }
                    else
                    {
                        // The new link object is added to the collections of both trades, so
                        // either side can reach it later and RemoveCloseTradeQuantityButton_Click
                        // can take it off both.
                        closeTradeQuantity = new CloseTradeQuantity();
                        closeTradeQuantity.Quantity = quantity;

                        // Link OpenTrade to CloseTrade
                        _page7Model.SelectedOpenTrade.CloseTradeQuantities.Add(closeTradeQuantity);
                        // Link CloseTrade to OpenTrade
                        _page7Model.SelectedCloseTrade.CloseTradeQuantities.Add(closeTradeQuantity);
                    }

                    // Remove close trade from the list, if fully assigned
                    if (_page7Model.SelectedCloseTrade.QuantityUnassigned == 0)
                    {
                        _page7Model.CloseTrades.Remove(_page7Model.SelectedCloseTrade);
                    }
                }
            }
        }


        /// <summary>
        /// Tickers are compared by reference. The open trade must be strictly earlier than the
        /// close trade, so equal timestamps are rejected.
        /// </summary>
        private static bool IsOpenTradeAndCloseTradeValid(OpenTradeBase openTradeBase, CloseTradeBase closeTradeBase)
        {
            // Tickers
            if (openTradeBase.TickerBaseObject != closeTradeBase.TickerBaseObject)
                return false;

            // Instrument Type
            if (openTradeBase.InstrumentType != closeTradeBase.InstrumentType)
                return false;

            // PositionType
            if (openTradeBase.PositionType != closeTradeBase.PositionType || openTradeBase.TransactionDateTime >= closeTradeBase.TransactionDateTime)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the first link whose open and close trades are both the given pair, compared by
        /// reference. Otherwise it returns false with a null out value.
        /// </summary>
        private static bool TryGetExistingCloseTradeQuantity(IEnumerable<CloseTradeQuantity> closeTradeQuantities, OpenTradeBase openTradeBase, CloseTradeBase closeTradeBase, out CloseTradeQuantity _resultCloseTradeQuantity)
        {
            foreach (var item in closeTradeQuantities)
            {
                if (item.OpenTradeBase != openTradeBase)
                    continue;

                if (item.CloseTradeBase == closeTradeBase)
                {
                    _resultCloseTradeQuantity = item;
                    return true;
                }
            }

            _resultCloseTradeQuantity = null;
            return false;
        }

        /// <summary>
        /// Each remove button's DataContext is the link it belongs to. A close trade with nothing
        /// unassigned had been taken off page 7's list, so it is listed again first. This check has
        /// to run before the link is removed, because afterwards its unassigned quantity is no
        /// longer zero.
        /// </summary>
        private void RemoveCloseTradeQuantityButton_Click(object sender, RoutedEventArgs e)
        {
            var buttonSender = (Button)sender;
            var closeTradeQuantity = (CloseTradeQuantity)buttonSender.DataContext;

            if (closeTradeQuantity.CloseTradeBase.QuantityUnassigned == 0)
                _page7Model.CloseTrades.Add(closeTradeQuantity.CloseTradeBase);

            closeTradeQuantity.CloseTradeBase.CloseTradeQuantities.Remove(closeTradeQuantity);
            closeTradeQuantity.OpenTradeBase.CloseTradeQuantities.Remove(closeTradeQuantity);
        }

        /// <summary>
        /// Signals the latest source, if any; the running operation ends through
        /// OperationCanceledException.
        /// </summary>
        private void Cancel()
        {
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// The loop does not stop at the first failure: Validate is called on every intermediate
        /// trade and on every one of its expenses.
        /// </summary>
        private bool HasIntermediateTradeErrors()
        {
            var result = false;

            foreach (var tradeBase in _intermediateTradesModel.Trades)
            {
                if (!tradeBase.Validate())
                    result = true;

                foreach (var tradeExpense in tradeBase.TradeExpenses)
                {
                    if (!tradeExpense.Validate())
                        result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Same full pass as HasIntermediateTradeErrors, over the final trades and their expenses.
        /// </summary>
        private bool HasFinalTradeErrors()
        {
            var result = false;

            foreach (var tradeBase in _finalTradesModel.Trades)
            {
                if (!tradeBase.Validate())
                    result = true;

                foreach (var tradeExpense in tradeBase.TradeExpenses)
                {
                    if (!tradeExpense.Validate())
                        result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Clears mapping errors on every final trade and each of its expenses.
        /// </summary>
        private void ClearMappingErrors()
        {
            foreach (var tradeBase in _finalTradesModel.Trades)
            {
                tradeBase.MappingErrors.Clear();

                foreach (var tradeExpense in tradeBase.TradeExpenses)
                {
                    tradeExpense.MappingErrors.Clear();
                }
            }
        }

        /// <summary>
        /// Writes the trades with the page 5 strategy, commits the session's unit of work, and then
        /// closes. If validation fails, the window stays open with an error message and nothing is
        /// written.
        /// </summary>
        private void ImportWizard_Finished(object sender, RoutedEventArgs e)
        {
            if (!HasFinalTradeErrors())
            {
                TradeImportWriter.ImportTrades(Session, Page5Model.SelectedCloseTradeAssignmentStrategyType, FinalTradesModel.OpenTrades, FinalTradesModel.CloseTrades);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }

            DXMessageBox.Show(this, StringResolver.GetString(-997557484), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void ImportWizard_Cancelled(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion Functions
    }
}
