/*
 * Event data naming the root node of an updated subtree, set once in the constructor.
 */
using System;

using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events
{
    public class SubtreeUpdatedEventArgs<TNode> : EventArgs where TNode : BigXmlNode
    {
        public TNode Root { get; private set; }

        public SubtreeUpdatedEventArgs(TNode root)
        {
            this.Root = root;
        }
    }
}
