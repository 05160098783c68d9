// Stand-in for ICSharpCode.AvalonEdit.Highlighting and ICSharpCode.AvalonEdit.Highlighting.Xshd
// (AvalonEdit's syntax highlighting definitions, their registry and the XSHD definition model and
// loader). Written from the program's callers only. Definitions are kept by name; rule sets of an
// XSHD file are read, but nothing is highlighted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>Finds a definition another one refers to by name.</summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    /// <summary>The registry of highlighting definitions, by name.</summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        static readonly HighlightingManager instance = new HighlightingManager();
        readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get { return instance; } }

        /// <summary>The definition registered under <paramref name="name"/>, or null.</summary>
        public IHighlightingDefinition GetDefinition(string name)
        {
            lock (definitions)
            {
                IHighlightingDefinition definition;
                return definitions.TryGetValue(name, out definition) ? definition : null;
            }
        }

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            lock (definitions)
            {
                definitions[name] = highlighting;
            }
        }
    }

    sealed class HighlightingDefinition : IHighlightingDefinition
    {
        public HighlightingDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public abstract class XshdElement
    {
    }

    /// <summary>Names an element of a definition (optionally of another definition).</summary>
    public struct XshdReference<T> where T : XshdElement
    {
        public XshdReference(string referencedDefinition, string referencedElement)
        {
            ReferencedDefinition = referencedDefinition;
            ReferencedElement = referencedElement;
        }

        public string ReferencedDefinition { get; private set; }
        public string ReferencedElement { get; private set; }
    }

    public class XshdColor : XshdElement
    {
    }

    /// <summary>Words drawn in one color.</summary>
    public class XshdKeywords : XshdElement
    {
        readonly List<string> words = new List<string>();

        public XshdReference<XshdColor> ColorReference { get; set; }
        public IList<string> Words { get { return words; } }
    }

    public class XshdRuleSet : XshdElement
    {
        readonly List<XshdElement> elements = new List<XshdElement>();

        public string Name { get; set; }
        public IList<XshdElement> Elements { get { return elements; } }
    }

    public class XshdSyntaxDefinition
    {
        readonly List<XshdElement> elements = new List<XshdElement>();

        public string Name { get; set; }
        public IList<XshdElement> Elements { get { return elements; } }
    }

    public static class HighlightingLoader
    {
        /// <summary>Reads a definition's name and its top-level rule sets (with their names).</summary>
        public static XshdSyntaxDefinition LoadXshd(XmlReader reader)
        {
            XElement root = XDocument.Load(reader).Root;
            XshdSyntaxDefinition definition = new XshdSyntaxDefinition { Name = (string)root.Attribute("name") };
            foreach (XElement ruleSet in root.Elements().Where(e => e.Name.LocalName == "RuleSet"))
                definition.Elements.Add(new XshdRuleSet { Name = (string)ruleSet.Attribute("name") });
            return definition;
        }

        public static ICSharpCode.AvalonEdit.Highlighting.IHighlightingDefinition Load(XshdSyntaxDefinition syntaxDefinition, ICSharpCode.AvalonEdit.Highlighting.IHighlightingDefinitionReferenceResolver resolver)
        {
            return new ICSharpCode.AvalonEdit.Highlighting.HighlightingDefinition(syntaxDefinition.Name);
        }
    }
}
