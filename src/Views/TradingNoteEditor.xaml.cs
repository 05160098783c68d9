/*
 * User control exposing a TradingNote dependency property for its markup to bind to, with no logic
 * beyond loading that markup.
 */
namespace Views
{
    using System.Windows;
    using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

    public sealed partial class TradingNoteEditor : NotifyingUserControl
    {
        public TradingNoteEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default is null and a new value triggers no
        /// callback.
        /// </summary>
        public static readonly DependencyProperty TradingNoteProperty = DependencyProperty.Register(StringResolver.GetString(-997533826), typeof(TradingNote), typeof(TradingNoteEditor));

        public TradingNote TradingNote
        {
            get { return (TradingNote)GetValue(TradingNoteProperty); }
            set { SetValue(TradingNoteProperty, value); }
        }
    }
}
