/*
 * Empty event payload; raising the event is the whole signal.
 */
using System;

namespace XmlStudio.Models.Events {
    public class DocumentNameRequiredEventArgs : EventArgs {

    }
}
