/*
 * Event data for a set of nodes; the constructor wraps the given list in a ReadOnlyCollection,
 * which is a view over it, so later changes to that list still show through.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;
using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events
{
    public class NodesSelectedEventArgs<TNode> : EventArgs where TNode : BigXmlNode
    {
        public ReadOnlyCollection<TNode> Nodes { get; private set; }

        public NodesSelectedEventArgs(IList<TNode> nodes)
        {
            this.Nodes = new ReadOnlyCollection<TNode>(nodes);
        }
    }
}
