/*
 * A user control exposing one dependency property that carries a trading-note wrapper, so XAML can
 * bind or set it.
 */
namespace Views
{
    using System.Windows;

    /// <summary>
    ///     TradingNoteView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class TradingNoteView : NotifyingUserControl
    {
        /// <summary>
        /// The registered name comes from the string resolver when the type is initialised, and the
        /// CLR wrapper below reads and writes through this same key.
        /// </summary>
        public static readonly DependencyProperty TradingNoteProperty = DependencyProperty.Register(StringResolver.GetString(-997533826), typeof(TradingNoteWrapper), typeof(TradingNoteView));

        public TradingNoteView()
        {
            this.InitializeComponent();
        }

        public TradingNoteWrapper TradingNote
        {
            get
            {
                return (TradingNoteWrapper)this.GetValue(TradingNoteProperty);
            }

            set
            {
                this.SetValue(TradingNoteProperty, value);
            }
        }
    }
}
