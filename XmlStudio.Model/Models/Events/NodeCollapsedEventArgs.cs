/*
 * Event data carrying the collapsed node, a BigXmlNode subtype, set once in the constructor.
 */
using System;

using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events
{
    public class NodeCollapsedEventArgs<TNode> : EventArgs where TNode : BigXmlNode
    {
        public NodeCollapsedEventArgs(TNode node)
        {
            Node = node;
        }

        public TNode Node { get; private set; }
    }
}
