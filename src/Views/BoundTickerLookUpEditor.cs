/*
 * Builds one static DependencyRegistry2 for this editor type from TickerBaseObjectsProperty and
 * SelectedTickerBaseObjectProperty, once, in the static constructor.
 */
using System.Windows;

namespace Views
{
    public sealed class BoundTickerLookUpEditor : TickerLookUpEditor
    {
        private static readonly DependencyRegistry2 PropertyBinder;

        static BoundTickerLookUpEditor()
        {
            PropertyBinder = new DependencyRegistry2(typeof(BoundTickerLookUpEditor), TickerBaseObjectsProperty, new DependencyProperty[] { SelectedTickerBaseObjectProperty });
        }
    }
}
