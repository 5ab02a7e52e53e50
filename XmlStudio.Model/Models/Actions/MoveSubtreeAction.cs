namespace XmlStudio.Models.Actions {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using XmlStudio.DataLayer;
	using XmlStudio.Enums;
	using XmlStudio.Interfaces;
	using XmlStudio.Models.Events;
	using XmlStudio.Utilities;

	/// <summary>
	/// Represents the MoveSubtreeAction for undo and redo purpose.
	/// </summary>
	internal sealed class MoveSubtreeAction : XmlModelAction {
		/// <summary>
		/// Initializes a new instance of the MoveSubtreeAction class.
		/// </summary>
		/// <param name="model">The Xml Model which contains the root.</param>
		/// <param name="subtreeToMove">The subtree which will be moved.</param>
		/// <param name="newParent">The destination of the subtree.</param>
		/// <param name="insertMode">The location where the subtree will be moved.</param>
		/// <param name="referenceNode">The Xml Node which will be used as reference.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Action refactoring")]
		public MoveSubtreeAction(IXmlModelWithNotifications model, BigXmlNodeInternal subtreeToMove, BigXmlNodeInternal newParent, InsertMode insertMode, BigXmlNodeInternal referenceNode) : base(model) {
			this.subtreeToMove = subtreeToMove;
			this.newParent = newParent;
			this.insertMode = insertMode;
			this.referenceNode = referenceNode;
			// The original parent must be a BigXmlNodeInternal, since its left sibling is read on
			// the next line. Parent and left sibling are kept so undo can restore the old
			// position.
			this.subtreeToMoveParent = this.subtreeToMove.Parent as BigXmlNodeInternal;
			this.subtreeToMoveLeftSibling = this.subtreeToMoveParent.GetLeftSibling(subtreeToMove);
			this.subtreeToMoveModified = this.subtreeToMove.Modified;
			this.newParentModified = this.newParent.Modified;
		}

		/// <summary>
		/// This method contains the code that is actually executed when moving of the subtree occurs.
		/// </summary>
		protected override void ExecuteCore() {
			this.subtreeToMove.SetParent(this.newParent);
			// Only the wrapper list is detached explicitly. The DOM insert calls below move the
			// XmlNode out of its old parent themselves.
			this.subtreeToMoveParent.ChildNodes.Remove(this.subtreeToMove);

			try {
				switch (this.insertMode) {
					case InsertMode.First:
						this.newParent.ChildNodes.Insert(0, this.subtreeToMove);
						this.newParent.XmlNode.InsertBefore(this.subtreeToMove.XmlNode, this.newParent.XmlNode.FirstChild);
						break;
					case InsertMode.After:
						// Within one parent, the removal above has already shifted indexes, so IndexOf
						// here sees the list without the moved node.
						this.newParent.ChildNodes.Insert(this.newParent.ChildNodes.IndexOf(this.referenceNode) + 1, this.subtreeToMove);
						this.newParent.XmlNode.InsertAfter(this.subtreeToMove.XmlNode, this.referenceNode.XmlNode);
						break;
					case InsertMode.Before:
						// The reference must be a wrapper child of the new parent. Otherwise IndexOf
						// gives -1 and Insert throws.
						this.newParent.ChildNodes.Insert(this.newParent.ChildNodes.IndexOf(this.referenceNode), this.subtreeToMove);
						this.newParent.XmlNode.InsertBefore(this.subtreeToMove.XmlNode, this.referenceNode.XmlNode);
						break;
					case InsertMode.Last:
						this.newParent.ChildNodes.Add(this.subtreeToMove);
						this.newParent.XmlNode.AppendChild(this.subtreeToMove.XmlNode);
						break;
				}
			} catch (Exception) {
				// The DOM refuses an insert (into the node's own subtree, say) before changing
				// anything; undoing the wrapper changes made above restores the old position.
				this.UnExecuteCore();
				throw;
			}

			// Both parents are recomputed: removal shifts siblings in the old one, and insertion
			// shifts them in the new one.
			TreeBuilder.AdjustAddresses(this.subtreeToMoveParent, this.model);
			TreeBuilder.AdjustAddresses(this.newParent, this.model);

			this.subtreeToMove.SetModified(true);
			this.newParent.SetModified(true);
			this.model.SetModified(true);

			// Both parents are reported so views of each one refresh.
			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.subtreeToMoveParent));
			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.newParent));
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		/// <summary>
		/// This method contains the code that is actually executed when moving of the subtree is rolled back.
		/// </summary>
		protected override void UnExecuteCore() {
			this.subtreeToMove.SetParent(this.subtreeToMoveParent);
			this.newParent.ChildNodes.Remove(this.subtreeToMove);

			// The node goes back after its recorded left sibling, or first if it had none. The
			// sibling must still be a child of the original parent.
			if (this.subtreeToMoveLeftSibling != null) {
				this.subtreeToMoveParent.ChildNodes.Insert(this.subtreeToMoveParent.ChildNodes.IndexOf(this.subtreeToMoveLeftSibling) + 1, this.subtreeToMove);
				this.subtreeToMoveParent.XmlNode.InsertAfter(this.subtreeToMove.XmlNode, this.subtreeToMoveLeftSibling.XmlNode);
			} else {
				this.subtreeToMoveParent.ChildNodes.Insert(0, this.subtreeToMove);
				this.subtreeToMoveParent.XmlNode.InsertBefore(this.subtreeToMove.XmlNode, this.subtreeToMoveParent.XmlNode.FirstChild);
			}

			TreeBuilder.AdjustAddresses(this.subtreeToMoveParent, this.model);
			TreeBuilder.AdjustAddresses(this.newParent, this.model);

			// The dirty flags captured at construction are restored.
			this.subtreeToMove.SetModified(this.subtreeToMoveModified);
			this.newParent.SetModified(this.newParentModified);
			this.model.SetModified(this.modelWasModified);

			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.newParent));
			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.subtreeToMoveParent));
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		#region Fields

		private BigXmlNodeInternal subtreeToMove;
		private BigXmlNodeInternal subtreeToMoveParent;
		private BigXmlNodeInternal subtreeToMoveLeftSibling;
		private bool subtreeToMoveModified;
		private BigXmlNodeInternal newParent;
		private bool newParentModified;
		private InsertMode insertMode;
		private BigXmlNodeInternal referenceNode;

		#endregion
	}
}
