// Stand-in for ICSharpCode.AvalonEdit (the AvalonEdit text editor control: TextEditor, TextArea,
// TextEditorOptions, the XAML namespace mapping) and ICSharpCode.AvalonEdit.Search. Written from the
// program's callers and .xaml files only. The editor keeps its text in a TextDocument; nothing is drawn.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Rendering;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit.Rendering")]
[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit.Highlighting")]
[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit.Search")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>Options of an editor, such as how it indents.</summary>
    public class TextEditorOptions
    {
    }

    /// <summary>A text editor: its text lives in <see cref="Document"/>.</summary>
    public class TextEditor : Control
    {
        readonly TextDocument document = new TextDocument();
        readonly TextArea textArea;
        readonly TextEditorOptions options = new TextEditorOptions();

        public TextEditor()
        {
            textArea = new TextArea(document);
        }

        public TextDocument Document { get { return document; } }
        public TextArea TextArea { get { return textArea; } }
        public TextEditorOptions Options { get { return options; } }
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public string Text
        {
            get { return document.Text; }
            set { document.Text = value; }
        }

        public int CaretOffset
        {
            get { return textArea.CaretOffset; }
            set { textArea.CaretOffset = value; }
        }

        /// <summary>The selected part of the text; no selection is made in this stand-in, so it is empty.</summary>
        public string SelectedText
        {
            get { return string.Empty; }
        }
    }

    /// <summary>The part of an editor that shows and edits the text.</summary>
    public class TextArea : Control
    {
        readonly TextDocument document;
        readonly TextView textView = new TextView();
        int caretOffset;

        public TextArea(TextDocument document)
        {
            this.document = document;
        }

        public TextView TextView { get { return textView; } }
        public IIndentationStrategy IndentationStrategy { get; set; }

        public int CaretOffset
        {
            get { return Math.Min(caretOffset, document.TextLength); }
            set { caretOffset = value; }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Search
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class SearchNamespace
    {
    }
}
