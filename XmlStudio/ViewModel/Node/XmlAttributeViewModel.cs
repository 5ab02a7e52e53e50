/*
 * View models for one XML attribute and for its XSD variant. Every setter stores its value and
 * raises PropertyChanged with the property's name so that bound views refresh. The XSD variant
 * adds a Required flag and reports a message through IDataErrorInfo when a required Value is
 * empty.
 */
using System;
using System.ComponentModel;
using XmlStudio.Interfaces;

namespace XmlStudio.ViewModel.Node
{
    /// <summary>
    /// The event's backing field is NonSerialized, so subscribed handlers are not serialized along
    /// with the attribute data.
    /// </summary>
    [Serializable]
    public class XmlAttributeViewModel : INotifyPropertyChanged, IBigXmlAttribute
    {
        #region Prefix
        private string prefix;
        public string Prefix
        {
            get { return prefix; }
            set 
            { 
                prefix = value;
                OnPropertyChanged("Prefix");
            }
        }
        #endregion
        #region LocalName
        private string localName;
        public string LocalName
        {
            get { return localName; }
            set 
            { 
                localName = value;
                OnPropertyChanged("LocalName");
            }
        }
        #endregion

        /// <summary>
        /// The name is built on each read. It raises no notification of its own, so changes to
        /// Prefix or LocalName do not signal Name. Example: prefix "xs" and local name "element"
        /// give "xs:element", and an empty prefix gives only the local name.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(Prefix))
                    return LocalName;
                return string.Format("{0}:{1}", Prefix, LocalName);
            }
        }

        #region NamespaceURI
        private string namespaceURI;
        public string NamespaceURI
        {
            get { return namespaceURI; }
            set 
            { 
                namespaceURI = value;
                OnPropertyChanged("NamespaceURI");
            }
        }
        #endregion
        
        private string value;
        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// An explicit backing delegate is what lets NonSerialized apply to the event storage.
        /// </summary>
        [NonSerialized] private PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent += value; }
            remove { PropertyChangedEvent -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    public class XsdAttributeViewModel : XmlAttributeViewModel, IDataErrorInfo
    {
        #region Required
        private bool required;
        public bool Required
        {
            get { return required; }
            set 
            { 
                required = value; 
                OnPropertyChanged("Required");
            }
        }
        #endregion

        #region Implementation of IDataErrorInfo

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only the Value column is checked. A null result means no error, so any other column, a
        /// filled Value or an optional Value passes.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "Value")
                {
                    if (Required && string.IsNullOrEmpty(Value))
                    {
                        result = "Value is required.";
                    }
                }
                return result;
            }
        }
        #endregion
    }
}
