/*
 * Undoable removal of a node from the model tree and from its underlying XmlNode. The constructor
 * records the parent, the left sibling and an insert mode, so that undo can put the node back in
 * the same place through AddChildNodeAction; it also backs up a modified flag and copies the
 * address. ExecuteCore detaches the node from its parent or, if it has none, clears it as the
 * document root, then lowers the node count and raises removal and raw-XML notifications.
 */
using XmlStudio.DataLayer;
using XmlStudio.Utilities;
using XmlStudio.Models.Events;
using XmlStudio.Interfaces;
using XmlStudio.Enums;

namespace XmlStudio.Models.Actions
{
    sealed class RemoveNodeAction: XmlModelAction
    {
        BigXmlNodeInternal nodeToRemove;
        BigXmlNodeInternal parentNode;
        BigXmlNodeInternal referenceNode;

        System.Xml.XmlNode xmlNodeToRemove;
        InsertMode insertMode = InsertMode.First;

        public RemoveNodeAction(IXmlModelWithNotifications model, BigXmlNodeInternal nodeToRemove)
            : base(model)
        {
            this.nodeToRemove = nodeToRemove;
            this.xmlNodeToRemove = nodeToRemove.XmlNode;

            this.parentNode = this.nodeToRemove.Parent as BigXmlNodeInternal;

            // save reference node:
            if (this.parentNode != null)
            {
                // The left sibling is taken now because after removal the position can only be
                // rebuilt relative to a neighbour; with no left sibling the node was first, so
                // undo inserts it with InsertMode.First.
                this.referenceNode = this.parentNode.GetLeftSibling(this.nodeToRemove);
                this.insertMode = InsertMode.After;
                if (this.referenceNode == null)
                {
                    this.insertMode = InsertMode.First;
                }
            }

            // set backup flags
            if (this.parentNode != null)
            {
                // The parent's flag is backed up because ExecuteCore marks the parent modified and
                // UnExecuteCore restores it.
                wasModified = this.parentNode.Modified;
            }
            else
            {
                wasModified = this.nodeToRemove.Modified;
            }
            address = nodeToRemove.Address.DeepClone();
        }

        protected override void ExecuteCore()
        {
            if (this.parentNode != null)
            {
                parentNode.XmlNode.RemoveChild(xmlNodeToRemove);
                parentNode.ChildNodes.Remove(nodeToRemove);
                // Addresses are recomputed because the parent's child list has just changed.
                TreeBuilder.AdjustAddresses(parentNode, model);
                nodeToRemove.SetParent(null);
                parentNode.SetModified(true);
                model.TotalNodeCount--;
            }
            else
            {
                // A node without a parent is handled as the root.
                model.Root = null;
                model.RemoveRootNode();
                model.TotalNodeCount--;
            }

            model.RemoveNodeWithChildren(nodeToRemove.XmlNode);
            model.SetModified(true);
            model.OnNodeRemoved(new NodeRemovedEventArgs<BigXmlNode>(nodeToRemove));
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }

        protected override void UnExecuteCore()
        {
            // Undo goes through AddChildNodeAction with the saved parent, mode and reference node.
            var act = new AddChildNodeAction(model, parentNode, nodeToRemove, insertMode, referenceNode);
            act.Execute();
            // restore backup flags
            if (parentNode != null)
            {
                parentNode.SetModified(wasModified);
            }
        }
    }
}
