/*
 * Base for undoable model actions: it holds the model, a copied node address exposed through
 * Address, and two backup flags, recording the model's Modified state before any subclass changes
 * it.
 */
using System;

using GuiLabs.Undo;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;

namespace XmlStudio.Models.Actions
{
    abstract class XmlModelAction : AbstractAction
   {
        protected Int32[] address;
        protected IXmlModelWithNotifications model;
        protected bool wasModified = false;
        protected bool modelWasModified = false;

        public Int32[] Address { get { return address; } }

        public XmlModelAction(IXmlModelWithNotifications model)
        {
            this.model = model;
            modelWasModified = model.Modified;
        }
    }
}
