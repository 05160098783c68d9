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
