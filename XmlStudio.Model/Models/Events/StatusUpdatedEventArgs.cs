/*
 * Event data holding one status message string, set only through the constructor.
 */
using System;

namespace XmlStudio.Models.Events
{
    public class StatusUpdatedEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public StatusUpdatedEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
