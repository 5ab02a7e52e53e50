/*
 * Event data holding one flag, fixed at construction and read-only afterwards.
 */
using System;

namespace XmlStudio.Models.Events {
    public class ModelModifiedEventArgs : EventArgs {
        public bool Modified { get; private set; }
        public ModelModifiedEventArgs(bool modified) {
            Modified = modified;
        }
    }
}
