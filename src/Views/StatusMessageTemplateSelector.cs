/*
 * Chooses the display template for a status message according to its message type, using one of
 * three templates assigned through its properties. Each non-null item is cast to
 * StatusMessageObject and its type is checked against Info, Error and Warning in turn, with
 * anything unmatched left to the base selector.
 */
namespace Views
{
    using System.Windows;
    using System.Windows.Controls;
    using PortfolioManager.Core;
    using PortfolioManager.DatabaseModel;

    /// <summary>
    /// Selects the correct <see cref="StatusMessageObject"/> template to use
    /// </summary>
    public sealed class StatusMessageTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Unassigned templates stay null, so a message of that type gets no template.
        /// </summary>
        private DataTemplate infoTemplate;
        private DataTemplate errorTemplate;
        private DataTemplate warningTemplate;

        /// <summary>
        /// The info template
        /// </summary>
        public DataTemplate InfoTemplate
        {
            get { return infoTemplate; }
            set { infoTemplate = value; }
        }
        /// <summary>
        /// The error template
        /// </summary>
        public DataTemplate ErrorTemplate
        {
            get { return errorTemplate; }
            set { errorTemplate = value; }
        }
        /// <summary>
        /// The warning template
        /// </summary>
        public DataTemplate WarningTemplate
        {
            get { return warningTemplate; }
            set { warningTemplate = value; }
        }

        /// <summary>
        /// Selects the correct template based off the object provided
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // The cast is direct, so a non-null item of any other type throws an
                // InvalidCastException instead of falling through.
                var statusMessage = (StatusMessageObject)item;

                if (statusMessage.MessageType == MessageType.Info)
                {
                    return InfoTemplate;
                }

                if (statusMessage.MessageType == MessageType.Error)
                {
                    return ErrorTemplate;
                }

                if (statusMessage.MessageType == MessageType.Warning)
                {
                    return WarningTemplate;
                }
            }
            // Null items and message types other than the three fall back to DataTemplateSelector,
            // whose default returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
