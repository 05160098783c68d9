/*
 * Builds the editor's JavaScript-style highlighting from an XSHD definition embedded in this
 * assembly and adds caller-supplied global function names as extra keywords coloured by the
 * definition's JintColours colour. It then compiles the edited model and registers it as
 * JintHighlighting.
 */
using System.Linq;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace PortfolioManager.AvalonEdit.Highlighting
{
    public static class ResourceHelper
    {
        public static void RegisterJintHighlighter(params string[] additionGlobalFunctions)
        {
            // Resource name is namespace-qualified; the "{0}" is filled with the definition name
            // before the stream lookup.
            var resourcePath = typeof(ResourceHelper).Namespace + ".{0}.xshd";

            var xshdXmlDefinitions = HighlightingLoader.LoadXshd(
                new XmlTextReader(typeof(ResourceHelper).Assembly
                                    .GetManifestResourceStream(string.Format(resourcePath, "JavascriptCSharp"))));

            ConfigureColorJintCodeHighlighter(xshdXmlDefinitions, "JintColours", additionGlobalFunctions);

            var definition = HighlightingLoader.Load(xshdXmlDefinitions, HighlightingManager.Instance);

            // Passing null for the extensions registers the definition by name only, so it has to
            // be requested as JintHighlighting and is never chosen by file extension.
            HighlightingManager.Instance.RegisterHighlighting("JintHighlighting", null, definition);
        }

        private static void ConfigureColorJintCodeHighlighter(XshdSyntaxDefinition xshdXmlDefinition, string colorReference, System.Collections.Generic.IEnumerable<string> words)
        {
            // A null definition in the colour reference makes the colour resolve inside this same
            // XSHD definition.
            var xshd = new XshdKeywords
            {
                ColorReference = new XshdReference<XshdColor>(null, colorReference)
            };
            foreach (var word in words)
            {
                xshd.Words.Add(word);
            }

            // The keywords go into the unnamed, main rule set, and First throws
            // InvalidOperationException if the definition has no such rule set.
            xshdXmlDefinition.Elements
                .OfType<XshdRuleSet>()
                .Where(ruleset => string.IsNullOrEmpty(ruleset.Name))
                .First()
                .Elements.Add(xshd);

        }
    }
}
