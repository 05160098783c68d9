/*
 * Chooses the display template for JSON tree items: a JProperty gets ObjectTemplate, ArrayTemplate
 * or DefaultTemplate by the kind of its value, and anything else goes to the base selector.
 */
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed class PropertyTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ArrayTemplate { get; set; }
        public DataTemplate ObjectTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is JProperty)
            {
                // Only the value's token type matters, so a property holding {"a":1} maps to
                // ObjectTemplate, while strings, numbers and JSON nulls all reach DefaultTemplate.
                var value = ((JProperty) item).Value.Type;
                switch (value)
                {
                    case JTokenType.Object:
                        return ObjectTemplate;

                    case JTokenType.Array:
                        return ArrayTemplate;

                    default:
                        return DefaultTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
