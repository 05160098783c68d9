/*
 * A DevExpress TextEdit whose Text comes from the Html property after it has been run through
 * HtmlTextExtractor.ExtractText. Each change to Html converts the text again, and OnApplyTemplate
 * converts the current value once the template is in place.
 */
using System.Windows;
using DevExpress.Xpf.Editors;

namespace PortfolioManager.UI.PrintableControl
{
    public sealed class HtmlTextEditControl : TextEdit
    {
        public static DependencyProperty HtmlProperty = DependencyProperty.Register("Html", typeof(string), typeof(HtmlTextEditControl), new UIPropertyMetadata(string.Empty, OnHtmlPropertyValueChanged));

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The change callback does not fire for the empty default, so this makes Text reflect
            // Html even when Html is never set.
            this.SetHtmlValue(Html);
        }

        private void SetHtmlValue(string text)
        {
            Text = HtmlTextExtractor.ExtractText(text);
        }

        private static void OnHtmlPropertyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var htmlTextBoxControl = (HtmlTextEditControl)d;

            // The callback converts the incoming new value directly instead of reading the Html
            // property back.
            var text = (string)e.NewValue;

            htmlTextBoxControl.SetHtmlValue(text);
        }
    }
}
