/*
 * Event data carrying one updated node of any BigXmlNode subtype, fixed at construction.
 */
using System;

using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events
{
    public class NodeUpdatedEventArgs<TNode> : EventArgs where TNode : BigXmlNode
    {
        public TNode UpdatedNode { get; private set; }

        public NodeUpdatedEventArgs(TNode node)
        {
            UpdatedNode = node;
        }
    }
}
