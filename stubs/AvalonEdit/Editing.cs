// Stand-in for ICSharpCode.AvalonEdit.Folding, ICSharpCode.AvalonEdit.Indentation and
// ICSharpCode.AvalonEdit.Indentation.CSharp (AvalonEdit's code folding and indentation).
// Written from the program's callers only.
using ICSharpCode.AvalonEdit.Indentation;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>Keeps the folded sections of a text area.</summary>
    public class FoldingManager
    {
        readonly TextArea textArea;

        FoldingManager(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public static FoldingManager Install(TextArea textArea)
        {
            return new FoldingManager(textArea);
        }

        /// <summary>The folded sections last passed to UpdateFoldings.</summary>
        public System.Collections.Generic.IList<NewFolding> Foldings { get; private set; } = new System.Collections.Generic.List<NewFolding>();

        public void UpdateFoldings(System.Collections.Generic.IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            Foldings = new System.Collections.Generic.List<NewFolding>(newFoldings);
        }
    }

    /// <summary>A section [StartOffset, EndOffset) of the document that can be folded.</summary>
    public class NewFolding
    {
        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }
    }
}

namespace ICSharpCode.AvalonEdit.Indentation
{
    /// <summary>How a new line is indented.</summary>
    public interface IIndentationStrategy
    {
    }
}

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public class CSharpIndentationStrategy : IIndentationStrategy
    {
        public CSharpIndentationStrategy(TextEditorOptions options)
        {
        }
    }
}
