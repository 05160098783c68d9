/*
 * Shows an HTML string in a wrapping TextBlock after wrapping each case-insensitive match of
 * Highlight in pieces of text resolved from StringResolver. The string is then handed to
 * HtmlTextRenderer. Rendering runs when Html changes to a non-blank value and when the template is
 * applied. A blank Html clears the inlines instead. Highlight has no change callback, so a new
 * value only shows at the next render.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed class HighlightTextBlock : TextBlock
    {
        public static readonly DependencyProperty HighlightProperty = DependencyProperty.Register("Highlight", typeof(string), typeof(HighlightTextBlock), new UIPropertyMetadata(string.Empty));
        public static DependencyProperty HtmlProperty = DependencyProperty.Register("Html", typeof(string), typeof(HighlightTextBlock), new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(HighlightTextBlock.OnHtmlChanged)));

        public HighlightTextBlock()
        {
            TextWrapping = TextWrapping.Wrap;
        }

        public string Highlight
        {
            get
            {
                return (string)GetValue(HighlightProperty);
            }
            set
            {
                SetValue(HighlightProperty, value);
            }
        }

        public string Html
        {
            get
            {
                return (string)GetValue(HtmlProperty);
            }
            set
            {
                SetValue(HtmlProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            RenderContent(Html);
        }

        private void RenderContent(string input)
        {
            if (!string.IsNullOrEmpty(Highlight))
            {
                // The match uses the invariant culture and ignores case, so "ab" also matches
                // "AB".
                int index = input.IndexOf(Highlight, StringComparison.InvariantCultureIgnoreCase);

                while (index >= 0)
                {
                    // Rebuilds the string from the text before the match, a resolved piece, the
                    // matched text with its original casing, another resolved piece, and the rest
                    // of the string.
                    input = string.Format(StringResolver.GetString(-997534430),
                      input.Substring(0, index),
                      StringResolver.GetString(-997534456),
                      input.Substring(index, Highlight.Length),
                      StringResolver.GetString(-997534462),
                      input.Substring(index + Highlight.Length));
                    // The next search starts index + 7 + Highlight.Length characters in. For
                    // example, Highlight "ab" matched at 5 resumes at 14.
                    index = input.IndexOf(Highlight, index + 3 + 4 + Highlight.Length,
                      StringComparison.InvariantCultureIgnoreCase);
                }
            }

            // Existing inlines are removed before the renderer, which is given this block, renders
            // the input.
            Inlines.Clear();
            var renderer = new HtmlTextRenderer(this);
            renderer.RenderHtml(input);
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var highlightableTextBlock = (HighlightTextBlock)d;
            var input = (string)e.NewValue;

            // A null, empty or whitespace-only value skips rendering and just empties the block.
            if (!string.IsNullOrWhiteSpace(input))
            {
                highlightableTextBlock.RenderContent(input);
            }
            else
            {
                highlightableTextBlock.Inlines.Clear();
            }
        }
    }
}
