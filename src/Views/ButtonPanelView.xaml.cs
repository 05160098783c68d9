namespace Views
{
    /// <summary>
    /// Card of an open share margin trade in the trade list (TradeListPage), with the buttons the
    /// list wires by name: ButtonOpenTrade removes the trade, ButtonEditOpenTrade edits it.
    /// </summary>
    public sealed partial class ButtonPanelView : NotifyingUserControl
    {
        public ButtonPanelView()
        {
            InitializeComponent();
        }
    }
}
