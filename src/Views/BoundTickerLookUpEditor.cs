using System.Windows;

namespace Views
{
    public sealed class BoundTickerLookUpEditor : TickerLookUpEditor
    {
        private static readonly AttachedPropertyBinder PropertyBinder;

        static BoundTickerLookUpEditor()
        {
            // Registered once per type in the static constructor, tying the ticker source property
            // to the selected ticker property.
            PropertyBinder = new AttachedPropertyBinder(typeof(BoundTickerLookUpEditor), TickerBaseObjectsProperty, new DependencyProperty[] { SelectedTickerBaseObjectProperty });
        }
    }
}
