/*
 * Carries no data, so raising the event is the whole message.
 */
using System;

namespace XmlStudio.Models.Events
{
    public class RawXmlChangedEventArgs : EventArgs
    {
    }
}
