/*
 * Parses HTML with HtmlAgilityPack and concatenates the text found under the document's top-level
 * nodes, in document order. Text nodes contribute their InnerText, and elements are descended
 * into. Every other node kind contributes nothing. The recursion alternates between the
 * single-node overload and the collection overload.
 */
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

public sealed class HtmlTextExtractor
{
    public static string ExtractText(string html)
    {
        var document = new HtmlDocument();
        document.LoadHtml(html);

        var texts = document.DocumentNode.ChildNodes.Select(node => GatherChildrenTextRecursively(node));
        var trimmed = texts.SelectMany(y => y);

        // The pieces are joined with no separator, so text from adjacent elements runs together:
        // "<b>a</b><i>b</i>" gives "ab".
        return string.Join(string.Empty, trimmed);
    }

    private static IEnumerable<string> GatherChildrenTextRecursively(HtmlNode node)
    {
        if (node.NodeType == HtmlNodeType.Text)
        {
            return ProcessText(node);
        }

        if (node.NodeType == HtmlNodeType.Element)
        {
            return ProcessElement(node);
        }

        // Comments and any other node kinds are dropped along with everything beneath them.
        return Enumerable.Empty<string>();
    }

    private static IEnumerable<string> ProcessElement(HtmlNode node)
    {
        if (node.HasChildNodes)
        {
            return GatherChildrenTextRecursively(node.ChildNodes);
        }

        return Enumerable.Empty<string>();
    }

    private static IEnumerable<string> GatherChildrenTextRecursively(HtmlNodeCollection collection)
    {
        var ret = new List<string>();
        foreach (var node in collection)
        {
            var y = GatherChildrenTextRecursively(node);
            ret.AddRange(y);
        }

        return ret;
    }

    private static IEnumerable<string> ProcessText(HtmlNode node)
    {
        if (!node.HasChildNodes)
        {
            return ChartSeriesFactory.Yield(node.InnerText);
        }

        // A text node that has children yields its own InnerText first, followed by the text
        // gathered from its children.
        var y = GatherChildrenTextRecursively(node.ChildNodes);
        return ChartSeriesFactory.Yield(node.InnerText).Concat(y);
    }
}
