namespace XmlStudio.Models.Actions {
	using System.Diagnostics.CodeAnalysis;
	using XmlStudio.DataLayer;
	using XmlStudio.Enums;
	using XmlStudio.Interfaces;
	using XmlStudio.Models.Events;
	using XmlStudio.Utilities;

	/// <summary>
	/// Represents the CopySubtreeAction for Undo and Redo purpose.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Action's responsibilities")]
	internal sealed class CopySubtreeAction : XmlModelAction {
		/// <summary>
		/// Initializes a new instance of the CopySubtreeAction class.
		/// </summary>
		/// <param name="model">The Xml Model which contains the root.</param>
		/// <param name="subtreeToCopy">The root XmlNode which of the subtree which will be copied where <paramref name="insertMode"/> is set.</param>
		/// <param name="destination">The destination Xml Node where the copied subtree will be inserted.</param>
		/// <param name="insertMode">The location where the subtree will be copied.</param>
		/// <param name="referenceNode">The Xml Node which will be used as reference.</param>
		public CopySubtreeAction(IXmlModelWithNotifications model, BigXmlNodeInternal subtreeToCopy, BigXmlNodeInternal destination, InsertMode insertMode, BigXmlNodeInternal referenceNode) : base(model) {
			this.subtreeToCopy = subtreeToCopy;
			// The deep copy is made once, here. Every redo reinserts this same instance, and undo
			// removes exactly that instance.
			this.copiedSubtree = CopySubtree(subtreeToCopy);
			this.destination = destination;
			this.insertMode = insertMode;
			this.referenceNode = referenceNode;
			this.subtreeToCopyParent = this.subtreeToCopy.Parent as BigXmlNodeInternal;
			this.subtreeToCopyLeftSibling = this.subtreeToCopyParent.GetLeftSibling(subtreeToCopy);
			this.subtreeToCopyModified = this.subtreeToCopy.Modified;
			this.destinationModified = this.destination.Modified;
		}

		/// <summary>
		/// This method contains the code that is actually executed when copying of the subtree occurs.
		/// </summary>
		protected override void ExecuteCore() {
			// The parent link is set before insertion, so the copy already points at the
			// destination when its addresses are recomputed below.
			this.copiedSubtree.SetParent(this.destination);
			switch (this.insertMode) {
				case InsertMode.First:
					this.destination.ChildNodes.Insert(0, this.copiedSubtree);
					this.destination.XmlNode.InsertBefore(this.copiedSubtree.XmlNode, this.destination.XmlNode.FirstChild);
					break;
				case InsertMode.After:
					// Each case updates the wrapper list and the DOM together so the two orders
					// stay aligned. If the reference is absent, IndexOf gives -1 and the copy goes
					// to index 0.
					this.destination.ChildNodes.Insert(this.destination.ChildNodes.IndexOf(this.referenceNode) + 1, this.copiedSubtree);
					this.destination.XmlNode.InsertAfter(this.copiedSubtree.XmlNode, this.referenceNode.XmlNode);
					break;
				case InsertMode.Before:
					int index = this.destination.ChildNodes.IndexOf(this.referenceNode);
					// A reference missing from the wrapper list gives -1, and it is clamped to 0
					// so List.Insert does not throw.
					if (index < 0) {
						index = 0;
					}

					this.destination.ChildNodes.Insert(index, this.copiedSubtree);
					this.destination.XmlNode.InsertBefore(this.copiedSubtree.XmlNode, this.referenceNode.XmlNode);
					break;
				case InsertMode.Last:
					this.destination.ChildNodes.Add(this.copiedSubtree);
					this.destination.XmlNode.AppendChild(this.copiedSubtree.XmlNode);
					break;
			}

			// Addresses are recomputed from the destination downward, so the copy and the siblings
			// after it match their new positions. The nodes are then synced with the model.
			TreeBuilder.AdjustAddresses(this.destination, this.model);
			this.model.SyncNodes();
			this.copiedSubtree.SetModified(true);
			this.destination.SetModified(true);
			this.model.SetModified(true);

			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.destination));
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		/// <summary>
		/// This method contains the code that is actually executed when copying of the subtree occurs is rolled back.
		/// </summary>
		protected override void UnExecuteCore() {
			this.destination.ChildNodes.Remove(this.copiedSubtree);
			this.destination.XmlNode.RemoveChild(this.copiedSubtree.XmlNode);

			// Undo recomputes from the destination, because removing the copy shifts the addresses
			// of the siblings that followed it.
			TreeBuilder.AdjustAddresses(this.destination, this.model);
			this.model.SyncNodes();
			this.destination.SetModified(this.destinationModified);
			// modelWasModified is inherited from the base action and restores the model's dirty
			// flag from before the copy.
			this.model.SetModified(this.modelWasModified);

			this.model.OnSubtreeUpdated(new SubtreeUpdatedEventArgs<BigXmlNode>(this.destination));
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		/// <summary>
		/// Creates a deep copy of the root and it's children.
		/// </summary>
		/// <param name="root">The root of the subtree which will be copied.</param>
		/// <returns>A copy of the subtree.</returns>
		public static BigXmlNodeInternal CopySubtree(BigXmlNodeInternal root) {
			return root.DeepCopy();
		}

		#region Fields

		private BigXmlNodeInternal subtreeToCopy;
		private BigXmlNodeInternal copiedSubtree;
		private BigXmlNodeInternal subtreeToCopyParent;
		private BigXmlNodeInternal subtreeToCopyLeftSibling;
		private bool subtreeToCopyModified;
		private BigXmlNodeInternal destination;
		private bool destinationModified;
		private InsertMode insertMode;
		private BigXmlNodeInternal referenceNode;

		#endregion
	}
}
