/*
 * Sets a text node's value and restores it on undo, using the old text and the node's modified
 * flag captured when the action is constructed. Both directions raise NodeUpdated and
 * RawXmlChanged.
 */
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;
using XmlStudio.Utilities;

namespace XmlStudio.Models.Actions
{
    internal sealed class ModifyTextNodeAction : XmlModelAction
    {
        private BigXmlNodeInternal node;
        private string oldText;
        private string newText;
        
        public ModifyTextNodeAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string newText)
            : base(model)
        {
            // Captured at construction, not at execute: if the value changes between the two, undo
            // writes back the construction-time text.
            this.oldText = node.XmlNode.Value;
            this.newText = newText;
            this.node = node;
            this.wasModified = this.node.Modified;
            address = node.Address.DeepClone();
        }

        protected override void ExecuteCore()
        {
            node.XmlNode.Value = newText;
            node.SetModified(true);
            model.SetModified(true);
            model.OnNodeUpdated(new NodeUpdatedEventArgs<BigXmlNode>(node));
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }

        protected override void UnExecuteCore()
        {
            node.XmlNode.Value = this.oldText;
            node.SetModified(wasModified);
            // Node and model flags are restored separately, so undo leaves each dirty flag as it
            // was before.
            model.SetModified(modelWasModified);
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            model.OnNodeUpdated(new NodeUpdatedEventArgs<BigXmlNode>(node));
        }
    }
}
