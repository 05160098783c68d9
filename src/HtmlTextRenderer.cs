/*
 * Converts a small subset of HTML into WPF inlines appended to a given TextBlock. RenderHtml
 * parses the markup with HtmlAgilityPack and sends each top-level node to ConvertNode, which picks
 * a builder by node type and element name; formatting builders recurse through ConvertChildren and
 * wrap the result. Each step returns an optional inline, and nodes that produce nothing, such as
 * unknown elements or elements without convertible content, are dropped with their whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using HtmlAgilityPack;

public sealed class HtmlTextRenderer {
    private readonly TextBlock textBlock;
    public HtmlTextRenderer(TextBlock textBlock) { this.textBlock = textBlock; }
    /// <summary>
    /// Appends to the TextBlock without clearing it, so calling this twice shows both renderings
    /// one after the other.
    /// </summary>
    public void RenderHtml(string html) {
        var document = new HtmlDocument();
        document.LoadHtml(html);
        foreach (var node in document.DocumentNode.ChildNodes) {
            var inline = ConvertNode(node);
            if (!inline.HasValue())
                continue;
            textBlock.Inlines.Add(inline.Value);
        }
    }
    /// <summary>
    /// Text nodes become runs, elements are matched by exact comparison of their name against
    /// resolved strings, and comments and unmatched elements give an empty result.
    /// </summary>
    private static OptionalValue<Inline> ConvertNode(HtmlNode node) {
        if (node.NodeType == HtmlNodeType.Text)
            return CreateRun(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534209))
            return CreateHyperlink(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534217))
            return CreateBold(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997466607))
            return CreateItalic(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997475786))
            return CreateUnderline(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534225))
            return CreateSubscript(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534247))
            return CreateSuperscript(node);
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534253))
            return CreateLineBreak();
        if (node.NodeType == HtmlNodeType.Element && node.Name == StringResolver.GetString(-997534262))
            return CreateStyledSpan(node);
        return ResultFactory.Empty();
    }
    /// <summary>
    /// Collapses the converted children: none gives an empty result, one is returned as it is, and
    /// two or more are wrapped in a Span. Because a lone child comes back unwrapped, formatting
    /// applied by the caller lands directly on that child.
    /// </summary>
    private static OptionalValue<Inline> ConvertChildren(HtmlNodeCollection nodes) {
        var inlines = new List<Inline>();
        foreach (var node in nodes) {
            var inline = ConvertNode(node);
            if (!inline.HasValue())
                continue;
            inlines.Add(inline.Value);
        }
        if (inlines.Count == 0)
            return ResultFactory.Empty();
        if (inlines.Count == 1)
            return inlines.First();
        var span = new Span();
        span.Inlines.AddRange(inlines);
        return span;
    }
    /// <summary>
    /// Style attributes are set on whatever ConvertChildren returned, so a single styled child such
    /// as a Bold gets the colour itself rather than through an extra span.
    /// </summary>
    private static OptionalValue<Inline> CreateStyledSpan(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue()) {
                ApplyStyle(node.Attributes, content.Value);
                return content;
            }
        }
        return ResultFactory.Empty();
    }
    /// <summary>
    /// Each recognised attribute is applied on its own; any parse or conversion failure is
    /// swallowed, leaving that property inherited while the others still apply.
    /// </summary>
    private static void ApplyStyle(HtmlAttributeCollection attributes, Inline inline) {
        foreach (var attribute in attributes) {
            if (attribute.Name == StringResolver.GetString(-997534265)) {
                try {
                    var color = System.Drawing.ColorTranslator.FromHtml(attribute.Value);
                    // Copies the System.Drawing colour channel by channel, alpha included, into a
                    // WPF colour.
                    var mediaColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                    inline.Foreground = new SolidColorBrush(mediaColor);
                } catch { }
                continue;
            }
            if (attribute.Name == StringResolver.GetString(-997534285)) {
                try {
                    inline.FontFamily = new FontFamily(attribute.Value);
                } catch { }
                continue;
            }
            if (attribute.Name == StringResolver.GetString(-997534292)) {
                // The invariant culture makes a value such as 12.5 parse the same under any
                // locale.
                try { inline.FontSize = Double.Parse(attribute.Value, CultureInfo.InvariantCulture.NumberFormat); }
                catch { }
            }
        }
    }
    /// <summary>
    /// Whitespace-only text between tags also becomes a run, so spacing in the markup carries into
    /// the output.
    /// </summary>
    private static Inline CreateRun(HtmlNode node) {
        return new Run(node.InnerText);
    }
    private static Inline CreateLineBreak() {
        return new LineBreak();
    }
    private static OptionalValue<Inline> CreateSuperscript(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue()) {
                // Set as a typography variant on the content, so how it looks depends on the font
                // supporting that variant.
                content.Value.SetValue(Typography.VariantsProperty, FontVariants.Superscript);
                return content;
            }
        }
        return ResultFactory.Empty();
    }
    private static OptionalValue<Inline> CreateSubscript(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue()) {
                content.Value.SetValue(Typography.VariantsProperty, FontVariants.Subscript);
                return content;
            }
        }
        return ResultFactory.Empty();
    }
    /// <summary>
    /// The Hyperlink is created before its target is checked, so its content is kept even when
    /// ApplyLink finds no usable target.
    /// </summary>
    private static OptionalValue<Inline> CreateHyperlink(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue()) {
                var result = new Hyperlink(content.Value);
                ApplyLink(node.Attributes, result);
                return result;
            }
        }
        return ResultFactory.Empty();
    }
    /// <summary>
    /// Stops at the first attribute that yields a usable target and skips unusable ones, so a later
    /// valid one can still be taken.
    /// </summary>
    private static void ApplyLink(HtmlAttributeCollection attributes, Hyperlink hyperlink) {
        foreach (var attribute in attributes) {
            // Only absolute, well-formed http, https or mailto targets are linked; relative,
            // malformed or other-scheme ones leave plain text that is not clickable.
            if (attribute.Name != StringResolver.GetString(-997534311) || !Uri.IsWellFormedUriString(attribute.Value, UriKind.Absolute))
                continue;
            var target = new Uri(attribute.Value, UriKind.Absolute);
            if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps && target.Scheme != Uri.UriSchemeMailto)
                continue;
            hyperlink.NavigateUri = target;
            // Only links that received a target subscribe, so OnRequestNavigate sees only URIs
            // that passed the scheme check.
            hyperlink.RequestNavigate += OnRequestNavigate;
            return;
        }
    }
    private static void OnRequestNavigate(object sender, RequestNavigateEventArgs e) {
        Process.Start(e.Uri.ToString());
    }
    /// <summary>
    /// Underline, italic and bold wrap their content the same way and, like the other builders,
    /// return nothing for an element with no children or none that convert.
    /// </summary>
    private static OptionalValue<Inline> CreateUnderline(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue())
                return new Underline(content.Value);
        }
        return ResultFactory.Empty();
    }
    private static OptionalValue<Inline> CreateItalic(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue())
                return new Italic(content.Value);
        }
        return ResultFactory.Empty();
    }
    private static OptionalValue<Inline> CreateBold(HtmlNode node) {
        if (node.HasChildNodes) {
            var content = ConvertChildren(node.ChildNodes);
            if (content.HasValue())
                return new Bold(content.Value);
        }
        return ResultFactory.Empty();
    }
}
