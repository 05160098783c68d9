/*
 * Sealed subclass of CsvDataTemplateSelector whose static constructor builds one shared registry
 * pairing the template-objects property with the selected-object property.
 */
using System.Windows;

namespace Views
{
    public sealed class CsvDataTemplateSelectionView : CsvDataTemplateSelector
    {
        private static readonly DependencyRegistry2 dependencyRegistry;

        static CsvDataTemplateSelectionView()
        {
            dependencyRegistry = new DependencyRegistry2(
                typeof(CsvDataTemplateSelectionView),
                CsvDataTemplateObjectsProperty,
                new DependencyProperty[] { SelectedCsvDataTemplateObjectProperty });
        }
    }
}
