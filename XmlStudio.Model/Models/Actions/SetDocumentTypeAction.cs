/*
 * Replaces the document type declaration of the model's XML document as an undoable step. The
 * previous declaration's parts are captured when the action is constructed. Undo either recreates
 * that declaration or, if there was none, clears it. Both directions raise a raw-XML changed
 * event.
 */
using System.Xml;
using XmlStudio.Models.Events;
using XmlStudio.Interfaces;
using GuiLabs.Undo;
using XmlStudio.DataLayer;

namespace XmlStudio.Models.Actions
{
    /// <summary>
    /// Document type action.
    /// </summary>
    internal sealed class SetDocumentTypeAction  : XmlModelAction
    {
        private string oldName;
        private string oldPublicId;
        private string oldSystemId;
        private string oldInternalSubset;
        private string name;
        private string publicId;
        private string systemId;
        private string internalSubset;
        public SetDocumentTypeAction(IXmlModelWithNotifications model, string name, string publicId, string systemId, string internalSubset)
            : base(model)
        {
            this.name = name;
            this.publicId = publicId;
            this.systemId = systemId;
            this.internalSubset = internalSubset;
            // Old values are read at construction, not at execution, so the action must be created
            // while the model still holds the declaration it replaces.
            oldName = model.DocumentType != null ? model.DocumentType.Name : null;
            oldPublicId = model.DocumentType != null ? model.DocumentType.PublicId : null;
            oldSystemId = model.DocumentType != null ? model.DocumentType.SystemId : null;
            oldInternalSubset = model.DocumentType != null ? model.DocumentType.InternalSubset : null;
        }
        protected override void ExecuteCore()
        {
            model.DocumentType = model.XmlDocument.CreateDocumentType(name, publicId, systemId, internalSubset);
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }
        protected override void UnExecuteCore()
        {
            // A missing or unnamed earlier declaration is treated as none, so undo removes the
            // document type altogether.
            if (string.IsNullOrEmpty(oldName)) {
                model.DocumentType = null;
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            } else {
                model.DocumentType = model.XmlDocument.CreateDocumentType(oldName, oldPublicId, oldSystemId, oldInternalSubset);
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
        }
    }
}
