/*
 * Colors each occurrence of a changeable list of words in an AvalonEdit text view. Any change to
 * the word list rebuilds one compiled regex from the escaped words, and an empty list clears it so
 * no line is altered. During rendering, ColorizeLine runs that regex over each line's text and
 * passes every matched span to ApplyHighlight, which applies the configured brush and, when set,
 * italic or bold.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

public sealed class SearchResultHighlighter : DocumentColorizingTransformer {
  private OptionalValue<Regex> highlightRegex;
  private readonly ObservableList<string> highlightWords;
  private bool isItalic;
  private bool isBold;
  private Brush highlightBrush;

  public SearchResultHighlighter() {
    this.highlightRegex = ResultFactory.Empty();
    this.highlightWords = new ObservableList<string>();
    // Subscribing here keeps the regex in step with the list; without it, edits to the words would
    // not change what gets highlighted.
    this.GetHighlightWords().CollectionChanged += (a, b) => this.RebuildPattern();
  }

  public ObservableList<string> GetHighlightWords() {
    return this.highlightWords;
  }

  public bool IsItalic() {
    return this.isItalic;
  }

  public void SetItalic(bool value) {
    this.isItalic = value;
  }

  public bool IsBold() {
    return this.isBold;
  }

  public void SetBold(bool value) {
    this.isBold = value;
  }

  public Brush GetHighlightBrush() {
    return this.highlightBrush;
  }

  public void SetHighlightBrush(Brush value) {
    this.highlightBrush = value;
  }

  private void RebuildPattern() {
    if (this.GetHighlightWords().Count == 0) {
      this.highlightRegex = ResultFactory.Empty();
    } else {
      // Escaping makes each word match literally, so "a.b" becomes "a\.b" and its dot no longer
      // matches any character.
      var keywordStrings = this.GetHighlightWords().Select(k => Regex.Escape(k));
      var pattern = new StringBuilder(StringResolver.GetString(-997533125));
      pattern.Append(String.Join(StringResolver.GetString(-997467106), keywordStrings));
      pattern.Append(StringResolver.GetString(-997533161));
      this.highlightRegex = new Regex(pattern.ToString(), RegexOptions.Compiled | RegexOptions.Multiline);
    }
  }

  protected override void ColorizeLine(DocumentLine line) {
    if (!this.highlightRegex.HasValue())
      return;
    var lineText = this.CurrentContext.Document.GetText(line);
    var lineOffset = line.Offset;
    // Match indexes count from the start of the line text, so adding line.Offset gives document
    // offsets; a line at offset 100 with a match at 4 of length 3 colors 104 to 107.
    for (var match = this.highlightRegex.Value.Match(lineText); match.Success; match = match.NextMatch()) {
      base.ChangeLinePart(lineOffset + match.Index, lineOffset + match.Index + match.Length, this.ApplyHighlight);
    }
  }

  private void ApplyHighlight(VisualLineElement element) {
    var typeface = element.TextRunProperties.Typeface;
    // The font family, stretch, and the existing style or weight are kept when the matching flag
    // is off.
    element.TextRunProperties.SetTypeface(new Typeface(typeface.FontFamily, this.IsItalic() ? FontStyles.Italic : typeface.Style, this.IsBold() ? FontWeights.Bold : typeface.Weight, typeface.Stretch));
    element.TextRunProperties.SetForegroundBrush(this.GetHighlightBrush());
  }
}
