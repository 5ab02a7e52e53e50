/*
 * Presents one BigXmlNode element as an editable view model holding its prefix, local name,
 * namespace, expand state and a copied attribute collection. The constructor and Refresh copy
 * values from the node through BindElement and then BindAttributes. They then reset IsModified to
 * false, because those copies pass through setters and collection events that flag every change as
 * an edit. Later changes to name parts, namespace or the attribute collection set IsModified and
 * raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using XmlStudio.DataLayer;
using XmlStudio.Enums;

namespace XmlStudio.ViewModel.Node {
    [DebuggerDisplay("Name: {Name}")]
    public class XmlElementViewModel : XmlNodeViewModel, INotifyPropertyChanged {
        private String prefix;
        private String localName;
        private String namespaceUri;
        /// <summary>
        /// Exposed directly as a plain list, so adding or removing children raises no notification
        /// and leaves IsModified unchanged.
        /// </summary>
        private readonly IList<XmlNodeViewModel> children = new List<XmlNodeViewModel>();

        /// <summary>
        /// Starts collapsed until BindElement copies the node's NodeState.
        /// </summary>
        private ExpandState state = ExpandState.Collapsed;
        private XmlAttributeCollectionViewModel attributes = new XmlAttributeCollectionViewModel();
        private bool isModified;

        public override String ToString() {
            string id = String.Format("Name: {0}", this.Name);
            System.Diagnostics.Contracts.Contract.Ensures(id != null);
            return id;
        }


        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is the same.
        /// </summary>
        public bool IsModified {
            get { return this.isModified; }
            set {
                this.isModified = value;
                this.OnPropertyChanged("IsModified");
            }
        }



        public string Prefix {
            get { return this.prefix; }
            set {
                // Acts only on a real change, so rebinding an equal value raises no events.
                if (value != this.prefix) {
                    this.prefix = value;
                    this.IsModified = true;
                    this.OnPropertyChanged("Prefix");
                    // Name is derived from prefix and local name, so bindings to it must be told
                    // separately.
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public string LocalName {
            get { return this.localName; }
            set {
                if (value != this.localName) {
                    this.localName = value;
                    this.IsModified = true;
                    this.OnPropertyChanged("LocalName");
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public string Name {
            get {
                // Prefix "x" with local name "item" gives "x:item"; a null or empty prefix gives
                // just "item".
                return String.IsNullOrEmpty(this.prefix) ? this.localName : String.Format("{0}:{1}", this.prefix, this.localName);
            }
        }

        public string NamespaceURI {
            get { return this.namespaceUri; }
            set {
                if (value != this.namespaceUri) {
                    this.namespaceUri = value;
                    this.IsModified = true;
                    this.OnPropertyChanged("NamespaceURI");
                }
            }
        }

        public IList<XmlNodeViewModel> Children {
            get { return this.children; }
        }

        public ExpandState State {
            get { return this.state; }
            set {

                // Unlike the name setters, this notifies without an equality check and does not
                // mark the element modified.
                this.state = value;
                this.OnPropertyChanged("State");
            }
        }

        public XmlAttributeCollectionViewModel Attributes {
            get { return this.attributes; }
            set {
                // The edit handler moves to the new collection, so its changes still count.
                this.attributes.CollectionChanged -= this.Attributes_CollectionChanged;
                this.attributes = value;
                this.attributes.CollectionChanged += this.Attributes_CollectionChanged;
                this.OnPropertyChanged("Attributes");
            }
        }

        #region Constructor

        public XmlElementViewModel(BigXmlNode node, IInputElement commandTarget)
            : base(Guid.NewGuid().ToString(), node, commandTarget) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            this.BindElement();
            this.BindAttributes();
            // Subscribed after the initial binding, so only later collection changes count as
            // edits.
            this.Attributes.CollectionChanged += this.Attributes_CollectionChanged;
            // The setters called by BindElement have already set IsModified to true, so it is
            // cleared here.
            this.IsModified = false;
        }

        #endregion
        /// <summary>
        /// Any kind of collection change, whether add, remove or reset, marks the element modified.
        /// </summary>
        private void Attributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            this.IsModified = true;
        }

        #region Override Methods And Functions

        public override void Refresh() {
            this.BindElement();
            this.BindAttributes();
            // BindElement's setters and the Clear and Add calls in BindAttributes have set
            // IsModified, so the freshly read state is marked unmodified.
            this.IsModified = false;
        }

        #endregion

        #region Bind

        /// <summary>
        /// Binds the element.
        /// </summary>
        public void BindElement() {
            this.LocalName = this.Node.LocalName;
            this.Prefix = this.Node.Prefix;
            this.NamespaceURI = this.Node.NamespaceURI;
            this.State = this.Node.NodeState;
        }

        /// <summary>
        /// Binds the attributes.
        /// </summary>
        public void BindAttributes() {
            // Clears the current collection in place, so one assigned through the Attributes
            // setter is emptied and refilled.
            this.attributes.Clear();
            BigXmlAttributeCollection attributes = this.Node.Attributes;
            foreach (var attribute in attributes.Values) {
                // Each node attribute becomes a new view model built from its local name,
                // namespace, prefix and value.
                this.attributes.Add(new XmlAttributeViewModel { LocalName = attribute.LocalName, NamespaceURI = attribute.NamespaceURI, Prefix = attribute.Prefix, Value = attribute.Value });
            }
        }
        #endregion

    }
}
