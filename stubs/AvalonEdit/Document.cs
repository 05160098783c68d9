// Stand-in for ICSharpCode.AvalonEdit.Document (AvalonEdit's text document, segments and lines).
// Written from the program's callers only.
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>A run of text given by its start offset and length.</summary>
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
    }

    /// <summary>One line of a document, without its line break.</summary>
    public class DocumentLine : ISegment
    {
        public DocumentLine(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; private set; }
        public int Length { get; private set; }
    }

    /// <summary>The text of an editor.</summary>
    public class TextDocument
    {
        string text = string.Empty;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }

        public int TextLength { get { return text.Length; } }

        public string GetText(ISegment segment)
        {
            return text.Substring(segment.Offset, segment.Length);
        }
    }
}
