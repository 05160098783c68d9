/*
 * Chooses how a status message is displayed by its severity. Error items get ErrorTemplate, Info
 * items get InfoTemplate, and any other severity gets DefaultTemplate, each set from outside,
 * usually in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed class MessageTypeTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _infoTemplate;
        private DataTemplate _errorTemplate;
        private DataTemplate _defaultTemplate = null;

        public DataTemplate InfoTemplate
        {
            get => _infoTemplate;
            set => _infoTemplate = value;
        }

        public DataTemplate ErrorTemplate
        {
            get =>  _errorTemplate;
            set => _errorTemplate = value;
        }

        public DataTemplate DefaultTemplate
        {
            get => _defaultTemplate;
            set => _defaultTemplate = value;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // A non-null item that is not a StatusMessage makes this cast throw
                // InvalidCastException.
                var log = ((StatusMessage)item);
                if (log.MessageType == LogSeverity.Error)
                    return ErrorTemplate;
                if (log.MessageType == LogSeverity.Info)
                    return InfoTemplate;
                // Also reached for Error or Info when the matching template property was never
                // set, returning null in that case.
                return DefaultTemplate;
            }
            // Null items go to the base selector.
            return base.SelectTemplate(item, container);
        }
    }
}
