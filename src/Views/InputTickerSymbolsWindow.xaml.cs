/*
 * A dialog that collects ticker symbol text and a market, either typed in or loaded from a text
 * file. CancelClicked starts true and becomes false only after the model passes validation, so
 * every other way of closing counts as a cancel. The market list comes from the session's market
 * cache, and the selected market starts as the user's default ordinary market.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Ticker;
using PortfolioManager.Validation.Validator.UI.Window.Ticker;

using Microsoft.Win32;

using System;
using System.IO;
using System.Windows;

namespace Views
{
    [ViewName("InputTickerSymbols")]
    public sealed partial class InputTickerSymbolsWindow
    {
        readonly InputTickerSymbolsModel inputModel;

        /// <summary>
        /// Rebuilt from the session cache on every read rather than stored in the window.
        /// </summary>
        public SortableBindingList<MarketObject> MarketObjects => Session.GetMarketObjectCache().GetAllMarkets().DatabaseModelObjectCollection;

        public InputTickerSymbolsModel InputTickerSymbolsModel => inputModel;

        public bool CancelClicked { get; private set; }
        
        public InputTickerSymbolsWindow(ViewContext2 context, IUnitOfWorkProvider unitOfWorkProvider) : base(context, unitOfWorkProvider)
        {
            // Assume cancel until validation succeeds in BottonButton_Click.
            CancelClicked = true;

            // Preselects the user's default ordinary market so the dialog starts with a market
            // chosen.
            inputModel = new InputTickerSymbolsModel { SelectedMarketObject = Session.UserObject.DefaultOrdinaryMarketObject };

            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BottonButton_Click(object sender, RoutedEventArgs e)
        {
            InputTickerSymbolsModelValidator inputTickerSymbolsModelValidator = new InputTickerSymbolsModelValidator(InputTickerSymbolsModel);

            // When validation fails, the errors are shown and the dialog stays open with
            // CancelClicked still true.
            if (inputTickerSymbolsModelValidator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, inputTickerSymbolsModelValidator.Errors);
            }
            else
            {
                CancelClicked = false;

                Close();
            }
        }

        private void LoadTickerSymbolsButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Text Files (*.txt)|*.txt",
                Title = @"Load Tickers Symbols"
            };

            // ShowDialog returns a nullable bool, so comparing with true skips both a cancelled
            // dialog and a null result.
            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    // FileMode.Open throws if the file is missing, and that exception is handled
                    // by the general catch below.
                    using (FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open))
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        // The whole file replaces the current symbol text, whatever was typed
                        // before.
                        InputTickerSymbolsModel.TickerSymbols = streamReader.ReadToEnd();
                        streamReader.Close();
                    }
                }
                catch (FormatException ex1)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, ex1.Message, @"Load File", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex3)
                {
                    // Any other exception, such as a missing or unreadable file, has its message
                    // shown here and leaves the symbols unchanged.
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, ex3.Message, @"File does not exist", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
