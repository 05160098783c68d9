using System.Collections.ObjectModel;
using System.Windows;

namespace Views
{
    /// <summary>
    /// The start-up suggestions: each shows its question and description, and its button runs the
    /// suggestion's action with this window as the owner of what it opens.
    /// </summary>
    public sealed partial class SuggestionsWindow : LoggingWindowBase
    {
        private readonly ObservableCollection<ConfirmationMessage> suggestions = new ObservableCollection<ConfirmationMessage>();

        public SuggestionsWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        public ObservableCollection<ConfirmationMessage> Suggestions => suggestions;

        private void SuggestionButton_Click(object sender, RoutedEventArgs e)
        {
            var suggestion = (ConfirmationMessage)((FrameworkElement)sender).DataContext;
            suggestion.GetCallback()(this);
        }
    }
}
