/*
 * A user control that exposes a TradingNote dependency property for XAML binding. The property is
 * registered under the literal name "TradingNote", which must match the CLR wrapper property's
 * name.
 */
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

using System.Windows;

namespace Views
{
    public sealed partial class TradingNoteControl
    {
        public static readonly DependencyProperty TradingNoteProperty = DependencyProperty.Register(@"TradingNote", typeof(TradingNote), typeof(TradingNoteControl));
        public TradingNote TradingNote
        {
            get { return (TradingNote)GetValue(TradingNoteProperty); }
            set { SetValue(TradingNoteProperty, value); }
        }

        public TradingNoteControl()
        {
            InitializeComponent();
        }
    }
}
