/*
 * Wraps one DOM node of an XML file that is only partly loaded into memory, together with its int
 * array address and the original address it had in the file it was read from. Save writes the node
 * back out. Children held in memory are written by recursion, and children never loaded are
 * streamed from the file by the reader using the original address. The static NodeCount and Total
 * counters drive progress reporting across one whole save. Attributes are mirrored into a keyed
 * collection built from the DOM node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.XPath;
using XmlStudio.Interfaces;
using System.Linq;
using XmlStudio.Utilities;
using System.Threading;

namespace XmlStudio.DataLayer
{
    internal class BigXmlNodeInternal : BigXmlNode
    {
        /// <summary>
        /// Counts Save calls across every instance and is never reset here, so the reported
        /// percentages start from zero only if it is reset before a save.
        /// </summary>
        public static int NodeCount = 0;
        /// <summary>
        /// Expected number of nodes in a save; NodeCount is divided by it to give the reported
        /// percentage.
        /// </summary>
        public static int Total = 0;

        /// <summary>
        /// Reached only through the static Create overloads. Attributes are read from the node at
        /// once, and a null node leaves the attribute collection untouched.
        /// </summary>
        private BigXmlNodeInternal(XmlNode node, BigXmlNode parent, int[] address, int[] originalAddress)
        {
            this.xmlNode = node;
            this.parent = parent;
            this.address = address;
            this.originalAddress = originalAddress;

            this.UpdateAttributes();
        }

        /// <summary>
        /// Copies the loaded children; children not loaded stay null slots, so the copy reads them
        /// from the file through its original address. The copy has no parent, and its address
        /// arrays are cloned so they are not shared with the source node.
        /// </summary>
        public BigXmlNodeInternal DeepCopy()
        {
            // Null slots pass through as null via ?., so the copy keeps the source's child count
            // and index positions.
            var children = this.ChildNodes
                .Cast<BigXmlNodeInternal>()
                .Select(child => child?.DeepCopy())
                .ToList();

            // CloneNode(false) makes a shallow DOM clone, so the copy's DOM subtree is rebuilt
            // below only from the copied loaded children.
            var result = new BigXmlNodeInternal(this.xmlNode.CloneNode(false), null, this.address.DeepClone(), this.originalAddress?.DeepClone());
            // Emptied so the copied list alone fills the slots, index for index.
            result.ChildNodes.Clear();

            foreach (var child in children)
            {
                result.ChildNodes.Add(child);
                if (child != null)
                {
                    // Null slots get no DOM child, so the copy's XmlNode holds only the loaded
                    // children.
                    result.xmlNode.AppendChild(child.xmlNode);
                    child.SetParent(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the attribute collection through an XPath navigator, whose attribute axis
        /// excludes namespace declarations. Each entry is keyed by prefix, local name and namespace
        /// URI.
        /// </summary>
        private void UpdateAttributes()
        {
            if (this.xmlNode != null)
            {
                this.attributes.Clear();
                var navigator = this.xmlNode.CreateNavigator();
                if (navigator != null && navigator.MoveToFirstAttribute())
                {
                    do
                    {
                        this.attributes.Add(BigXmlAttribute.CreateKey(navigator.Prefix, navigator.LocalName, navigator.NamespaceURI),
                            new BigXmlAttribute(navigator.Prefix, navigator.LocalName, navigator.NamespaceURI, navigator.Value));
                    }
                    while (navigator.MoveToNextAttribute());
                }
            }
        }

        /// <summary>
        /// This overload and the document overload only pick out the reader and call the reader
        /// overload.
        /// </summary>
        public void Save(XmlWriter writer, IXmlModelWithNotifications model, bool updateAddresses, BackgroundWorker report)
        {
            this.Save(writer, model.Reader, updateAddresses, report);
        }

        public void Save(XmlWriter writer, IBigXmlDocument document, bool updateAddresses, BackgroundWorker report)
        {
            this.Save(writer, document.Reader, updateAddresses, report);
        }

        /// <summary>
        /// Writes this node and its subtree depth first. Element children come from memory or from
        /// the file depending on NodeState, text is written as its value, and other navigator node
        /// types produce no output.
        /// </summary>
        public void Save(XmlWriter writer, IBigXmlReader reader, bool updateAddresses, BackgroundWorker report)
        {
            var nav = this.xmlNode.CreateNavigator();
            NodeCount++;

            if (report != null)
            {
                // Reports every NodeStep nodes. For example, with Total 1000 and NodeCount 250 it
                // reports 25 and then pauses for BigXmlReader.Sleep.
                if (NodeCount % BigXmlReader.NodeStep == 0)
                {
                    double i = (double)NodeCount / Total * 100;
                    report.ReportProgress((int)i);
                    Thread.Sleep(BigXmlReader.Sleep);
                }
            }

            if (nav != null)
            {
                switch (nav.NodeType)
                {
                    case XPathNodeType.Element:

                        // If the writer already binds this namespace to the same non-empty prefix,
                        // the two-argument overload reuses that binding. Otherwise the node's own
                        // prefix is passed, even when it is empty.
                        var prefix = writer.LookupPrefix(nav.NamespaceURI);

                        if (!string.IsNullOrEmpty(prefix) && prefix == nav.Prefix)
                        {
                            writer.WriteStartElement(nav.LocalName, nav.NamespaceURI);
                        }
                        else
                        {
                            writer.WriteStartElement(nav.Prefix, nav.LocalName, nav.NamespaceURI);
                        }

                        // The DOM attributes include the namespace declarations, in their order.
                        foreach (XmlAttribute attribute in this.xmlNode.Attributes)
                        {
                            writer.WriteAttributeString(attribute.Prefix, attribute.LocalName, attribute.NamespaceURI, attribute.Value);
                        }

                        // An expanded node has its children in memory, so each one is saved
                        // recursively.
                        if (this.ChildNodes.Count > 0 && this.NodeState == Enums.ExpandState.Expanded)
                        {
                            foreach (BigXmlNode node in this.childNodes)
                            {
                                ((BigXmlNodeInternal)node).Save(writer, reader, updateAddresses, report);
                            }
                        }
                        else if (this.NodeState == Enums.ExpandState.Collapsed && this.OriginalAddress != null)
                        {
                            // A collapsed node has no children loaded, so they are copied from the
                            // file at the original address. A collapsed node without an original
                            // address writes no children.
                            reader.WriteChildNodesFromAddress(this.OriginalAddress, writer, report);
                        }
                        else if (this.NodeState == Enums.ExpandState.PartiallyExpanded)
                        {
                            // Loaded children and still-null slots are interleaved here. The
                            // original address is used when present, falling back to the current
                            // one.
                            var address = this.Address;
                            if (this.originalAddress != null)
                            {
                                address = this.originalAddress;
                            }

                            var waitingToDownload = new List<int>();
                            // Runs of null slots are collected as 1-based positions and flushed to
                            // the reader just before the next loaded child and after the loop,
                            // which keeps document order. For example, slots [null, null, A, null]
                            // write {1,2}, then A, then {4}.
                            for (int i = 0; i < this.TotalChildCount; i++)
                            {
                                if (this.ChildNodes[i] == null)
                                {
                                    waitingToDownload.Add(i + 1);
                                    continue;
                                }

                                if (waitingToDownload.Count > 0)
                                {
                                    reader.WriteChildNodesFromAddress(address, writer, report, waitingToDownload);
                                    waitingToDownload.Clear();
                                }

                                var node = this.ChildNodes[i];
                                ((BigXmlNodeInternal)node).Save(writer, reader, updateAddresses, report);
                            }

                            if (waitingToDownload.Count > 0)
                            {
                                reader.WriteChildNodesFromAddress(address, writer, report, waitingToDownload);
                                waitingToDownload.Clear();
                            }
                        }

                        writer.WriteEndElement();
                        break;
                    case XPathNodeType.Text:
                        writer.WriteValue(nav.Value);
                        break;
                }
            }

            // Takes a clone of the current address as the original one, so later address changes
            // do not alter it, and clears the modified flag.
            if (updateAddresses)
            {
                this.originalAddress = this.address.DeepClone();
                this.modified = false;
            }
        }

        /// <summary>
        /// Uses the same key scheme as UpdateAttributes: prefix, local name, namespace URI.
        /// </summary>
        public void AddAttribute(IBigXmlAttribute attribute)
        {
            this.attributes.Add(BigXmlAttribute.CreateKey(attribute.Prefix, attribute.LocalName, attribute.NamespaceURI), attribute);
        }

        /// <summary>
        /// The parameter order differs from the key order; the key is built as prefix, name,
        /// namespace.
        /// </summary>
        public void RemoveAttribute(string name, string namespaceURI, string prefix)
        {
            this.attributes.Remove(BigXmlAttribute.CreateKey(prefix, name, namespaceURI));
        }

        public void SetParent(BigXmlNodeInternal node)
        {
            this.parent = node;
        }

        public void SetModified(bool value)
        {
            this.modified = value;
        }

        /// <summary>
        /// Stores the array itself, not a copy, so later changes the caller makes to it show here.
        /// </summary>
        public void SetAddress(int[] address)
        {
            this.address = address;
        }

        public XmlNode XmlNode
        {
            get
            {
                return this.xmlNode;
            }
            set
            {
                this.xmlNode = value;
            }
        }

        /// <summary>
        /// Casts the base sibling lookup, so the result is null if the sibling is not a
        /// BigXmlNodeInternal.
        /// </summary>
        public BigXmlNodeInternal GetLeftSibling(BigXmlNodeInternal child)
        {
            return GetPreviousSibling(child) as BigXmlNodeInternal;
        }

        public BigXmlNodeInternal GetRightSibling(BigXmlNodeInternal child)
        {
            return GetNextSibling(child) as BigXmlNodeInternal;
        }

        public static BigXmlNodeInternal Create(XmlNode node, BigXmlNodeInternal parent, int[] address, int[] originalAddress)
        {
            return new BigXmlNodeInternal(node, parent, address, originalAddress);
        }

        public static BigXmlNodeInternal Create(XmlNode node)
        {
            return new BigXmlNodeInternal(node, null, null, null);
        }

        public static BigXmlNodeInternal Create(XmlNode node, BigXmlNodeInternal parent)
        {
            return new BigXmlNodeInternal(node, parent, null, null);
        }

        public static BigXmlNodeInternal Create(XmlNode node, int[] address, int[] originalAddress)
        {
            return new BigXmlNodeInternal(node, null, address, originalAddress);
        }

        /// <summary>
        /// Makes a node with only an address and no DOM node, so no attributes are read.
        /// </summary>
        public static BigXmlNodeInternal Create(int[] address)
        {
            return new BigXmlNodeInternal(null, null, address, null);
        }
    }
}
