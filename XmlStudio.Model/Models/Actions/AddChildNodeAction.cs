/*
 * Inserts a node into the loaded tree as an undoable model action, changing both the
 * BigXmlNodeInternal child list and the underlying XmlNode so the two stay in step. With a parent,
 * the insert mode picks the position, child addresses are renumbered, the model's node count and
 * modified flags are raised, and NodeAdded and RawXmlChanged are fired. With no parent the node
 * becomes the model's root instead. Undo hands the node to RemoveNodeAction and then sets the
 * modified flags back to wasModified and modelWasModified.
 */
namespace XmlStudio.Models.Actions
{
    using System;
    using System.Linq;
    using System.Xml;

    using XmlStudio.DataLayer;
    using XmlStudio.Enums;
    using XmlStudio.Interfaces;
    using XmlStudio.Models.Events;
    using XmlStudio.Utilities;

    internal sealed class AddChildNodeAction : XmlModelAction
    {
        private readonly BigXmlNodeInternal parentNode;
        private readonly BigXmlNodeInternal childNode;
        private readonly InsertMode mode;
        private readonly BigXmlNodeInternal refChild;

        public AddChildNodeAction(
            IXmlModelWithNotifications model,
            BigXmlNodeInternal parentNode,
            BigXmlNodeInternal childNode,
            InsertMode mode,
            BigXmlNodeInternal refChild)
            : base(model)
        {
            CheckArguments(parentNode, childNode, mode, refChild);
            this.parentNode = parentNode;
            // Keeps the parent's Modified flag, or the child's when there is no parent, as it was
            // before the action; undo restores the parent from it.
            this.wasModified = parentNode != null ? parentNode.Modified : childNode.Modified;
            this.childNode = childNode;
            this.mode = mode;
            this.refChild = refChild;
        }

        /// <summary>
        /// childNode is required in every mode, and After and Before also need refChild because it
        /// fixes the position; a null parentNode is allowed and makes the child the root.
        /// </summary>
        private static void CheckArguments(
            BigXmlNodeInternal parentNode, BigXmlNodeInternal childNode, InsertMode mode, BigXmlNodeInternal refChild)
        {
            if (childNode == null)
            {
                throw new ArgumentNullException("childNode cannot be null");
            }

            if (mode == InsertMode.After || mode == InsertMode.Before)
            {
                if (refChild == null)
                {
                    throw new ArgumentNullException("refChild cannot be null using current InserMode");
                }
            }
        }

        protected override void ExecuteCore()
        {
            if (this.parentNode != null)
            {
                XmlNode xmlParentNode = this.parentNode.XmlNode;
                XmlNode xmlChildNode = this.childNode.XmlNode;

                // Only a parent in the Expanded state accepts children; any other state throws
                // before anything is changed.
                if (this.parentNode.NodeState != ExpandState.Expanded)
                {
                    throw new InvalidOperationException("Cannot add child nodes on nodes that are not fully expanded.");
                }

                switch (this.mode)
                {
                    case InsertMode.First:
                        //insert it before the first in the collection
                        this.parentNode.ChildNodes.Insert(0, this.childNode);
                        this.childNode.SetParent(this.parentNode);

                        //need to re-ajust all children addresses
                        TreeBuilder.AdjustAddresses(this.parentNode, this.model);

                        // save do document
                        if (xmlParentNode.HasChildNodes)
                        {
                            // InsertBefore on FirstChild puts the node ahead of every child,
                            // including kinds such as comments that the child list does not hold;
                            // an empty parent has no FirstChild, so AppendChild is used.
                            xmlParentNode.InsertBefore(xmlChildNode, xmlParentNode.FirstChild);
                        }
                        else
                        {
                            xmlParentNode.AppendChild(xmlChildNode);
                        }

                        this.parentNode.SetModified(true);
                        this.childNode.SetModified(true);

                        // add the new node to the model's total counter
                        this.model.TotalNodeCount++;
                        break;
                    case InsertMode.After:
                        // refChild's last address entry is its 1-based position, which as a
                        // 0-based index is the slot right after it. Example: refChild at position
                        // 2 puts the new node at index 2, the third slot. This relies on
                        // refChild's address being current, which AdjustAddresses restores after
                        // each insert.
                        this.parentNode.ChildNodes.Insert(this.refChild.Address.Last(), this.childNode);

                        // save to document
                        xmlParentNode.InsertAfter(xmlChildNode, this.refChild.XmlNode);

                        this.childNode.SetParent(this.parentNode);

                        // need to re-ajust all children addresses
                        TreeBuilder.AdjustAddresses(this.parentNode, this.model);

                        this.parentNode.SetModified(true);
                        this.childNode.SetModified(true);

                        this.model.TotalNodeCount++;
                        break;
                    case InsertMode.Before:
                        // One less gives the slot refChild holds now, pushing refChild one place
                        // back: position 2 becomes index 1.
                        this.parentNode.ChildNodes.Insert(this.refChild.Address.Last() - 1, this.childNode);

                        // save to document
                        xmlParentNode.InsertBefore(xmlChildNode, this.refChild.XmlNode);
                        this.childNode.SetParent(this.parentNode);

                        // need to re-ajust all children addresses
                        TreeBuilder.AdjustAddresses(this.parentNode, this.model);

                        this.parentNode.SetModified(true);
                        this.childNode.SetModified(true);

                        this.model.TotalNodeCount++;
                        break;
                    case InsertMode.Last:
                        this.parentNode.ChildNodes.Add(this.childNode);
                        xmlParentNode.AppendChild(xmlChildNode);
                        this.childNode.SetParent(this.parentNode);

                        // need to re-ajust all children addresses
                        TreeBuilder.AdjustAddresses(this.parentNode, this.model);

                        this.parentNode.SetModified(true);
                        this.childNode.SetModified(true);

                        this.model.TotalNodeCount++;
                        break;
                }

                // Every branch above raised TotalNodeCount by exactly one, even when the new node
                // has children of its own.
                this.model.AddNodeWithChildren(this.childNode);
                this.model.SetModified(true);
                this.model.OnNodeAdded(new NodeAddedEventArgs<BigXmlNode>(
                    this.parentNode, this.childNode, this.mode, this.refChild));
                this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
            else
            {
                // add the new node as the root node
                this.model.Root = this.childNode;
                this.model.AddNodeWithChildren(this.childNode);
                this.model.SetModified(true);
                this.model.OnRootElementAdded(new RootElementAddedEventArgs<BigXmlNode>(this.childNode));
                this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                this.model.TotalNodeCount++;
            }
        }

        /// <summary>
        /// Removes the node through RemoveNodeAction, then sets the parent's modified flag back to
        /// wasModified and the model's to modelWasModified.
        /// </summary>
        protected override void UnExecuteCore()
        {
            RemoveNodeAction removeAction = new RemoveNodeAction(this.model, this.childNode);
            removeAction.Execute();

            if (this.parentNode != null)
            {
                this.parentNode.SetModified(this.wasModified);
            }

            this.model.SetModified(this.modelWasModified);
        }
    }
}
