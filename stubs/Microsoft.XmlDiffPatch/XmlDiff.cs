// Stand-in for the Microsoft.XmlDiffPatch library (no package registry serves it): only the
// members XmlStudio uses, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Microsoft.XmlDiffPatch
{
    /// <summary>
    /// Decides whether two XML files match by reducing each one to a canonical string and comparing
    /// the two strings, rather than by building and diffing node trees the way the library does.
    /// The options change how the reader parses each file and what the canonical strings include.
    /// </summary>
    [Flags]
    public enum XmlDiffOptions
    {
        None = 0,
        IgnoreChildOrder = 1,
        IgnoreComments = 2,
        IgnorePI = 4,
        IgnoreWhitespace = 8,
        IgnoreNamespaces = 16,
        IgnorePrefixes = 32,
        IgnoreXmlDecl = 64
    }

    public enum XmlDiffAlgorithm
    {
        Auto
    }

    /// <summary>
    /// Compares two XML files node by node, leaving out what the options say to ignore.
    /// </summary>
    public class XmlDiff
    {
        public XmlDiffOptions Options { get; set; }

        /// <summary>
        /// This stub stores the setting but never reads it, whereas the library uses it to choose
        /// its diff algorithm.
        /// </summary>
        public XmlDiffAlgorithm Algorithm { get; set; }

        /// <summary>
        /// True when the two files hold the same XML; with fragments true each file may hold
        /// several top-level nodes.
        /// </summary>
        public bool Compare(string sourceFile, string changedFile, bool fragments)
        {
            return Describe(Load(sourceFile, fragments)) == Describe(Load(changedFile, fragments));
        }

        private bool Has(XmlDiffOptions option)
        {
            return (Options & option) == option;
        }

        private XmlNode Load(string fileName, bool fragments)
        {
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreComments = Has(XmlDiffOptions.IgnoreComments),
                IgnoreProcessingInstructions = Has(XmlDiffOptions.IgnorePI),
                IgnoreWhitespace = Has(XmlDiffOptions.IgnoreWhitespace),
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = null,
                ConformanceLevel = fragments ? ConformanceLevel.Fragment : ConformanceLevel.Document
            };
            XmlDocument document = new XmlDocument() { PreserveWhitespace = !Has(XmlDiffOptions.IgnoreWhitespace) };
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {
                if (!fragments)
                {
                    document.Load(reader);
                    return document;
                }
                XmlDocumentFragment fragment = document.CreateDocumentFragment();
                reader.Read();
                while (!reader.EOF)
                {
                    fragment.AppendChild(document.ReadNode(reader));
                }
                return fragment;
            }
        }

        private string Describe(XmlNode node)
        {
            switch (node.NodeType)
            {
                case XmlNodeType.Element:
                    IEnumerable<string> attributes = node.Attributes.Cast<XmlAttribute>()
                        .Where(a => a.Prefix != "xmlns" && a.Name != "xmlns" || !Has(XmlDiffOptions.IgnorePrefixes) && !Has(XmlDiffOptions.IgnoreNamespaces))
                        .Select(a => Name(a) + "=" + a.Value).OrderBy(a => a, StringComparer.Ordinal);
                    return "<" + Name(node) + " " + string.Join(" ", attributes) + ">" + DescribeChildren(node) + "</>";
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    return Has(XmlDiffOptions.IgnoreWhitespace) ? Regex.Replace(node.Value.Trim(), @"\s+", " ") : node.Value;
                case XmlNodeType.XmlDeclaration:
                    return Has(XmlDiffOptions.IgnoreXmlDecl) ? string.Empty : "<?" + node.Value + "?>";
                case XmlNodeType.DocumentType:
                    XmlDocumentType type = (XmlDocumentType)node;
                    return "<!DOCTYPE " + type.Name + " " + type.PublicId + " " + type.SystemId + " " + type.InternalSubset + ">";
                case XmlNodeType.Document:
                case XmlNodeType.DocumentFragment:
                    return DescribeChildren(node);
                default:
                    return node.NodeType + ":" + node.Name + ":" + node.Value;
            }
        }

        private string DescribeChildren(XmlNode node)
        {
            IEnumerable<string> children = node.ChildNodes.Cast<XmlNode>().Select(Describe).Where(c => c.Length > 0);
            if (Has(XmlDiffOptions.IgnoreChildOrder))
            {
                children = children.OrderBy(c => c, StringComparer.Ordinal);
            }
            return string.Join("|", children);
        }

        private string Name(XmlNode node)
        {
            string name = Has(XmlDiffOptions.IgnorePrefixes) ? node.LocalName : node.Name;
            return Has(XmlDiffOptions.IgnoreNamespaces) ? name : "{" + node.NamespaceURI + "}" + name;
        }
    }
}
