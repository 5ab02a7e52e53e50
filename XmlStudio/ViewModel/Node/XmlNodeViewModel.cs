namespace XmlStudio.ViewModel.Node
{
    using System.ComponentModel;
    using System.Windows;

    using DataLayer;

    using global::GraphSharp.Controls;

    /// <summary>
    /// Xml Node View Model, will use UI models and other elements to display data.
    /// </summary>
    public abstract class XmlNodeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Id of the node which this view model represents.
        /// </summary>
        private string id;

        /// <summary>
        /// Data node which we want to represent.
        /// </summary>
        private BigXmlNode node;

        /// <summary>
        /// Command target passed through the constructor.
        /// </summary>
        private IInputElement commandTarget;

        /// <summary>
        /// Vertex control displaying this node.
        /// </summary>
        private VertexControl vertexControl;

        // Implement INotifyPropertyChanged interface
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets Id.
        /// </summary>
        public string Id
        {
            get { return this.id; }
            private set { this.id = value; }
        }

        /// <summary>
        /// Gets Node.
        /// </summary>
        public BigXmlNode Node
        {
            get { return node; }
            private set { node = value; }
        }

        /// <summary>
        /// Refresh method for derived classes.
        /// </summary>
        public abstract void Refresh();

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlNodeViewModel"/> class.
        /// </summary>
        protected XmlNodeViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlNodeViewModel"/> class.
        /// </summary>
        /// <param name="id">
        /// Id which we will use to represent a node. 
        /// </param>
        /// <param name="node">
        /// <see cref="BigXmlNode"/> instance.
        /// </param>
        /// <param name="commandTarget">
        /// Passed command target.
        /// </param>
        protected XmlNodeViewModel(string id,  BigXmlNode node, IInputElement commandTarget)
        {
            // Id, Node and CommandTarget are set only here and raise no change notice, so they
            // stay fixed for the object's life; the parameterless constructor leaves all three
            // null.
            this.Id = id;
            this.Node = node;
            this.CommandTarget = commandTarget;
        }

        /// <summary>
        /// Gets or sets the vertex control of the node.
        /// </summary>
        public VertexControl VertexControl
        {
            get
            {
                return vertexControl;
            }

            set 
            {
                // Only VertexControl raises PropertyChanged; it fires on every set, even when the
                // same control is assigned again.
                vertexControl = value;

                // Notify
                OnPropertyChanged("VertexControl");
            }
        }

        /// <summary>
        /// Gets CommandTarget.
        /// </summary>
        public IInputElement CommandTarget
        {
            get { return commandTarget; }
            private set { commandTarget = value; }
        }

        /// <summary>
        /// This is pretty self described method. It will notify listeners that something has been changed.
        /// </summary>
        /// <param name="propertyName">
        /// Property name which has been changed.
        /// </param>
        protected void OnPropertyChanged(string propertyName)
        {                                    
            // Copy the delegate first, so a handler removed on another thread between the null
            // check and the call cannot leave a null to invoke.
            var local = PropertyChanged;
            if (local != null)
            {
                // The name must match the property exactly, or bindings on VertexControl never
                // refresh.
                local(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
