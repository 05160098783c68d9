namespace Views
{
    /// <summary>
    /// Card of a closed share trade in the trade list (TradeListPage); close-trade cards use the
    /// open-trade button names: ButtonOpenTrade removes the trade, ButtonEditOpenTrade edits it.
    /// </summary>
    public sealed partial class CloseShareView : NotifyingUserControl
    {
        public CloseShareView()
        {
            InitializeComponent();
        }
    }
}
