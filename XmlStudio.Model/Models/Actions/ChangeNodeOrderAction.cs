namespace XmlStudio.Models.Actions {
	using System;
	using System.Xml;
	using XmlStudio.DataLayer;
	using XmlStudio.Interfaces;
	using XmlStudio.Models.Events;
	using XmlStudio.Utilities;

	/// <summary>
	/// Represents change node order attribute action allow changing the order of Xml nodes.
	/// </summary>
	internal sealed class ChangeNodeOrderAction : XmlModelAction {
		/// <summary>
		/// Initializes a new instance of the ChangeNodeOrderAction class.
		/// </summary>
		/// <param name="model">The Xml Model which contain the nodeToMove.</param>
		/// <param name="previousSibling">The node which will be the left sibling of nodeToMove.</param>
		/// <param name="nodeToMove">The node which will be moved.</param>
		public ChangeNodeOrderAction(IXmlModelWithNotifications model, BigXmlNodeInternal previousSibling, BigXmlNodeInternal nodeToMove) : base(model) {
			// The node's parent must be a BigXmlNodeInternal, because it is dereferenced on the
			// next line.
			this.parentNode = nodeToMove.Parent as BigXmlNodeInternal;
			this.wasModified = this.parentNode.Modified;
			// The current left sibling is kept for undo. Null means the node was first.
			this.oldPreviousSibling = this.parentNode.GetLeftSibling(nodeToMove);

			this.previousSibling = previousSibling;
			this.nodeToMove = nodeToMove;
			this.address = this.parentNode.Address.DeepClone();
		}

		/// <summary>
		/// This method contains the code that is actually executed when nodeToMove is moved after previousSibling.
		/// </summary>
		protected override void ExecuteCore() {
			// All DOM nodes involved must exist. Execute throws before changing anything, so the
			// list and DOM are never half updated.
			if (this.parentNode.XmlNode == null || this.nodeToMove.XmlNode == null || (this.previousSibling != null && this.previousSibling.XmlNode == null)) {
				throw new InvalidOperationException("Current node has wrong type.");
			}

			XmlNode parentXmlNode = this.parentNode.XmlNode;
			XmlNode nodeToMoveXmlNode = this.nodeToMove.XmlNode;

			// The node is removed from both the list and the DOM first, so reinsertion is
			// positioned relative to the remaining siblings only.
			this.parentNode.ChildNodes.Remove(this.nodeToMove);
			parentXmlNode.RemoveChild(nodeToMoveXmlNode);

			// A null previousSibling means the node moves to the front.
			if (this.previousSibling != null) {
				this.parentNode.ChildNodes.InsertAfter(this.nodeToMove, this.previousSibling);
				parentXmlNode.InsertAfter(nodeToMoveXmlNode, this.previousSibling.XmlNode);
			} else {
				this.parentNode.ChildNodes.Insert(0, this.nodeToMove);
				parentXmlNode.PrependChild(nodeToMoveXmlNode);
			}

			TreeBuilder.AdjustAddresses(this.parentNode, this.model);
			this.parentNode.SetModified(true);
			this.model.SetModified(true);
			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.parentNode));
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		/// <summary>
		/// This method contains the code that is actually executed when the moving nodeToMove is rolled back.
		/// </summary>
		protected override void UnExecuteCore() {
			// Undo checks the same conditions as execute, but silently does nothing when they fail
			// instead of throwing.
			if (this.parentNode.XmlNode != null && this.nodeToMove.XmlNode != null && (this.oldPreviousSibling == null || this.oldPreviousSibling.XmlNode != null)) {
				XmlNode parentXmlNode = this.parentNode.XmlNode;
				XmlNode nodeToMoveXmlNode = this.nodeToMove.XmlNode;

				this.parentNode.ChildNodes.Remove(this.nodeToMove);
				parentXmlNode.RemoveChild(nodeToMoveXmlNode);

				if (this.oldPreviousSibling != null) {
					this.parentNode.ChildNodes.InsertAfter(this.nodeToMove, this.oldPreviousSibling);
					parentXmlNode.InsertAfter(nodeToMoveXmlNode, this.oldPreviousSibling.XmlNode);
				} else {
					this.parentNode.ChildNodes.Insert(0, this.nodeToMove);
					parentXmlNode.PrependChild(nodeToMoveXmlNode);
				}

				TreeBuilder.AdjustAddresses(this.parentNode, this.model);
				// The parent and model dirty flags captured before the move are restored.
				this.parentNode.SetModified(this.wasModified);
				this.model.SetModified(this.modelWasModified);
				this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.parentNode));
				this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
			}
		}

		#region Fields

		private BigXmlNodeInternal oldPreviousSibling;
		private BigXmlNodeInternal parentNode;
		private BigXmlNodeInternal previousSibling;
		private BigXmlNodeInternal nodeToMove;

		#endregion
	}
}
