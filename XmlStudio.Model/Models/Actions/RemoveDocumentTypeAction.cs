namespace XmlStudio.Models.Actions {
	using XmlStudio.Interfaces;
	using System.Xml;
	using XmlStudio.Models.Events;

	/// <summary>
	/// Represents the RemoveDocumentTypeAction for Undo and Redo purpose.
	/// </summary>
	internal sealed class RemoveDocumentTypeAction : XmlModelAction {
		/// <summary>
		/// Initializes a new instance of the RemoveDocumentTypeAction class.
		/// </summary>
		/// <param name="model">The Xml Model.</param>
		public RemoveDocumentTypeAction(IXmlModelWithNotifications model) : base(model) {
			// The document type is captured when the action is built, not when it runs, so undo
			// restores whatever the model held at construction.
			this.oldDocumentType = model.DocumentType;
		}

		/// <summary>
		/// This method contains the code that is actually executed when removing of the document type.
		/// </summary>
		protected override void ExecuteCore() {
			this.model.DocumentType = null;
			// Only a raw XML change is raised, because removing the document type leaves the node
			// tree untouched.
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		/// <summary>
		/// This method contains the code that is actually executed when removing of the document type is rolled back.
		/// </summary>
		protected override void UnExecuteCore() {
			this.model.DocumentType = this.oldDocumentType;
			this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
		}

		#region Fields

		private XmlDocumentType oldDocumentType;

		#endregion
	}
}
