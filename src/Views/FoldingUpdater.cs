using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace Views
{
    /// <summary>
    /// Folds the code editor's document at matching braces: each { ... } pair becomes a folded
    /// section, nested ones included, ordered by start offset as the folding manager expects.
    /// </summary>
    public sealed class FoldingUpdater
    {
        public void GetFoldingsFromDocument(FoldingManager manager, TextDocument document)
        {
            manager.UpdateFoldings(CreateFoldings(document.Text), -1);
        }

        internal static IEnumerable<NewFolding> CreateFoldings(string text)
        {
            var foldings = new List<NewFolding>();
            var openings = new Stack<int>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    openings.Push(i);
                }
                else if (text[i] == '}' && openings.Count > 0)
                {
                    foldings.Add(new NewFolding(openings.Pop(), i + 1));
                }
            }
            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return foldings;
        }
    }
}
