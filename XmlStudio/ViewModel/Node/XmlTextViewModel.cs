/*
 * Vertex view model of a text node, keyed by a new GUID; it caches the node's value and re-reads
 * it on Refresh, raising PropertyChanged so bindings show the new text.
 */
using System;
using System.Windows;
using XmlStudio.DataLayer;

namespace XmlStudio.ViewModel.Node {
    /// <summary>
    /// Vertex of a text node.
    /// </summary>
    public class XmlTextViewModel : XmlNodeViewModel {
        private string value;

        public XmlTextViewModel(BigXmlNode node, IInputElement commandTarget)
            : base(Guid.NewGuid().ToString(), node, commandTarget) {
            this.value = node.Value;
        }

        public string Value {
            get { return this.value; }
        }

        public override void Refresh() {
            this.value = this.Node.Value;
            this.OnPropertyChanged("Value");
        }
    }
}
