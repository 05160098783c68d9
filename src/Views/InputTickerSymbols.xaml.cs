/*
 * Backs a dialog that collects ticker symbols and a market, with the market preselected to the
 * user's default ordinary market. The caller reads CancelClicked after the dialog closes. It stays
 * true unless OK is pressed and the model passes validation, so Cancel or any other way of closing
 * counts as a cancel. The symbols can also be loaded from a file the user picks, and any exception
 * from that load is shown in a message box instead of propagating.
 */
using System;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.WatchList;
using PortfolioManager.Validation.Validator.UI.Window.WatchList;

namespace Views
{
    /// <summary>
    /// InputTickerSymbols.xaml.cs 的交互逻辑
    /// </summary>
    [ViewName("InputTickerSymbols")]
    public sealed partial class TickerSymbolsDialog: SessionWindowBase
    {
        private readonly InputTickerSymbolsModel inputSymbolsModel;
        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;
        public InputTickerSymbolsModel InputTickerSymbolsModel => inputSymbolsModel;
        public bool CancelClicked
        {
            get; private set;
        }

        public TickerSymbolsDialog(ViewContext2 viewContext, IUnitOfWorkProvider unitOfWorkProvider) : base(viewContext, unitOfWorkProvider)
        {
            // Starts as true so that closing the window by any route other than a valid OK reports
            // a cancel.
            CancelClicked = true;
            inputSymbolsModel = new InputTickerSymbolsModel();
            InputTickerSymbolsModel.SelectedMarketObject = Session.UserObject.DefaultOrdinaryMarketObject;

            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            InputTickerSymbolsModelValidator validator = new InputTickerSymbolsModelValidator(InputTickerSymbolsModel);
            if (!validator.Errors.HasErrors)
            {
                CancelClicked = false;
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ImportTickerSymbolsFromCsvFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = @"CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.Title = @"Import Ticker Symbols from CSV File";
            // ShowDialog returns a nullable bool, and only an explicit true continues. Both false
            // and null leave the symbols unchanged.
            Nullable<bool> showOpenDialogResult = openFileDialog.ShowDialog();
            if(showOpenDialogResult == true)
            {
                try
                {
                    using (FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        StreamReader streamReader = new StreamReader(fileStream);
                            // The whole file is assigned as raw text, with no CSV parsing here,
                            // and it replaces any symbols already entered.
                            InputTickerSymbolsModel.TickerSymbols = streamReader.ReadToEnd();
                            streamReader.Close();
                    }
                }
                catch (FormatException formatException)
                {
                    DXMessageBox.Show(this, formatException.Message, @"Format Exception", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception e1)
                {
                    DXMessageBox.Show(this, e1.Message, @"DataFlow Message", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
