/*
 * Promotes the single child of a parentless root to be the model's root. Execute detaches the
 * child's XmlNode from the old root's XmlNode, clears its parent link, counts one node fewer and
 * raises root-changed and raw-XML events. Undo appends the child back, restores the parent link
 * and the count, and puts the old root back. The old root stays in oldRootNode for the life of the
 * action, which lets undo reuse it.
 */
using System;
using System.Linq;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;

namespace XmlStudio.Models.Actions
{
    /// <summary>
    /// Removes root node from model.
    /// It can only remove the node, if it has one child.
    /// </summary>
    internal sealed class RemoveRootWithOneChildAction : XmlModelAction
    {
        private BigXmlNodeInternal oldRootNode;

        public RemoveRootWithOneChildAction(IXmlModelWithNotifications model, BigXmlNodeInternal rootToRemove)
            : base(model)
        {
            // A node with a parent is rejected at construction, before anything in the model
            // changes.
            if (rootToRemove.Parent != null)
            {
                throw new InvalidOperationException("Node to remove is not a root.");
            }
            // Checked at construction, so the limit of one child is enforced before execution.
            // Execute reads ChildNodes[0]; XmlModel removes a root with no children as a whole.
            if (rootToRemove.TotalChildCount > 1)
            {
                throw new InvalidOperationException("Cannot remove root element with more than 1 child node.");
            }
            oldRootNode = rootToRemove;

        }

        protected override void ExecuteCore()
        {
            // The child becomes Root first; the cast below is needed to reach SetParent and the
            // wrapped XmlNode.
            model.Root = oldRootNode.ChildNodes[0];
            BigXmlNodeInternal currentNode = model.Root as BigXmlNodeInternal;

            if (currentNode != null)
            {
                currentNode.SetParent(null);
                oldRootNode.XmlNode.RemoveChild(currentNode.XmlNode);
                model.SetModified(true);
                model.OnRootElementChanged(new RootElementChangedEventArgs(model.Root));
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                // One node fewer because the old root leaves the tree; UnExecuteCore adds it back.
                model.TotalNodeCount--;
            }
            else
            {
                throw new InvalidOperationException("Current node instance wasn't created in this xmlModel.");
            }
        }

        protected override void UnExecuteCore()
        {
            BigXmlNodeInternal currentNode = model.Root as BigXmlNodeInternal;
            if (currentNode != null)
            {
                model.Root = oldRootNode;
                // The old root kept by the action is reattached around the current root: its
                // XmlNode takes the child back, then SetParent restores the wrapper link.
                oldRootNode.XmlNode.AppendChild(currentNode.XmlNode);
                currentNode.SetParent(oldRootNode);
                model.SetModified(modelWasModified);
                model.TotalNodeCount++;
                model.OnRootElementChanged(new RootElementChangedEventArgs(model.Root));
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
            else
            {
                throw new InvalidOperationException("Current node instance wasn't created in this xmlModel.");
            }
        }
    }
}
