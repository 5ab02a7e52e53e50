/*
 * Turns the window's routed commands into controller calls and mirrors the model's loaded nodes as
 * a graph of vertex view models. The constructor subscribes to the model's events and registers
 * every command with a can-execute predicate; commands change the document only through the
 * controller, and the model's events then rebuild or refresh vertices. The vertices dictionary
 * ties each loaded BigXmlNode to its vertex, while the graph holds parent-to-child edges; both
 * change together. Cleanup must undo every subscription and registration the constructor made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Win32;
using WPFExtensions.ViewModel.Commanding;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Dialogs;
using XmlStudio.Enums;
using XmlStudio.GraphSharp;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;
using XmlStudio.Settings;
using XmlStudio.Utilities;
using XmlStudio.ViewModel.Node;

namespace XmlStudio.ViewModel
{
    /// <summary>
    /// View model of a window: runs the window's commands through the controller and keeps the
    /// graph of the loaded nodes in step with the model.
    /// </summary>
    public class XmlViewModel : CommandSink, INotifyPropertyChanged
    {
        /// <summary>
        /// Names the exception handling policy consulted whenever a command throws; see Register.
        /// </summary>
        protected const string DefaultExceptionPolicy = "UIPolicy";

        /// <summary>
        /// Each command is bound to a handler in RegisterCommands and must also appear in Commands,
        /// so that Cleanup unregisters it.
        /// </summary>
        public static readonly RoutedCommand RelayoutCommand = new RoutedCommand("Relayout", typeof(XmlViewModel));
        public static readonly RoutedCommand ExitCommand = new RoutedCommand("Exit", typeof(XmlViewModel));
        public static readonly RoutedCommand ExpandNodeCommand = new RoutedCommand("ExpandNode", typeof(XmlViewModel));
        public static readonly RoutedCommand ExpandNodeWithSubtreeCommand = new RoutedCommand("ExpandNodeWithSubtree", typeof(XmlViewModel));
        public static readonly RoutedCommand CollapseNodeCommand = new RoutedCommand("CollapseNode", typeof(XmlViewModel));
        public static readonly RoutedCommand EditXmlNodeCommand = new RoutedCommand("EditXmlNode", typeof(XmlViewModel));
        public static readonly RoutedCommand EditXmlElementCommand = new RoutedCommand("EditXmlElement", typeof(XmlViewModel));
        public static readonly RoutedCommand SaveXmlElementCommand = new RoutedCommand("SaveXmlElement", typeof(XmlViewModel));
        public static readonly RoutedCommand SaveVisualizationCommand = new RoutedCommand("SaveVisualization", typeof(XmlViewModel));
        public static readonly RoutedCommand SaveDocumentCommand = new RoutedCommand("SaveDocument", typeof(XmlViewModel));
        public static readonly RoutedCommand SaveDocumentAsCommand = new RoutedCommand("SaveDocumentAs", typeof(XmlViewModel));
        public static readonly RoutedCommand EditTextNodeCommand = new RoutedCommand("EditTextNode", typeof(XmlViewModel));
        public static readonly RoutedCommand SettingsCommand = new RoutedCommand("Settings", typeof(XmlViewModel));
        public static readonly RoutedCommand AddChildElementCommand = new RoutedCommand("AddChildElement", typeof(XmlViewModel));
        public static readonly RoutedCommand AddChildTextNodeCommand = new RoutedCommand("AddChildTextNode", typeof(XmlViewModel));
        public static readonly RoutedCommand CreateRootElementCommand = new RoutedCommand("CreateRootElement", typeof(XmlViewModel));
        public static readonly RoutedCommand RemoveNodeCommand = new RoutedCommand("RemoveNode", typeof(XmlViewModel));
        public static readonly RoutedCommand ExpandAllCommand = new RoutedCommand("ExpandAll", typeof(XmlViewModel));
        public static readonly RoutedCommand ValidateXsdCommand = new RoutedCommand("ValidateXsd", typeof(XmlViewModel));
        public static readonly RoutedCommand CancelValidateXsdCommand = new RoutedCommand("CancelValidateXsd", typeof(XmlViewModel));
        public static readonly RoutedCommand ValidateDtdCommand = new RoutedCommand("ValidateDtd", typeof(XmlViewModel));
        public static readonly RoutedCommand CancelValidateDtdCommand = new RoutedCommand("CancelValidateDtd", typeof(XmlViewModel));
        public static readonly RoutedCommand SelectNodesCommand = new RoutedCommand("SelectNodes", typeof(XmlViewModel));
        public static readonly RoutedCommand ExportCommand = new RoutedCommand("Export", typeof(XmlViewModel));
        public static readonly RoutedCommand ChangeColorCommand = new RoutedCommand("ChangeColor", typeof(XmlViewModel));
        public static readonly RoutedCommand ChangeAppearanceCommand = new RoutedCommand("ChangeAppearance", typeof(XmlViewModel));
        public static readonly RoutedCommand MoveNodeLeftCommand = new RoutedCommand("MoveNodeLeft", typeof(XmlViewModel));
        public static readonly RoutedCommand MoveNodeRightCommand = new RoutedCommand("MoveNodeRight", typeof(XmlViewModel));
        public static readonly RoutedCommand SelectSubtreeForCopyingCommand = new RoutedCommand("SelectSubtreeForCopying", typeof(XmlViewModel));
        public static readonly RoutedCommand SelectSubtreeForMovingCommand = new RoutedCommand("SelectSubtreeForMoving", typeof(XmlViewModel));
        public static readonly RoutedCommand PasteSubtreeCommand = new RoutedCommand("PasteSubtree", typeof(XmlViewModel));
        public static readonly RoutedCommand AttachDtdCommand = new RoutedCommand("AttachDtd", typeof(XmlViewModel));
        public static readonly RoutedCommand RemoveDtdCommand = new RoutedCommand("RemoveDtd", typeof(XmlViewModel));

        protected readonly App application;
        protected readonly IController controller;
        protected readonly IXmlModel model;
        protected readonly IXmlView view;

        /// <summary>
        /// The vertex of the root element; null while the document has none.
        /// </summary>
        protected XmlNodeViewModel root;

        /// <summary>
        /// Null when the resource is missing, since TryFindResource returns null instead of
        /// throwing.
        /// </summary>
        protected ContextMenu rootContextMenu;

        private readonly XmlGraph graph = new XmlGraph();
        /// <summary>
        /// Maps each loaded model node to its vertex; AddVertex and RemoveVertex keep it equal to
        /// the graph's vertex set, and model events that name a node without an entry are ignored.
        /// </summary>
        private readonly Dictionary<BigXmlNode, XmlNodeViewModel> vertices = new Dictionary<BigXmlNode, XmlNodeViewModel>();
        /// <summary>
        /// Vertices currently marked selected, kept so the next selection can unmark them.
        /// </summary>
        private readonly List<XmlNodeViewModel> selectedVertices = new List<XmlNodeViewModel>();
        /// <summary>
        /// The node chosen for pasting, and whether pasting moves it (true) or copies it; set by
        /// SelectSubtree and cleared after a move.
        /// </summary>
        private BigXmlNode subtreeToPaste;
        private bool moveSubtree;
        /// <summary>
        /// True from the start of a validation until its completion event; they switch between the
        /// Validate and Cancel commands.
        /// </summary>
        private bool validatingXsd;
        private bool validatingDtd;

        public XmlViewModel(App application, IController controller, IXmlModel model, IXmlView view)
        {
            this.application = application;
            this.controller = controller;
            this.model = model;
            this.view = view;
            rootContextMenu = Application.Current.TryFindResource("DesignerCanvasContextMenu") as ContextMenu;

            // Handlers are attached before GetRootElement is called below, so the RootElementAdded
            // it raises reaches Rebuild and the graph is built.
            model.RootElementAdded += OnRootElementAdded;
            model.RootElementChanged += OnRootElementChanged;
            model.NodeExpanded += OnNodeExpanded;
            model.NodeCollapsed += OnNodeCollapsed;
            model.NodeAdded += OnNodeAdded;
            model.NodeRemoved += OnNodeRemoved;
            model.SubtreeUpdated += OnSubtreeUpdated;
            model.NodeUpdated += OnNodeUpdated;
            model.AttributeAdded += OnAttributeAdded;
            model.AttributeRemoved += OnAttributeRemoved;
            model.NodesSelected += OnNodesSelected;
            model.StatusUpdated += OnStatusUpdated;
            model.Validating += OnValidating;
            model.ValidateXsdCompleted += OnValidateXsdCompleted;
            model.ValidateDtdCompleted += OnValidateDtdCompleted;
            model.ProgressChanged += OnProgressChanged;
            model.SaveCompleted += OnSaveCompleted;

            RegisterCommands();
            // A model opened before the view model existed has not read its root yet.
            if (model.Path.Length > 0)
            {
                controller.GetRootElement();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public XmlGraph Graph
        {
            get { return graph; }
        }

        public virtual ContextMenu RootContextMenu
        {
            get { return rootContextMenu; }
        }

        public bool ValidatingXsd
        {
            get { return validatingXsd; }
            private set
            {
                // The private setter raises PropertyChanged, so bindings follow the flag.
                validatingXsd = value;
                OnPropertyChanged("ValidatingXsd");
            }
        }

        public bool ValidatingDtd
        {
            get { return validatingDtd; }
            private set
            {
                validatingDtd = value;
                OnPropertyChanged("ValidatingDtd");
            }
        }

        /// <summary>
        /// The vertex that shows a node: text nodes get a text vertex, everything else an element
        /// vertex. Commands from the vertex go to target.
        /// </summary>
        public XmlNodeViewModel CreateVertex(BigXmlNode node, ApplicationMode mode, MainWindow target)
        {
            if (node.NodeType == System.Xml.XmlNodeType.Text)
            {
                return new XmlTextViewModel(node, target);
            }
            return new XmlElementViewModel(node, target);
        }

        /// <summary>
        /// Commits an element edited in its view model, its name and its attributes, as one undo
        /// step.
        /// </summary>
        public void SaveXmlElement(XmlElementViewModel element)
        {
            // Read before the rename, whose NodeUpdated refreshes the vertex from the model.
            var attributes = element.Attributes.ToDictionary<IBigXmlAttribute, string>(x => x.Name);
            // A rejected name or attribute shows a message, and Refresh puts the model's values
            // back into the vertex, dropping what the dialog wrote into it.
            if (!CheckNames(element.Prefix, element.LocalName, element.NamespaceURI, attributes.Values.ToArray()))
            {
                element.Refresh();
                return;
            }
            // The using block disposes the transaction once both calls are done, or when one of
            // them throws.
            using (model.BeginTransaction())
            {
                BigXmlNode node = element.Node;
                // All three parts are compared, so when only attributes changed no rename is made.
                if (node.Prefix != element.Prefix || node.LocalName != element.LocalName || node.NamespaceURI != element.NamespaceURI)
                {
                    controller.RenameElement(node, element.LocalName, element.NamespaceURI, element.Prefix);
                }
                // The attributes are always written, changed or not. They are keyed by Name, so
                // two attributes with the same Name make ToDictionary throw before the check, and
                // nothing in the document changes.
                controller.UpdateAttributes(node, attributes);
            }
        }

        /// <summary>
        /// Runs the XmlChecker checks over a name, namespace and attributes the user typed. The first
        /// message is shown to the user, and false tells the caller to change nothing.
        /// </summary>
        private bool CheckNames(string prefix, string localName, string namespaceUri, params IBigXmlAttribute[] attributes)
        {
            // Checks run in the order prefix, local name, namespace, then name and value of each
            // attribute in turn; the first non-empty message wins. For example prefix "p q" with
            // name "1a" reports only the prefix. AddChildElement and CreateRootElement pass no
            // attributes, so only the three element checks run for them.
            string message = new[] { XmlChecker.CheckElementPrefix(prefix), XmlChecker.CheckElementName(localName), XmlChecker.CheckElementNamespaceUri(namespaceUri) }
                .Concat(attributes.SelectMany(a => new[] { XmlChecker.CheckAttributeName(a.LocalName), XmlChecker.CheckAttributeValue(a.Value) }))
                .FirstOrDefault(m => m.Length > 0);
            // An empty message means the part passed; null from FirstOrDefault means every part
            // passed.
            if (message != null)
                MessageBox.Show(Owner, message, "Invalid name", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return message == null;
        }

        /// <summary>
        /// Detaches the view model from the model and its commands from the window.
        /// </summary>
        public void Cleanup()
        {
            // Mirrors the constructor's subscriptions one by one; a handler left attached would
            // keep this view model alive and reacting to a model its window no longer shows.
            model.RootElementAdded -= OnRootElementAdded;
            model.RootElementChanged -= OnRootElementChanged;
            model.NodeExpanded -= OnNodeExpanded;
            model.NodeCollapsed -= OnNodeCollapsed;
            model.NodeAdded -= OnNodeAdded;
            model.NodeRemoved -= OnNodeRemoved;
            model.SubtreeUpdated -= OnSubtreeUpdated;
            model.NodeUpdated -= OnNodeUpdated;
            model.AttributeAdded -= OnAttributeAdded;
            model.AttributeRemoved -= OnAttributeRemoved;
            model.NodesSelected -= OnNodesSelected;
            model.StatusUpdated -= OnStatusUpdated;
            model.Validating -= OnValidating;
            model.ValidateXsdCompleted -= OnValidateXsdCompleted;
            model.ValidateDtdCompleted -= OnValidateDtdCompleted;
            model.ProgressChanged -= OnProgressChanged;
            model.SaveCompleted -= OnSaveCompleted;
            UnregisterCommands();
        }

        public virtual void UnregisterCommands()
        {
            // Walks the same list that RegisterCommands fills, so a new command needs an entry in
            // both places.
            foreach (ICommand command in Commands)
            {
                UnregisterCommand(command);
            }
        }

        private static IEnumerable<ICommand> Commands
        {
            get
            {
                return new ICommand[]
                {
                    RelayoutCommand, ApplicationCommands.New, ApplicationCommands.Open, ExitCommand, ExpandNodeCommand,
                    ExpandNodeWithSubtreeCommand, CollapseNodeCommand, EditXmlNodeCommand, EditXmlElementCommand,
                    SaveXmlElementCommand, SaveVisualizationCommand, ApplicationCommands.Undo, ApplicationCommands.Redo,
                    SaveDocumentCommand, SaveDocumentAsCommand, EditTextNodeCommand, SettingsCommand, AddChildElementCommand,
                    AddChildTextNodeCommand, CreateRootElementCommand, RemoveNodeCommand, ExpandAllCommand,
                    ApplicationCommands.Close, ValidateXsdCommand, CancelValidateXsdCommand, ValidateDtdCommand,
                    CancelValidateDtdCommand, SelectNodesCommand, ExportCommand, ApplicationCommands.Print, ChangeColorCommand,
                    ChangeAppearanceCommand, MoveNodeLeftCommand, MoveNodeRightCommand, SelectSubtreeForCopyingCommand,
                    SelectSubtreeForMovingCommand, PasteSubtreeCommand, AttachDtdCommand, RemoveDtdCommand
                };
            }
        }

        private void RegisterCommands()
        {
            // The first lambda decides whether the command is enabled, the second runs it under
            // Register's exception handling.
            Register(RelayoutCommand, param => true, param => Layout.Relayout());
            // A parameter of type ApplicationMode picks the new window's mode; any other parameter
            // opens an XML window.
            Register(ApplicationCommands.New, param => true, param => new MainWindow(application, param is ApplicationMode ? (ApplicationMode)param : ApplicationMode.Xml).Show());
            Register(ApplicationCommands.Open, param => true, param => Open());
            Register(ExitCommand, param => true, param => Application.Current.Shutdown());
            // Node(param) is null for anything but a vertex, so node commands stay disabled
            // without one. Expand stays offered while a node is only partly expanded, and opens
            // the range prompt.
            Register(ExpandNodeCommand, param => Node(param) != null && Node(param).NodeState != ExpandState.Expanded, param => ExpandNode(Node(param)));
            // Offered only when the node has an OriginalAddress; the empty range with true loads
            // the whole subtree below the node.
            Register(ExpandNodeWithSubtreeCommand, param => Node(param) != null && Node(param).OriginalAddress != null, param => controller.ExpandNode(Node(param), "", true));
            // Collapse needs at least one child in the node's total count.
            Register(CollapseNodeCommand, param => Node(param) != null && Node(param).TotalChildCount > 0, param => controller.CollapseNode(Node(param)));
            Register(EditXmlNodeCommand, param => param is XmlNodeViewModel, param => EditXmlNode((XmlNodeViewModel)param));
            Register(EditXmlElementCommand, param => param is XmlElementViewModel, param => EditXmlElement((XmlElementViewModel)param));
            Register(SaveXmlElementCommand, param => param is XmlElementViewModel, param => SaveXmlElement((XmlElementViewModel)param));
            Register(SaveVisualizationCommand, param => true, param => view.ExportCanvas());
            Register(ApplicationCommands.Undo, param => model.CanUndo, param => controller.Undo());
            Register(ApplicationCommands.Redo, param => model.CanRedo, param => controller.Redo());
            // Root is null until a root element is read or created, so the document commands wait
            // for it.
            Register(SaveDocumentCommand, param => root != null, param => SaveDocument());
            Register(SaveDocumentAsCommand, param => root != null, param => SaveDocumentAs());
            Register(EditTextNodeCommand, param => param is XmlTextViewModel, param => EditTextNode((XmlTextViewModel)param));
            Register(SettingsCommand, param => true, param => ShowSettings());
            Register(AddChildElementCommand, param => param is XmlElementViewModel, param => AddChildElement(Node(param)));
            Register(AddChildTextNodeCommand, param => param is XmlElementViewModel, param => AddChildTextNode(Node(param)));
            Register(CreateRootElementCommand, param => root == null, param => CreateRootElement());
            Register(RemoveNodeCommand, param => Node(param) != null, param => RemoveNode(Node(param)));
            Register(ExpandAllCommand, param => root != null, param => controller.ExpandAll());
            Register(ApplicationCommands.Close, param => true, param => view.Close());
            // The flag makes Validate and Cancel exclusive, so at most one XSD and one DTD
            // validation run at a time.
            Register(ValidateXsdCommand, param => root != null && !ValidatingXsd, param => ValidateXsd());
            Register(CancelValidateXsdCommand, param => ValidatingXsd, param => controller.CancelValidateXsd());
            Register(ValidateDtdCommand, param => root != null && !ValidatingDtd, param => ValidateDtd());
            Register(CancelValidateDtdCommand, param => ValidatingDtd, param => controller.CancelValidateDtd());
            // A non-empty string parameter is the query handed to the controller; the nodes it
            // finds come back through NodesSelected.
            Register(SelectNodesCommand, param => root != null && !string.IsNullOrEmpty(param as string), param => controller.SelectNodes((string)param));
            Register(ExportCommand, param => true, param => view.ExportCanvas());
            Register(ApplicationCommands.Print, param => true, param => view.PrintCanvas());
            Register(ChangeColorCommand, param => param is XmlNodeViewModel, param => ChangeColor((XmlNodeViewModel)param));
            Register(ChangeAppearanceCommand, param => param is XmlNodeViewModel, param => ChangeAppearance((XmlNodeViewModel)param));
            // Moving left needs a previous sibling and moving right a next one, found with the
            // same sibling lookups the move methods use.
            Register(MoveNodeLeftCommand, param => Node(param) != null && Node(param).Parent != null && Node(param).Parent.GetPreviousSibling(Node(param)) != null, param => MoveNodeLeft(Node(param)));
            Register(MoveNodeRightCommand, param => Node(param) != null && Node(param).Parent != null && Node(param).Parent.GetNextSibling(Node(param)) != null, param => MoveNodeRight(Node(param)));
            Register(SelectSubtreeForCopyingCommand, param => Node(param) != null, param => SelectSubtree(Node(param), false));
            Register(SelectSubtreeForMovingCommand, param => Node(param) != null, param => SelectSubtree(Node(param), true));
            // Paste needs a subtree chosen by one of the two Select commands and an element vertex
            // as destination.
            Register(PasteSubtreeCommand, param => subtreeToPaste != null && param is XmlElementViewModel, param => PasteSubtree(Node(param)));
            Register(AttachDtdCommand, param => root != null, param => AttachDtd());
            // Offered only while the model has a document type.
            Register(RemoveDtdCommand, param => model.DocumentType != null, param => controller.RemoveDocumentType());
        }

        /// <summary>
        /// Registers a command whose failures go to the exception policy.
        /// </summary>
        private void Register(ICommand command, Predicate<object> canExecute, Action<object> execute)
        {
            // Wraps the action, so a failing command never reaches the dispatcher unhandled: the
            // exception goes to the policy and is rethrown only when HandleException returns true.
            RegisterCommand(command, canExecute, param =>
            {
                try
                {
                    execute(param);
                }
                catch (Exception ex)
                {
                    if (ExceptionPolicy.HandleException(ex, DefaultExceptionPolicy))
                        throw;
                }
            });
        }

        private static BigXmlNode Node(object param)
        {
            // Accepts a vertex of any kind; any other parameter, null included, gives null.
            var vertex = param as XmlNodeViewModel;
            return vertex != null ? vertex.Node : null;
        }

        private XmlGraphLayout Layout
        {
            // Casts the view to MainWindow, so relayout and colour changes require that window
            // type.
            get { return ((MainWindow)view).graphLayout; }
        }

        private Window Owner
        {
            // Null when the view is not a Window; dialogs and message boxes then open without an
            // owner.
            get { return view as Window; }
        }

        #region Document commands

        private void Open()
        {
            var dialog = new OpenFileDialog { Filter = "XML files (*.xml;*.xsd)|*.xml;*.xsd|All files (*.*)|*.*" };
            if (dialog.ShowDialog(Owner) == true)
            {
                // The extension is compared ignoring case, so ".XSD" also opens as a schema;
                // everything else opens as XML.
                if (string.Equals(Path.GetExtension(dialog.FileName), ".xsd", StringComparison.OrdinalIgnoreCase))
                    controller.OpenXsdFile(dialog.FileName);
                else
                    controller.OpenXmlFile(dialog.FileName);
            }
        }

        private void SaveDocument()
        {
            // A document never saved has no path, so Save falls back to Save As.
            if (string.IsNullOrEmpty(model.Path))
                SaveDocumentAs();
            else
                controller.Save();
        }

        private void SaveDocumentAs()
        {
            // The current document name is offered as the file name.
            var dialog = new SaveFileDialog { Filter = "XML files (*.xml;*.xsd)|*.xml;*.xsd|All files (*.*)|*.*", FileName = model.DocumentName };
            if (dialog.ShowDialog(Owner) == true)
            {
                controller.Save(dialog.FileName);
            }
        }

        private void ShowSettings()
        {
            // Settings are saved to disk only when the dialog is confirmed.
            if (new SettingsDialog { Owner = Owner }.ShowDialog() == true)
            {
                XmlStudioSettings.Instance.Save();
            }
        }

        private void ValidateXsd()
        {
            // The flag is raised before the asynchronous start, disabling Validate and enabling
            // Cancel at once; OnValidateXsdCompleted lowers it again.
            ValidatingXsd = true;
            controller.ValidateXsdAsync();
        }

        private void ValidateDtd()
        {
            ValidatingDtd = true;
            controller.ValidateDtdAsync();
        }

        private void AttachDtd()
        {
            // The root element name is pre-filled from the root node; empty ids and an empty
            // internal subset are passed on as null.
            var values = Ask("Attach DTD", new[] { "Root element name", "Public id", "System id", "Internal subset" }, root.Node.Name, "", "", "");
            if (values != null)
            {
                controller.SetDocumentType(values[0], NullIfEmpty(values[1]), NullIfEmpty(values[2]), NullIfEmpty(values[3]));
            }
        }

        #endregion

        #region Node commands

        /// <summary>
        /// Expands the range the user gives, offering the first NodeCountToExpand children.
        /// </summary>
        private void ExpandNode(BigXmlNode node)
        {
            // Offers at most NodeCountToExpand children: with the setting 10 and four children the
            // prompt suggests "1-4"; with one child, or none, it suggests "1".
            int count = Math.Min(XmlStudioSettings.Instance.NodeCountToExpand, node.TotalChildCount);
            var values = Ask("Expand node", new[] { "Children to expand (e.g. 1-5,8)" }, count > 1 ? "1-" + count : "1");
            if (values != null)
            {
                controller.ExpandNode(node, values[0]);
            }
        }

        private void EditXmlNode(XmlNodeViewModel vertex)
        {
            // Element vertices open the element dialog and text vertices the text prompt; any
            // other vertex does nothing.
            if (vertex is XmlElementViewModel)
                EditXmlElement((XmlElementViewModel)vertex);
            else if (vertex is XmlTextViewModel)
                EditTextNode((XmlTextViewModel)vertex);
        }

        private void EditXmlElement(XmlElementViewModel element)
        {
            // The dialog writes its edits into the vertex only on OK; SaveXmlElement then checks
            // and commits them.
            if (new EditXmlElementDialog(element) { Owner = Owner }.ShowDialog() == true)
            {
                SaveXmlElement(element);
            }
        }

        private void EditTextNode(XmlTextViewModel text)
        {
            // The text vertex's cached Value is offered as the starting text.
            var values = Ask("Edit text", new[] { "Text" }, text.Value);
            if (values != null)
            {
                controller.ModifyTextNode(text.Node, values[0]);
            }
        }

        private void AddChildElement(BigXmlNode parent)
        {
            var values = Ask("Add child element", new[] { "Name (prefix:name)", "Namespace URI" }, "", "");
            if (values != null)
            {
                // The name is split at its first colon, and an empty namespace field means no
                // namespace (null).
                string[] name = SplitName(values[0]);
                if (CheckNames(name[0], name[1], values[1]))
                    controller.AddChildElement(parent, name[0], NullIfEmpty(values[1]), name[1], new Dictionary<string, IBigXmlAttribute>(), InsertMode.Last, null);
            }
        }

        private void AddChildTextNode(BigXmlNode parent)
        {
            var values = Ask("Add text node", new[] { "Text" }, "");
            if (values != null)
            {
                controller.AddChildTextNode(parent, values[0], InsertMode.Last, null);
            }
        }

        private void CreateRootElement()
        {
            var values = Ask("Create root element", new[] { "Name (prefix:name)", "Namespace URI" }, "", "");
            if (values != null)
            {
                string[] name = SplitName(values[0]);
                if (!CheckNames(name[0], name[1], values[1]))
                    return;
                // Without a namespace the whole typed name, prefix included, goes to the
                // one-argument overload; otherwise prefix, local name and namespace go separately.
                if (string.IsNullOrEmpty(values[1]))
                    controller.CreateRootElement(values[0]);
                else
                    controller.CreateRootElement(name[0], name[1], values[1]);
            }
        }

        private void RemoveNode(BigXmlNode node)
        {
            // Yes passes true and No false to RemoveNode; Cancel leaves the document as it is.
            var answer = MessageBox.Show("Remove the node with its subtree? (No puts its children in its place.)", "Remove node", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (answer != MessageBoxResult.Cancel)
            {
                controller.RemoveNode(node, answer == MessageBoxResult.Yes);
            }
        }

        private void MoveNodeLeft(BigXmlNode node)
        {
            BigXmlNode previous = node.Parent.GetPreviousSibling(node);
            // The reference is the sibling two places back, the counterpart of MoveNodeRight
            // passing the next sibling; for the second child that lookup finds no sibling.
            controller.ChangeNodeOrder(node, node.Parent.GetPreviousSibling(previous));
        }

        private void MoveNodeRight(BigXmlNode node)
        {
            controller.ChangeNodeOrder(node, node.Parent.GetNextSibling(node));
        }

        private void SelectSubtree(BigXmlNode node, bool move)
        {
            // Only remembers the node and the mode; nothing changes before Paste.
            subtreeToPaste = node;
            moveSubtree = move;
        }

        private void PasteSubtree(BigXmlNode destination)
        {
            if (moveSubtree)
            {
                // After a move the choice is cleared, so the moved subtree cannot be pasted a
                // second time; after a copy it stays, allowing repeated pastes.
                controller.MoveSubtree(subtreeToPaste, destination, InsertMode.Last, null);
                subtreeToPaste = null;
            }
            else
            {
                controller.CopySubtree(subtreeToPaste, destination, InsertMode.Last, null);
            }
        }

        /// <summary>
        /// The chosen brushes are kept on the node, so a new layout shows them again.
        /// </summary>
        private void ChangeColor(XmlNodeViewModel vertex)
        {
            // The control is looked up in the current layout first, because the dialog starts from
            // its brushes.
            vertex.VertexControl = Layout.GetVertexControl(vertex);
            var dialog = new ChangeColorDialog(vertex.VertexControl) { Owner = Owner };
            if (dialog.ShowDialog() == true)
            {
                // The brushes go to the live control at once, and to the node's Appearance for
                // later layouts.
                vertex.VertexControl.FillBrush = dialog.FillBrush;
                vertex.VertexControl.StrokeBrush = dialog.StrokeBrush;
                vertex.Node.Appearance = new NodeAppearance { FillBrush = dialog.FillBrush, StrokeBrush = dialog.StrokeBrush };
            }
        }

        /// <summary>
        /// Gives the vertex the default colours of the settings back.
        /// </summary>
        private void ChangeAppearance(XmlNodeViewModel vertex)
        {
            vertex.Node.Appearance = null;
            // Relaying out rebuilds the vertex controls, so the cleared appearance takes effect.
            Layout.Relayout();
        }

        #endregion

        #region Model events

        private void OnRootElementAdded(object sender, RootElementAddedEventArgs<BigXmlNode> e)
        {
            // A new root replaces the whole graph.
            Rebuild(e.Root);
        }

        private void OnRootElementChanged(object sender, RootElementChangedEventArgs e)
        {
            Rebuild(e.NewRoot);
        }

        private void OnNodeExpanded(object sender, NodeExpandedEventArgs<BigXmlNode> e)
        {
            // Expand and collapse both rebuild from ChildNodes, so the graph shows exactly the
            // children the model has loaded after the change.
            RebuildChildren(e.Node);
        }

        private void OnNodeCollapsed(object sender, NodeCollapsedEventArgs<BigXmlNode> e)
        {
            RebuildChildren(e.Node);
        }

        private void OnNodeAdded(object sender, NodeAddedEventArgs<BigXmlNode> e)
        {
            // An added node without a parent is a new root and replaces the whole graph.
            if (e.Parent != null)
                RebuildChildren(e.Parent);
            else
                Rebuild(e.AddedNode);
        }

        private void OnNodeRemoved(object sender, NodeRemovedEventArgs<BigXmlNode> e)
        {
            XmlNodeViewModel vertex;
            // Nodes without a vertex, never loaded or already removed with an ancestor, are
            // ignored.
            if (vertices.TryGetValue(e.RemovedNode, out vertex))
            {
                RemoveVertex(vertex);
                // Clearing root disables the save and validate commands and enables creating a new
                // root element.
                if (vertex == root)
                    root = null;
            }
        }

        private void OnSubtreeUpdated(object sender, SubtreeUpdatedEventArgs<BigXmlNode> e)
        {
            // A changed subtree rebuilds every vertex below its root.
            RebuildChildren(e.Root);
        }

        private void OnNodeUpdated(object sender, NodeUpdatedEventArgs<BigXmlNode> e)
        {
            // Node and attribute changes only refresh the vertex; the graph keeps its shape.
            RefreshVertex(e.UpdatedNode);
        }

        private void OnAttributeAdded(object sender, AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute> e)
        {
            RefreshVertex(e.Node);
        }

        private void OnAttributeRemoved(object sender, AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute> e)
        {
            RefreshVertex(e.Node);
        }

        /// <summary>
        /// Shows the selected nodes' vertices as selected, and no others.
        /// </summary>
        private void OnNodesSelected(object sender, NodesSelectedEventArgs<BigXmlNode> e)
        {
            // Vertices no longer in the layout have no control (null) and are skipped.
            foreach (var control in selectedVertices.Select(v => Layout.GetVertexControl(v)).Where(c => c != null))
            {
                control.IsSelected = false;
            }
            selectedVertices.Clear();
            // Selected nodes that are not loaded have no vertex and stay unmarked.
            foreach (var node in e.Nodes.Where(n => vertices.ContainsKey(n)))
            {
                selectedVertices.Add(vertices[node]);
                var control = Layout.GetVertexControl(vertices[node]);
                if (control != null)
                    control.IsSelected = true;
            }
        }

        private void OnStatusUpdated(object sender, StatusUpdatedEventArgs e)
        {
            view.AddMessageToStatus(e.Message);
        }

        private void OnValidating(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            // Prefixes the message with its severity, e.g. "Error: " followed by the validator's
            // text.
            view.AddMessageToStatus(string.Format("{0}: {1}", e.Severity, e.Message));
        }

        private void OnValidateXsdCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ValidatingXsd = false;
            ReportValidation(e);
        }

        private void OnValidateDtdCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ValidatingDtd = false;
            ReportValidation(e);
        }

        private void ReportValidation(RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked before an error; a run with neither reports that validation
            // finished.
            view.AddMessageToStatus(e.Cancelled ? "Validation cancelled." : e.Error != null ? e.Error.Message : "Validation finished.");
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            view.SetProgressBarValue(e.ProgressPercentage);
        }

        private void OnSaveCompleted(object sender, EventArgs e)
        {
            // Only hides the progress bar; ProgressChanged sets its value while the save runs.
            view.SetProgressBarVisibility(false);
        }

        #endregion

        #region Graph

        /// <summary>
        /// Shows the tree from this root anew.
        /// </summary>
        private void Rebuild(BigXmlNode rootNode)
        {
            // Graph and dictionary are cleared together so no node maps to a removed vertex; a
            // null root leaves both empty and root null.
            graph.Clear();
            vertices.Clear();
            root = rootNode != null ? AddVertex(rootNode, null) : null;
        }

        /// <summary>
        /// Replaces the vertices below the node with its loaded children.
        /// </summary>
        private void RebuildChildren(BigXmlNode node)
        {
            XmlNodeViewModel vertex;
            // A node without a vertex is not shown, so there is nothing to rebuild.
            if (!vertices.TryGetValue(node, out vertex))
                return;
            // Each child vertex is removed together with its own subtree before the loaded
            // children are added again.
            foreach (var edge in graph.OutEdges(vertex))
            {
                RemoveVertex(edge.Target);
            }
            // Null entries are child slots not loaded yet: after expanding "2,4" of four children
            // only the second and fourth get vertices.
            foreach (var child in node.ChildNodes.Where(c => c != null))
            {
                AddVertex(child, vertex);
            }
            vertex.Refresh();
        }

        private XmlNodeViewModel AddVertex(BigXmlNode node, XmlNodeViewModel parent)
        {
            XmlNodeViewModel vertex = CreateVertex(node, model.Mode, view as MainWindow);
            // A node that already had a vertex gets its dictionary entry replaced.
            vertices[node] = vertex;
            graph.AddVertex(vertex);
            if (parent != null)
                graph.AddEdge(new XmlNodeEdge(Guid.NewGuid().ToString(), parent, vertex));
            // Recurses through every loaded descendant, so a rebuild shows the whole loaded tree,
            // not only one level.
            foreach (var child in node.ChildNodes.Where(c => c != null))
            {
                AddVertex(child, vertex);
            }
            return vertex;
        }

        private void RemoveVertex(XmlNodeViewModel vertex)
        {
            // Children are removed depth first before the vertex itself, keeping the dictionary
            // and the graph equal.
            foreach (var edge in graph.OutEdges(vertex))
            {
                RemoveVertex(edge.Target);
            }
            vertices.Remove(vertex.Node);
            graph.RemoveVertex(vertex);
        }

        private void RefreshVertex(BigXmlNode node)
        {
            XmlNodeViewModel vertex;
            if (vertices.TryGetValue(node, out vertex))
                vertex.Refresh();
        }

        #endregion

        private string[] Ask(string title, string[] labels, params string[] values)
        {
            var dialog = new InputDialog(title, labels, values) { Owner = Owner };
            // Null means the user cancelled; otherwise one value per label, in label order.
            return dialog.ShowDialog() == true ? dialog.Values : null;
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// "p:name" gives { "p", "name" }, "name" gives { null, "name" }.
        /// </summary>
        private static string[] SplitName(string qualifiedName)
        {
            int colon = qualifiedName.IndexOf(':');
            // Only the first colon splits: "a:b:c" gives { "a", "b:c" }.
            return colon < 0 ? new[] { null, qualifiedName } : new[] { qualifiedName.Substring(0, colon), qualifiedName.Substring(colon + 1) };
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so one removed between the null check and the call
            // cannot cause a call on null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
