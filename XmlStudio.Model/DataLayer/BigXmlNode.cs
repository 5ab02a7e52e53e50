using System;
using System.Xml;
using System.Diagnostics;
using System.Linq;

using XmlStudio.Exceptions;

using System.Collections;
using System.Collections.Generic;
using XmlStudio.Enums;

using XmlStudio.Interfaces;


namespace XmlStudio.DataLayer
{
    /// <summary>
    /// Tree node that may hold only some of its children. A child that is not loaded stays in
    /// childNodes as a null entry at its index.
    /// </summary>
    [DebuggerDisplay("{Name} - modified: {Modified}, node state: {NodeState}")]
    public abstract class BigXmlNode
    {
        /// <summary>
        /// The current address of the node.
        /// </summary>
        protected int[] address;

        /// <summary>
        /// Remains null for nodes that report Expanded unconditionally in NodeState.
        /// </summary>
        protected int[] originalAddress;

        /**
         *  A reference to the parent node.
         */
        protected BigXmlNode parent;

        /**
         * Stores the result after parsing.
         */
        protected XmlNode xmlNode;

        /**
         * Stores the list of child nodes.
         */
        protected List<BigXmlNode> childNodes = new List<BigXmlNode>();

        /**
         *  A boolean flag, indicating whether the node was modified
         *  or any child from its subtree.
         */
        protected bool modified = false;

        /// <summary>
        /// The current number of child nodes of the node.
        /// </summary>
        protected int childCount = 0;

        /// <summary>
        /// Contains the custom attributes of the node.
        /// </summary>
        protected Dictionary<string, IBigXmlAttribute> attributes = new Dictionary<string, IBigXmlAttribute>();

        public IAppearance Appearance { get; set; }

        public int[] Address
        {
            get { return address; }
        }

        /**
         *  Returns the current attributes of the node.
         */
        public BigXmlAttributeCollection Attributes
        {
            // A new wrapper over the same dictionary is built on every call.
            get { return new BigXmlAttributeCollection(attributes); }
        }

        /**
         *  Returns the current state of the node.
         */
        public ExpandState NodeState
        {
            get
            {
                ExpandState ret;

                // With no original address the node always reports Expanded, whatever its children
                // hold.
                if (originalAddress == null)
                {
                    ret = ExpandState.Expanded;
                }
                else
                {
                    // Collapsed means no child is loaded although slots exist. Example: 5 slots, 0
                    // loaded gives Collapsed; 2 loaded gives PartiallyExpanded; 5 loaded gives
                    // Expanded. A node with no slots is Expanded, because 0 equals 0.
                    if (ExpandedRange.Count() == 0 && TotalChildCount > 0)
                        ret = ExpandState.Collapsed;
                    else if (ExpandedRange.Count() == TotalChildCount)
                        ret = ExpandState.Expanded;
                    else
                        ret = ExpandState.PartiallyExpanded;
                }

                return ret;
            }
        }

        public virtual bool Modified
        {
            get { return modified; }
        }

        /// <summary>
        /// Counts null slots as well, so this is the full child count and not the loaded count.
        /// </summary>
        public int TotalChildCount
        {
            get
            {
                return childNodes.Count;
            }
        }

        public int[] OriginalAddress
        {
            get { return originalAddress; }
        }

        /**
         * Returns the name of the parsed node.
         */
        public string Name
        {
            // Each name accessor builds a new navigator over the parsed node; xmlNode must be set
            // before any of them is used.
            get { return xmlNode.CreateNavigator().Name; }
        }

        public string LocalName
        {
            get { return xmlNode.CreateNavigator().LocalName; }
        }

        public string Prefix
        {
            get { return xmlNode.CreateNavigator().Prefix; }
        }

        public string NamespaceURI
        {
            get { return xmlNode.CreateNavigator().NamespaceURI; }
        }

        /**
         * Returns the value of the parsed node.
         */
        public string Value
        {
            get { return xmlNode.Value; }
        }

        /**
         * Returns the type of the parsed node.
         */
        public XmlNodeType NodeType
        {
            get { return xmlNode.NodeType; }
        }

        /**
         * Returns the child elements of the node.
         */
        public IList<BigXmlNode> ChildNodes
        {
            get { return childNodes; }
        }

        /**
         * Returns the parent element of the node.
         */
        public BigXmlNode Parent
        {
            get { return parent; }
        }

        /**
         * Returns the indices of the expanded children.
         */
        public IEnumerable<int> ExpandedRange
        {
            // Yields the last component of each loaded child's address, so every child's address
            // must be non-empty. A new list is built on every call.
            get
            {
                List<int> ret = new List<int>();

                foreach(BigXmlNode node in childNodes)
                {
                    if (node != null)
                        ret.Add(node.Address.Last());
                }

                return ret;
            }
        }

        /**
         * Checks whether the node can be collapsed.
         * Recursively checks if the node itself and all childrens are unmodified.
         * If so, returns true, otherwise false
         */
        public bool CanCollapse()
        {
            // A node can collapse only if neither it nor any loaded descendant is modified;
            // unloaded null children are skipped.
            bool ret = !modified;

            if (ret)
            {
                foreach (BigXmlNode node in childNodes)
                {
                    if (node != null && !node.CanCollapse())
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }
        
        /**
         * Returns the previous sibling of the given child if such exists, 
         * otherwise null.
         */
        public BigXmlNode GetPreviousSibling(BigXmlNode child)
        {
            BigXmlNode ret = null;
            // A child that is not in the list gives -1 here, so the result is null. A sibling that
            // is not loaded is also returned as null.
            int childIndex = childNodes.IndexOf(child);
            if (childIndex > 0)
                ret = childNodes[childIndex - 1];

            return ret;
        }

        /**
         * Returns the next (down) sibling of the given child if such exists,
         * otherwise null
         */
        public BigXmlNode GetNextSibling(BigXmlNode child)
        {
            BigXmlNode next = null;
            int childIndex = childNodes.IndexOf(child);
            // A child that is not in the list gives -1 here, so the result is null. The returned
            // sibling may be a null slot for a child that is not loaded.
            if (childIndex >= 0 && childIndex + 1 < childNodes.Count)
                next = childNodes[childIndex + 1];

            return next;
        }

    }
}
