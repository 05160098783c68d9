/*
 * Hosts one trading note object in a user control as a dependency property, so XAML bindings and
 * styles can set it and the control's markup can bind to it. The CLR property below reads and
 * writes that same store.
 */
using System.Windows;
using PortfolioManager.DatabaseModel.TradingNote;

namespace Views
{
    public sealed partial class TradingNoteObjectView : NotifyingUserControl
    {
        /// <summary>
        /// It is registered without metadata, so the value starts as null and no callback runs when
        /// it changes.
        /// </summary>
        public static readonly DependencyProperty TradingNoteObjectProperty = DependencyProperty.Register("TradingNoteObject", typeof(PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject), typeof(TradingNoteObjectView));

        public PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject TradingNoteObject
        {
            // WPF bindings call GetValue and SetValue directly and skip this wrapper, so logic
            // added to the getter or setter would not run for bound values.
            get { return (PortfolioManager.DatabaseModel.TradingNote.TradingNoteObject)GetValue(TradingNoteObjectProperty); }
            set { SetValue(TradingNoteObjectProperty, value); }
        }

        public TradingNoteObjectView()
        {
            InitializeComponent();
        }
    }
}
