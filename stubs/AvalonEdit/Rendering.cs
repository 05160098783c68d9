// Stand-in for ICSharpCode.AvalonEdit.Rendering (AvalonEdit's text view, line transformers and
// colorizers). Written from the program's callers only. Nothing is drawn, so no line is colorized.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>Changes how the lines of a text view are drawn.</summary>
    public interface IVisualLineTransformer
    {
    }

    /// <summary>What a transformer reads while a line is drawn.</summary>
    public interface ITextRunConstructionContext
    {
        TextDocument Document { get; }
    }

    /// <summary>Draws the text of an editor.</summary>
    public class TextView
    {
        readonly List<IVisualLineTransformer> lineTransformers = new List<IVisualLineTransformer>();

        public IList<IVisualLineTransformer> LineTransformers { get { return lineTransformers; } }

        public void Redraw()
        {
        }
    }

    /// <summary>How a run of text is drawn.</summary>
    public class VisualLineElementTextRunProperties
    {
        public Typeface Typeface { get; private set; }
        public Brush ForegroundBrush { get; private set; }

        public void SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
        }

        public void SetForegroundBrush(Brush brush)
        {
            ForegroundBrush = brush;
        }
    }

    /// <summary>A drawn piece of a line.</summary>
    public class VisualLineElement
    {
        readonly VisualLineElementTextRunProperties textRunProperties = new VisualLineElementTextRunProperties();

        public VisualLineElementTextRunProperties TextRunProperties { get { return textRunProperties; } }
    }

    /// <summary>Colors parts of each line as it is drawn.</summary>
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        protected ITextRunConstructionContext CurrentContext { get; private set; }

        protected abstract void ColorizeLine(DocumentLine line);

        /// <summary>Applies an action to the drawn elements between two offsets; none is drawn here.</summary>
        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
        }
    }
}
