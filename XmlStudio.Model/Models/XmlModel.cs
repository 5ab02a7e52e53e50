/*
 * Keeps an editable, partly loaded view of a large XML file: a BigXmlDocument reads nodes from the
 * file on demand, and the model tracks every loaded node in a dictionary keyed by its DOM node,
 * loading children on expand and dropping them on collapse. Edits are wrapped as actions and
 * recorded in an ActionManager, so each one can be undone or redone, and several steps can be
 * grouped in a transaction to form one undo step. Saving writes the DOCTYPE and the root subtree
 * to a temporary file and then copies it over the target. Validation saves the same way to a
 * temporary file and reads it back through a validating XmlReader, either inline or on a
 * BackgroundWorker. Open must come first, then GetRootElement, which registers the root in the
 * node map and sets TotalNodeCount, before nodes are expanded, selected or edited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using XmlStudio.Models.Actions;
using XmlStudio.Models.Events;
using XmlStudio.Utilities;
using System.Xml.Schema;
using System.ComponentModel;
using System.Xml.XPath;
using XmlStudio.Enums;
using System.Text;
using Tomers.WPF.Localization;
using System.Threading;
using GuiLabs.Undo;

namespace XmlStudio.Models
{
    /// <summary>
    /// Raises its events directly on the calling thread. During asynchronous save or validation
    /// that is a worker thread, so listeners that update UI must marshal back themselves.
    /// </summary>
    class XmlModel : IXmlModelWithNotifications
    {
        #region Fields and properties

        /// <summary>
        /// Every undoable edit goes through this manager. It is cleared by Open and after each
        /// save, so undo never reaches back past the last open or save.
        /// </summary>
        private ActionManager actionManager = new ActionManager();
        /// <summary>
        /// Starts as an empty document for a new file. Open replaces it and OnClose sets it to
        /// null, so after Close the model needs Open again before any member that reads the
        /// document is used.
        /// </summary>
        private IBigXmlDocument xmlDocument = new BigXmlDocument();
        /// <summary>
        /// Validation workers are created anew for each call, and the Cancel methods act on the one
        /// from the latest call.
        /// </summary>
        private BackgroundWorker validateXsdBw;
        private BackgroundWorker validateDtdBw;
        /// <summary>
        /// Cached root. The Root getter refreshes it from the document, and GetRootElement reads
        /// the old value first so it can unregister the previous root before the new one is
        /// registered.
        /// </summary>
        private BigXmlNode root;
        private bool modified;

        /// <summary>
        /// An empty path means the document has no file yet: DocumentName then shows "New", and
        /// Save(bool) asks for a name through DocumentNameRequired.
        /// </summary>
        private string path = String.Empty;
        /// <summary>
        /// Read from the file by Open and written in front of the root by SaveCore and GetRawXml.
        /// </summary>
        private System.Xml.XmlDocumentType documentType;

        /// <summary>
        /// Only set by the asynchronous Save; CancelSave acts on the worker from the latest
        /// asynchronous save.
        /// </summary>
        private BackgroundWorker saveBackgroundWorker;
        /// <summary>
        /// Maps each loaded DOM node to its wrapper so XPath results, which are plain XmlNodes, can
        /// be turned back into model nodes. Only loaded nodes are present; children still held as
        /// null slots have no entry.
        /// </summary>
        private Dictionary<IXPathNavigable, BigXmlNodeInternal> nodes = new Dictionary<IXPathNavigable, BigXmlNodeInternal>();

        private ApplicationMode mode = ApplicationMode.Xml;

        /// <summary>
        /// Unlike Path, Mode and Modified, setting this raises no PropertyChanged.
        /// </summary>
        public XmlDocumentType DocumentType
        {
            get { return documentType; }
            set
            {
                documentType = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made through this property, as SyncNodes
        /// does, act on the model's node map directly.
        /// </summary>
        public IDictionary<IXPathNavigable, BigXmlNodeInternal> Nodes
        {
            get { return nodes; }
        }

        /// <summary>
        /// Takes only the file name part of the full path: a path ending in books.xml gives
        /// "books.xml".
        /// </summary>
        public string DocumentName
        {
            get
            {
                return string.IsNullOrEmpty(path) ? "New" : new FileInfo(path).Name;
            }
        }

        public bool CanUndo
        {
            get
            {
                return actionManager.CanUndo;
            }
        }

        public bool CanRedo
        {
            get
            {
                return actionManager.CanRedo;
            }
        }

        /// <summary>
        /// Every assignment raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool Modified
        {
            get { return modified; }
            set
            {
                modified = value;
                OnPropertyChanged("Modified");
            }
        }

        public string Path
        {
            get
            {
                return path;
            }

            // Private so the path only changes through Open or Save; each change raises
            // PropertyChanged("Path"). OnClose writes the field directly and so raises nothing.
            private set
            {
                path = value;
                OnPropertyChanged("Path");
            }
        }

        /// <summary>
        /// Total node count reported by the reader, copied in by GetRootElement. SaveCore hands it
        /// to BigXmlNodeInternal.Total before writing. NodeCount, by contrast, counts only loaded
        /// nodes.
        /// </summary>
        private int _totalNodeCount;
        public int TotalNodeCount {
            get => _totalNodeCount;
            set => _totalNodeCount = value;
        }

        /// <summary>
        /// The getter always rereads the document's root, so the cached field follows changes made
        /// through the document.
        /// </summary>
        public BigXmlNode Root
        {
            get
            {
                root = xmlDocument.Root;
                return root;
            }

            set
            {
                xmlDocument.Root = value;
                root = value;
                OnPropertyChanged("Root");
            }
        }

        /// <summary>
        /// The reader's DOM document. The Create methods build new nodes from it, so they belong to
        /// the same document as the nodes loaded from the file.
        /// </summary>
        public XmlDocument XmlDocument
        {
            get { return xmlDocument.Reader.XmlDocument; }
        }

        public IBigXmlReader Reader
        {
            get
            {
                return xmlDocument.Reader;
            }
        }

        /// <summary>
        /// Counts entries in the node map, that is loaded nodes only, not every node in the file.
        /// </summary>
        public int NodeCount
        {
            get
            {
                return nodes.Count;
            }
        }

        public ApplicationMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a DOM node that is already registered, so a
        /// node must be removed before it is added again.
        /// </summary>
        public void AddNode(IXPathNavigable xmlNode, BigXmlNodeInternal node)
        {
            nodes.Add(xmlNode, node);
        }
        /// <summary>
        /// Registers the subtree depth first, children before their parent, and skips null child
        /// slots, which stand for children not loaded from the file.
        /// </summary>
        public void AddNodeWithChildren(BigXmlNodeInternal node)
        {
            foreach (var child in node.ChildNodes.Where(x => !ReferenceEquals(x, null)))
                AddNodeWithChildren((BigXmlNodeInternal)child);
            AddNode(node.XmlNode, node);
        }

        /// <summary>
        /// Removing a DOM node that is not registered does nothing.
        /// </summary>
        public void RemoveNode(IXPathNavigable xmlNode)
        {
            nodes.Remove(xmlNode);
        }
        /// <summary>
        /// Walks the DOM children rather than the wrapper's ChildNodes, so it reaches every node
        /// currently attached in the DOM under xmlNode.
        /// </summary>
        public void RemoveNodeWithChildren(XmlNode xmlNode)
        {
            foreach (XmlNode child in xmlNode.ChildNodes)
                RemoveNodeWithChildren(child);
            nodes.Remove(xmlNode);
        }
        public void RemoveAllNodes()
        {
            nodes.Clear();
        }
        /// <summary>
        /// Recorded as an action, so setting the DOCTYPE can be undone like any other edit.
        /// </summary>
        public void SetDocumentType(string rootElementName, string publicId, string systemId, string internalSubset)
        {
            SetDocumentTypeAction action = new SetDocumentTypeAction(this, rootElementName, publicId, systemId, internalSubset);
            actionManager.RecordAction(action);
        }

        public void RemoveDocumentType()
        {
            RemoveDocumentTypeAction action = new RemoveDocumentTypeAction(this);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Starts DTD validation on a worker thread. The settings object travels as the worker
        /// argument, findings arrive through Validating, and ValidateDtdCompleted reports the end,
        /// including cancellation or an error.
        /// </summary>
        public void ValidateDtdAsync()
        {
            OnStatusUpdated(new StatusUpdatedEventArgs(LanguageDictionary.GetDictionary(LanguageContext.Instance.Culture).Translate<string>("XmlModel.ValidatingDTD", "Text")));
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Parse,
                ValidationType = ValidationType.DTD,
            };
            // With a ValidationEventHandler attached, XmlReader reports validation errors and
            // warnings through it instead of throwing on the first error.
            settings.ValidationEventHandler += new ValidationEventHandler(OnValidating);
            validateDtdBw = new BackgroundWorker() { WorkerSupportsCancellation = true };
            validateDtdBw.DoWork += DoValidateDtdAsync;
            validateDtdBw.RunWorkerCompleted += OnValidateDtdAsyncCompleted;
            validateDtdBw.RunWorkerAsync(settings);
        }

        /// <summary>
        /// Same checks as ValidateDtdAsync but on the calling thread. With no worker, Validate
        /// cannot be cancelled and returns only when the whole document has been read.
        /// </summary>
        public void ValidateDtd()
        {
            OnStatusUpdated(new StatusUpdatedEventArgs(LanguageDictionary.GetDictionary(LanguageContext.Instance.Culture).Translate<string>("XmlModel.ValidatingDTD", "Text")));
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Parse,
                ValidationType = ValidationType.DTD,
            };
            settings.ValidationEventHandler += new ValidationEventHandler(OnValidating);
            Validate(settings, null, null);
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending; Validate checks it after each node it reads
        /// and then stops early.
        /// </summary>
        public void CancelValidateDtd()
        {
            if (validateDtdBw.IsBusy)
                validateDtdBw.CancelAsync();
        }

        public void ValidateExternalXsd(XmlSchemaSet schemaSet)
        {
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                ValidationType = ValidationType.Schema,
                Schemas = schemaSet,
                ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
            };

        }

        /// <summary>
        /// Asyncronously validate current xml as XSD
        /// </summary>
        public void ValidateXsdAsync()
        {
            // DTDs are ignored, while schemas written inline in the document and those named by
            // schemaLocation hints are loaded. Because the temporary file sits beside the document
            // (path plus a GUID), relative schemaLocation values resolve against the document's
            // own folder.
            OnStatusUpdated(new StatusUpdatedEventArgs(LanguageDictionary.GetDictionary(LanguageContext.Instance.Culture).Translate<string>("XmlModel.ValidatingXSD", "Text")));
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
            {
                ValidationType = ValidationType.Schema,
                DtdProcessing = DtdProcessing.Ignore,
                ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings
                                  | System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema
                                  | System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation
            };
            // Completion is reported through ValidateXsdCompleted, and each finding, warnings
            // included, through Validating.
            xmlReaderSettings.ValidationEventHandler += OnValidating;
            validateXsdBw = new BackgroundWorker() { WorkerSupportsCancellation = true };
            validateXsdBw.DoWork += DoValidateXsdAsync;
            validateXsdBw.RunWorkerCompleted += OnValidateXsdAsyncCompleted;
            validateXsdBw.RunWorkerAsync(xmlReaderSettings);
        }

        public void CancelValidateXsd()
        {
            if (validateXsdBw.IsBusy)
                validateXsdBw.CancelAsync();
        }


        /// <summary>
        /// Drops undo history, stores the full path, creates a new BigXmlDocument for it and reads
        /// its DOCTYPE. The root is not loaded here; GetRootElement does that.
        /// </summary>
        public void Open(string fileName)
        {
            actionManager.Clear();
            FileInfo fileInfo = new FileInfo(fileName);
            Path = fileInfo.FullName;

            xmlDocument = new BigXmlDocument(Path);

            // Changes the working directory of the whole process, so relative paths used later
            // resolve against the opened file's folder.
            Directory.SetCurrentDirectory(fileInfo.DirectoryName);
            documentType = xmlDocument.GetDocumentType();
        }


        /// <summary>
        /// Closing handlers still see the open document and path. The state is cleared only after
        /// them, and Closed is raised after that.
        /// </summary>
        public void Close()
        {
            OnClosing(EventArgs.Empty);
            OnClose();
            OnClosed(EventArgs.Empty);
        }


        /// <summary>
        /// The path is checked again after the event, so writing goes ahead only if a handler
        /// caused a path to be set. With no handler, or none that sets a name, nothing is written.
        /// </summary>
        public void Save(bool async)
        {
            if (String.IsNullOrEmpty(path))
                OnDocumentNameRequired(new DocumentNameRequiredEventArgs());
            if (!String.IsNullOrEmpty(path))
                Save(path, async);
        }


        /// <summary>
        /// A null or empty name is ignored without any event.
        /// </summary>
        public void Save(string fileName, bool async)
        {
            if (!String.IsNullOrEmpty(fileName))
            {
                if (async)
                {
                    // Path is updated before the worker starts. Clearing undo, Saved and the
                    // Modified reset happen in DoWork on the worker thread, only after SaveCore
                    // returns. SaveCompleted comes from RunWorkerCompleted.
                    OnSaving(EventArgs.Empty);
                    Path = fileName;
                    // Progress reports from the save code reach listeners through ProgressChanged.
                    // A new worker is made for each save, so CancelSave only reaches the latest
                    // one.
                    saveBackgroundWorker = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true};
                    saveBackgroundWorker.DoWork += saveBackgroundWorker_DoWork;
                    saveBackgroundWorker.ProgressChanged += saveBackgroundWorker_ProgressChanged;
                    saveBackgroundWorker.RunWorkerCompleted += saveBackgroundWorker_RunWorkerCompleted;
                    // UpdateAddress is true for real saves. Validate writes with false, so
                    // validation copies do not change node addresses.
                    saveBackgroundWorker.RunWorkerAsync(new SaveSettings() { FileName = fileName, UpdateAddress = true});
                }
                else
                {
                    // Steps run in this order: Saving, path update, write, undo history cleared,
                    // Saved, Modified reset, SaveCompleted. If SaveCore throws, the later steps
                    // are skipped, so undo history and the Modified flag stay as they were.
                    OnSaving(EventArgs.Empty);
                    Path = fileName;
                    SaveCore(fileName, true);
                    actionManager.Clear();
                    OnSaved(EventArgs.Empty);
                    SetModified(false);
                    OnSaveCompleted(EventArgs.Empty);
                }
            }
        }

        private void saveBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnProgressChanged(e);
        }

        public void CancelSave()
        {
            if (saveBackgroundWorker.IsBusy)
                saveBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Runs whether DoWork finished, was cancelled or threw. SaveCompleted carries only
        /// EventArgs.Empty, not the worker's result.
        /// </summary>
        private void saveBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnSaveCompleted(EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the worker thread, so StatusUpdated, Saved and the PropertyChanged raised by
        /// SetModified all fire on that thread.
        /// </summary>
        private void saveBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is SaveSettings)
            {
                OnStatusUpdated(new StatusUpdatedEventArgs(LanguageDictionary.GetDictionary(LanguageContext.Instance.Culture).Translate<string>("XmlModel.SavingFile", "Text")));
                SaveSettings settings = e.Argument as SaveSettings;
                // Passing the worker lets node saving report progress and see cancellation
                // requests.
                SaveCore(settings.FileName, settings.UpdateAddress, sender as BackgroundWorker);
                // After the write, the reader is pointed at the file just written, which now holds
                // the saved content.
                Reader.Path = settings.FileName;
                this.actionManager.Clear();
                OnSaved(EventArgs.Empty);
                this.SetModified(false);
                OnStatusUpdated(new StatusUpdatedEventArgs(LanguageDictionary.GetDictionary(LanguageContext.Instance.Culture).Translate<string>("XmlModel.FileSaved", "Text")));
            }
        }

        /// <summary>
        /// Writes to a fresh temporary file named after the target plus a GUID in its 36-character
        /// text form, trying new GUIDs until the name is unused. The target is only touched once
        /// the whole document has been written, so a failed write leaves it unchanged.
        /// </summary>
        private void SaveCore(string fileName, bool updateAddresses, BackgroundWorker worker = null)
        {
            string tempFileName;
            do
            {
                tempFileName = fileName + Guid.NewGuid().ToString();
            }
            while (File.Exists(tempFileName));

            FileStream fileStream = null;
            XmlWriter xmlWriter = null;
            try
            {
                fileStream = new FileStream(tempFileName, FileMode.Create);
                // Output is indented, so the saved file's layout can differ from the original's.
                XmlWriterSettings settings = new XmlWriterSettings() { Indent = true };
                xmlWriter = XmlWriter.Create(fileStream, settings);
                // The DOCTYPE goes first because it must come before the root element in an XML
                // file.
                xmlDocument.WriteXmlDocumentType(documentType, xmlWriter);
                // These counters are static, so they are shared by every model. They are reset to
                // zero and given this document's total just before each write. With no root, the
                // cast of Root on the next line gives null, the call fails, and the catch block
                // removes the temporary file.
                BigXmlNodeInternal.NodeCount = 0;
                BigXmlNodeInternal.Total = TotalNodeCount;
                ((BigXmlNodeInternal)Root).Save(xmlWriter, xmlDocument.Reader, updateAddresses, worker);
            }
            catch (Exception)
            {
                // Closed first, since an open file cannot be deleted.
                if (xmlWriter != null)
                    xmlWriter.Close();
                if (fileStream != null)
                    fileStream.Close();
                // Removes the partial temporary file before the exception is passed on to the
                // caller.
                File.Delete(tempFileName);
                throw;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // CopyTo with overwrite set replaces an existing target, and the temporary file is
            // deleted afterwards.
            FileInfo fileInfo = new FileInfo(tempFileName);
            fileInfo.CopyTo(fileName, true);
            fileInfo.Delete();

        }

        /// <summary>
        /// Unregisters only the previous root's own DOM node, not its descendants, then reads the
        /// current root and registers it. It raises RootElementAdded and RawXmlChanged and copies
        /// the reader's total node count. Returns null, raising nothing, when the document has no
        /// root or the root is of another BigXmlNode type.
        /// </summary>
        public  virtual BigXmlNode GetRootElement()
        {
            if (root != null)
            {
                BigXmlNodeInternal rootNodeAsInternal = root as BigXmlNodeInternal;

                if (rootNodeAsInternal != null)
                    RemoveNode(rootNodeAsInternal.XmlNode);
            }

            BigXmlNodeInternal rootNode = Root as BigXmlNodeInternal;

            if (rootNode != null)
            {
                nodes.Add(rootNode.XmlNode, rootNode);
                this.OnRootElementAdded(new RootElementAddedEventArgs<BigXmlNode>(rootNode));
                this.OnRawXmlChanged(new RawXmlChangedEventArgs());
                TotalNodeCount = xmlDocument.Reader.TotalNodeCount;

                return rootNode;
            }
            else
                return null;

        }

        /// <summary>
        /// Without wholeSubtree it loads one level of children, limited to range if one is given;
        /// with it, it loads every descendant. The events carry the node exactly as passed in.
        /// </summary>
        public void ExpandNode(BigXmlNode node, string range = "", bool wholeSubtree = false)
        {
            var targetNode = CheckNode(node);
            if (!wholeSubtree)
            {
                ExpandNodePrivate(targetNode, range);
            }
            else
            {
                ExpandWithSubtree(targetNode);
            }
            this.OnNodeExpanded(new NodeExpandedEventArgs<BigXmlNode>(node));
            this.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }

        /// <summary>
        /// Loads the entire document under the root. This can mean reading every node of a large
        /// file.
        /// </summary>
        public void ExpandAll()
        {
            var targetNode = CheckNode(Root);
            ExpandWithSubtree(targetNode);
            this.OnNodeExpanded(new NodeExpandedEventArgs<BigXmlNode>(targetNode));
            this.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }
        
        /// <summary>
        /// Needs OriginalAddress, so it works only for nodes read from the file. It unregisters the
        /// loaded descendants, rereads the whole subtree at that address and swaps the fresh DOM
        /// node into the parent's DOM. The same wrapper then takes over the fresh children, so
        /// references to it stay valid, while unsaved changes below it are replaced by the file's
        /// content.
        /// </summary>
        private void ExpandWithSubtree(BigXmlNodeInternal node)
        {
            if (node.OriginalAddress != null)
            {
                RemoveNodes(node);
                var wholeSubtree = xmlDocument.Reader.GetAllFromAddress(node.OriginalAddress);
                // The root has no parent, and its DOM node is simply replaced in the wrapper.
                if (node.Parent != null)
                {
                    node.XmlNode.ParentNode.ReplaceChild(wholeSubtree.XmlNode, node.XmlNode);
                }
                node.XmlNode = wholeSubtree.XmlNode;
                node.ChildNodes.Clear();
                foreach (BigXmlNodeInternal child in wholeSubtree.ChildNodes)
                {
                    node.ChildNodes.Add(child);
                    child.SetParent(node);
                }

                // Safe to register every node again because RemoveNodes unregistered the old ones
                // first; otherwise Dictionary.Add would throw on a duplicate.
                FillNodes(node);
            }
            else
            {
                throw new InvalidOperationException("Cannot expand newly added node.");
            }
        }

        /// <summary>
        /// Re-links each child to its parent and registers the subtree depth first. Null slots are
        /// not expected here, since every child comes from a full subtree read.
        /// </summary>
        private void FillNodes(BigXmlNodeInternal parent)
        {
            foreach (BigXmlNodeInternal child in parent.ChildNodes)
            {
                FillNodes(child);
                child.SetParent(parent);
            }
            AddNode(parent.XmlNode, parent);
        }

        public void CollapseNode(BigXmlNode node)
        {
            CollapseNodePrivate(node);
            this.OnNodeCollapsed(new NodeCollapsedEventArgs<BigXmlNode>(node));
            this.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }

        /// <summary>
        /// Asks the reader for the child count of the node at the given address, taken from the
        /// file rather than from the loaded tree.
        /// </summary>
        public int GetChildCount(int[] address)
        {
            return xmlDocument.Reader.GetChildCount(address);
        }

        /// <summary>
        /// The new element is detached and marked modified. This method neither registers it in the
        /// node map nor records an action; a later AddChildNode puts it in the tree.
        /// </summary>
        public BigXmlNode CreateElement(string prefix, string name, string namespaceURI)
        {
            XmlDocument xmlDoc = xmlDocument.Reader.XmlDocument;
            XmlElement element = xmlDoc.CreateElement(prefix, name, namespaceURI);
            var node = BigXmlNodeInternal.Create(element);
            node.SetModified(true);
            return node;
        }
        public BigXmlNode CreateElement(string name)
        {
            XmlDocument xmlDoc = xmlDocument.Reader.XmlDocument;
            XmlElement element = xmlDoc.CreateElement(name);
            var node = BigXmlNodeInternal.Create(element);
            node.SetModified(true);
            return node;
        }

        /// <summary>
        /// Like CreateElement: a detached, modified wrapper that is not yet in the tree or the undo
        /// history.
        /// </summary>
        public BigXmlNode CreateTextNode(string text)
        {
            XmlDocument xmlDoc = xmlDocument.Reader.XmlDocument;
            XmlText textNode = xmlDoc.CreateTextNode(text);
            var node = BigXmlNodeInternal.Create(textNode);
            node.SetModified(true);
            return node;
        }

        /// <summary>
        /// CheckNode rejects wrappers of other types before the action is built, and recording the
        /// action in the manager carries out the rename as an undoable step.
        /// </summary>
        public void RenameElement(BigXmlNode node, string name)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            RenameElementAction action = new RenameElementAction(this, nodeInternal, name);
            actionManager.RecordAction(action);
        }

        public void RenameElement(BigXmlNode node, string localName, string namespaceUri, string prefix)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            RenameElementAction action = new RenameElementAction(this, nodeInternal, localName, namespaceUri, prefix);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Recorded as an action, so the attribute can be removed again by Undo.
        /// </summary>
        public void AddAttribute(BigXmlNode node, string name, string value)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            AddAttributeAction action = new AddAttributeAction(this, nodeInternal, name, value);
            actionManager.RecordAction(action);
        }

        public void AddAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri, string value)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            AddAttributeAction action = new AddAttributeAction(this, nodeInternal, prefix, localName, namespaceUri, value);
            actionManager.RecordAction(action);
        }

        public void RemoveAttribute(BigXmlNode node, string name)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            RemoveAttributeAction action = new RemoveAttributeAction(this, nodeInternal, name);
            actionManager.RecordAction(action);
        }

        public void RemoveAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            RemoveAttributeAction action = new RemoveAttributeAction(this, nodeInternal, prefix, localName, namespaceUri);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Serialises only the in-memory DOM, with the DOCTYPE first. Children still held as null
        /// slots are not in the DOM, so they do not appear. Returns an empty string when there is
        /// no root.
        /// </summary>
        public string GetRawXml()
        {
            if (xmlDocument.Root != null)
            {
                BigXmlNodeInternal rootNode = CheckNode(xmlDocument.Root);
                if (rootNode != null)
                {
                    StringBuilder result = new StringBuilder();
                    using (XmlTextWriter xw = new XmlTextWriter(new StringWriter(result)) { Formatting = System.Xml.Formatting.Indented })
                    {
                        xmlDocument.WriteXmlDocumentType(documentType, xw);
                        rootNode.XmlNode.WriteTo(xw);
                    }
                    return result.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// refChild may be null, because CheckNode passes null through unchanged.
        /// </summary>
        public void AddChildNode(BigXmlNode parentNode, BigXmlNode childNode, InsertMode mode, BigXmlNode refChild)
        {
            BigXmlNodeInternal parentNodeInternal = CheckNode(parentNode);
            BigXmlNodeInternal childNodeInternal = CheckNode(childNode);
            BigXmlNodeInternal refChildInternal = CheckNode(refChild);
            AddChildNodeAction action = new AddChildNodeAction(this, parentNodeInternal, childNodeInternal, mode, refChildInternal);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Returns the root as read back from the document after the action has run.
        /// </summary>
        public BigXmlNode CreateRootElement(string name)
        {
            CreateRootElementAction action = new CreateRootElementAction(this, name);
            actionManager.RecordAction(action);
            return this.Root;
        }

        public BigXmlNode CreateRootElement(string prefix, string localName, string namespaceUri)
        {
            CreateRootElementAction action = new CreateRootElementAction(this, prefix, localName, namespaceUri);
            actionManager.RecordAction(action);
            return this.Root;
        }

        /// <summary>
        /// Removing the root element of the model. Only used internally to work when adding a new XML document
        /// </summary>
        public void RemoveRootNode()
        {
            // No action here, just reinitializing the document
            this.xmlDocument.RemoveRootNode();
        }

        /// <summary>
        /// Removing only the node means re-attaching its children to the parent, so every child
        /// must be loaded (Expanded), since null placeholders cannot be moved. Unloaded children
        /// are read from the file by their position, so the parent must be fully expanded too.
        /// </summary>
        public void RemoveNode(BigXmlNode nodeToRemove, bool removeSubtree)
        {
            // The null-conditional lets the root pass this check, since it has no parent. A
            // partially expanded parent still has unloaded slots, and those cannot be shifted
            // safely.
            if (nodeToRemove.Parent?.NodeState == ExpandState.PartiallyExpanded)
            {
                throw new InvalidOperationException("Cannot remove child nodes of nodes that are not fully expanded.");
            }
            if (!removeSubtree && nodeToRemove.NodeState != ExpandState.Expanded)
            {
                throw new InvalidOperationException("Cannot remove node without its subtree if it is not fully expanded.");
            }
            // Removing the whole subtree is a single action and one undo step.
            BigXmlNodeInternal node = CheckNode(nodeToRemove);
            if (removeSubtree)
            {
                RemoveNodeAction action = new RemoveNodeAction(this, node);
                actionManager.RecordAction(action);
                return;
            }
            else
            {
                BigXmlNode parent = nodeToRemove.Parent;
                // Without its subtree a root would have to be replaced by its children, and a
                // document can have only one root element.
                if (parent == null && nodeToRemove.TotalChildCount > 1)
                    throw new InvalidOperationException("Cannot remove root node with more than one child!");


                if (parent == null && nodeToRemove.TotalChildCount <= 1)
                {
                    //Delete the root node with at most one child
                    var child = nodeToRemove.TotalChildCount > 0 ? nodeToRemove.ChildNodes[0] : null;
                    // With no child to take its place the root simply goes, as with its subtree.
                    if (child == null)
                    {
                        actionManager.RecordAction(new RemoveNodeAction(this, node));
                        return;
                    }

                    // The transaction groups the recorded action into one undo step. With
                    // IsDelayed false, each recorded action runs at once instead of waiting for
                    // the commit.
                    using (Transaction transaction = actionManager.CreateTransaction())
                    {
                        transaction.IsDelayed = false;
                        RemoveRootWithOneChildAction action = new RemoveRootWithOneChildAction(this, CheckNode(nodeToRemove));
                        actionManager.RecordAction(action);
                        return;
                    }


                }
                else
                {
                    // The children go back where the removed node stood: after its previous
                    // sibling, or first if it had none. Example: parent A, N, B with N holding c1,
                    // c2 records remove c1, remove c2, remove N, add c1 after A, add c2 after c1,
                    // giving A, c1, c2, B.
                    BigXmlNode previousSibling = nodeToRemove.Parent.GetPreviousSibling(nodeToRemove);
                    InsertMode newChildMode = InsertMode.After;
                    if (previousSibling == null)
                    {
                        newChildMode = InsertMode.First;
                    }
                    BigXmlNodeInternal parentInternal = CheckNode(parent);
                    BigXmlNodeInternal previousSiblingInternal = CheckNode(previousSibling);

                    // Copied because removing the children changes nodeToRemove.ChildNodes while
                    // it would still be enumerated.
                    List<BigXmlNode> children = nodeToRemove.ChildNodes.ToList();

                    // All the removes and adds form one transaction, so a single Undo restores the
                    // node together with its children. IsDelayed false makes each step run before
                    // the next is recorded.
                    using (Transaction transaction = actionManager.CreateTransaction())
                    {
                        transaction.IsDelayed = false;

                        foreach (var removeItem in children)
                        {

                            var subNode = CheckNode(removeItem);
                            RemoveNodeAction subAction = new RemoveNodeAction(this, subNode);
                            actionManager.RecordAction(subAction);
                        }

                        // Remove node itself after all children
                        RemoveNodeAction action = new RemoveNodeAction(this, node);
                        actionManager.RecordAction(action);

                        foreach (var child in children)
                        {
                            var childInternal = CheckNode(child);
                            AddChildNodeAction childAction = new AddChildNodeAction(this, parentInternal, childInternal, newChildMode, previousSiblingInternal);
                            actionManager.RecordAction(childAction);
                            // Each re-added child becomes the anchor for the next one, which keeps
                            // the original order of the children.
                            previousSiblingInternal = childInternal;
                            newChildMode = InsertMode.After;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the parent of the moved node is checked. A null previousSibling becomes null
        /// through CheckNode and is passed on as is.
        /// </summary>
        public void ChangeNodeOrder(BigXmlNode nodeToMove, BigXmlNode previousSibling)
        {
            if (nodeToMove.Parent?.NodeState == ExpandState.PartiallyExpanded)
            {
                throw new InvalidOperationException("Cannot change the order of child nodes of nodes that are not fully expanded.");
            }
            BigXmlNodeInternal nodeInternal = CheckNode(nodeToMove);

            BigXmlNodeInternal previousSiblingInternal = CheckNode(previousSibling);

            ChangeNodeOrderAction action = new ChangeNodeOrderAction(this, previousSiblingInternal, nodeInternal);
            actionManager.RecordAction(action);
        }


        public void ModifyTextNode(BigXmlNode node, string text)
        {
            BigXmlNodeInternal nodeInternal = CheckNode(node);

            ModifyTextNodeAction action = new ModifyTextNodeAction(this, nodeInternal, text);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Runs the XPath from the root's DOM node, so only loaded nodes can match. It raises
        /// NodesSelected with the results, or returns an empty list and raises nothing when there
        /// is no root.
        /// </summary>
        public IEnumerable<BigXmlNode> SelectNodes(string xpath)
        {
            if (Root != null)
            {
                BigXmlNodeInternal node = Root as BigXmlNodeInternal;
                if (node != null)
                {
                    List<BigXmlNode> resultNodes = SelectNodesCore(xpath, node).ToList<BigXmlNode>();
                    OnNodesSelected(new NodesSelectedEventArgs<BigXmlNode>(resultNodes));
                    return resultNodes;
                }
            }
            return new List<BigXmlNode>();
        }

        /// <summary>
        /// The XPath is evaluated relative to the given node's DOM node. Results are mapped back
        /// through the node map, and any result without a registered wrapper is left out. An
        /// invalid expression throws from XmlNode.SelectNodes.
        /// </summary>
        public IList<BigXmlNodeInternal> SelectNodesCore(string xpath, BigXmlNodeInternal node)
        {
            List<BigXmlNodeInternal> result = new List<BigXmlNodeInternal>();
            XmlNodeList nodeList = node.XmlNode.SelectNodes(xpath);
            if (nodeList != null)
            {

                foreach (XmlNode xmlNode in nodeList)
                {
                    BigXmlNodeInternal internalNode;
                    if (nodes.TryGetValue(xmlNode, out internalNode))
                    {
                        result.Add(internalNode);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Only the current parent of the subtree must be fully expanded. The new parent and the
        /// reference node are not checked here.
        /// </summary>
        public void MoveSubtree(BigXmlNode subtreeToMove, BigXmlNode newParent, InsertMode insertMode, BigXmlNode referenceNode)
        {
            if (subtreeToMove.Parent?.NodeState == ExpandState.PartiallyExpanded)
            {
                throw new InvalidOperationException("Cannot move child nodes of nodes that are not fully expanded.");
            }
            BigXmlNodeInternal subtree = CheckNode(subtreeToMove);
            BigXmlNodeInternal parent = CheckNode(newParent);
            BigXmlNodeInternal reference = CheckNode(referenceNode);

            MoveSubtreeAction action = new MoveSubtreeAction(this, subtree, parent, insertMode, reference);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Copying leaves the source in place, so no expansion check is made here.
        /// </summary>
        public void CopySubtree(BigXmlNode subtreeToCopy, BigXmlNode destination, InsertMode insertMode, BigXmlNode referenceNode)
        {
            BigXmlNodeInternal subtree = CheckNode(subtreeToCopy);
            BigXmlNodeInternal parent = CheckNode(destination);
            BigXmlNodeInternal reference = CheckNode(referenceNode);

            CopySubtreeAction action = new CopySubtreeAction(this, subtree, parent, insertMode, reference);
            actionManager.RecordAction(action);
        }

        /// <summary>
        /// Attributes are compared on prefix, local name, namespace and value, so a changed value
        /// becomes a remove plus an add. Example: old a=1, b=2 and new a=1, b=3 gives remove b,
        /// then add b=3. All steps form one undo step; if any step throws, the transaction is
        /// rolled back and the exception passed on.
        /// </summary>
        public void UpdateAttributes(BigXmlNode element, IDictionary<string, IBigXmlAttribute> attributes)
        {
            if (attributes == null)
                throw new ArgumentNullException("simpleTypes");

            BigXmlNodeInternal nodeInternal = CheckNode(element);
            var oldAttributes = nodeInternal.Attributes;

            IEqualityComparer<IBigXmlAttribute> comparer = new LambdaComparer<IBigXmlAttribute>((a, b) => a.LocalName == b.LocalName && a.Prefix == b.Prefix && a.NamespaceURI == b.NamespaceURI && a.Value == b.Value);

            // Materialised with ToList before any remove runs, so the list does not shift while
            // attributes are being removed.
            var attributesToRemove = oldAttributes.Values.Where(x => !attributes.Values.Contains(x, comparer)).ToList();
            var attributesToAdd = attributes.Values.Where(x => !oldAttributes.Values.Contains(x, comparer));

            using (Transaction transaction = actionManager.CreateTransaction())
            {
                transaction.IsDelayed = false;

                foreach (var item in attributesToRemove)
                {
                    try
                    {
                        RemoveAttributeAction attributeRemove = new RemoveAttributeAction(this, nodeInternal, item.Prefix, item.LocalName, item.NamespaceURI);
                        actionManager.RecordAction(attributeRemove);
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }

                foreach (var attribute in attributesToAdd)
                {
                    try
                    {
                        AddAttributeAction attributeAction = new AddAttributeAction(this, nodeInternal, attribute.Prefix, attribute.LocalName, attribute.NamespaceURI, attribute.Value);
                        actionManager.RecordAction(attributeAction);
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }

            // Raised once after the whole transaction, not for each attribute.
            this.OnRawXmlChanged(new RawXmlChangedEventArgs());
        }
        #endregion

        #region "Members of IXmlModel"

        /// <summary>
        /// Does nothing when there is nothing to undo.
        /// </summary>
        public void Undo()
        {
            if (actionManager.CanUndo)
            {
                actionManager.Undo();
            }
        }

        /// <summary>
        /// Does nothing when there is nothing to redo; RawXmlChanged is raised only when a step was
        /// actually redone.
        /// </summary>
        public void Redo()
        {
            if (actionManager.CanRedo)
            {
                actionManager.Redo();
                this.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
        }

        /// <summary>
        /// Lets callers group their own edits into one undo step. The false argument asks for a
        /// transaction whose actions run as they are recorded, not when it is committed.
        /// </summary>
        public ITransaction BeginTransaction()
        {
            return actionManager.CreateTransaction(false);
        }

        #endregion

        #region "Members of IXmlModelWithNotifications"

        public event EventHandler<NodeExpandedEventArgs<BigXmlNode>> NodeExpanded;

        public event EventHandler<NodeCollapsedEventArgs<BigXmlNode>> NodeCollapsed;

        public event EventHandler<RawXmlChangedEventArgs> RawXmlChanged;

        public event EventHandler<DocumentNameRequiredEventArgs> DocumentNameRequired;

        public event EventHandler<NodeUpdatedEventArgs<BigXmlNode>> NodeUpdated;

        public event EventHandler<SubtreeUpdatedEventArgs<BigXmlNode>> SubtreeUpdated;

        public event EventHandler<NodeAddedEventArgs<BigXmlNode>> NodeAdded;

        public event EventHandler<RootElementAddedEventArgs<BigXmlNode>> RootElementAdded;

        public event EventHandler<NodeRemovedEventArgs<BigXmlNode>> NodeRemoved;

        public event EventHandler<AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute>> AttributeAdded;

        public event EventHandler<AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute>> AttributeRemoved;

        public event EventHandler<EventArgs> Closing;

        public event EventHandler<EventArgs> Closed;

        public event EventHandler<EventArgs> Saving;

        public event EventHandler<EventArgs> Saved;

        public event EventHandler<ValidationEventArgs> Validating;

        public event EventHandler<StatusUpdatedEventArgs> StatusUpdated;

        public event EventHandler<RunWorkerCompletedEventArgs> ValidateXsdCompleted;

        public event EventHandler<RunWorkerCompletedEventArgs> ValidateDtdCompleted;

        public event EventHandler<NodesSelectedEventArgs<BigXmlNode>> NodesSelected;

        public event EventHandler<RootElementChangedEventArgs> RootElementChanged;

        /// <summary>
        /// Implementation of the INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Progress of the file saving has changed
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Saving has ended (can be async)
        /// </summary>
        public event EventHandler SaveCompleted;

        /// <summary>
        /// Each On method copies the delegate to a local first, so an unsubscribe between the null
        /// check and the call cannot leave it null.
        /// </summary>
        public virtual void OnNodeExpanded(NodeExpandedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodeExpandedEventArgs<BigXmlNode>> handler = NodeExpanded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnNodeCollapsed(NodeCollapsedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodeCollapsedEventArgs<BigXmlNode>> handler = NodeCollapsed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnRawXmlChanged(RawXmlChangedEventArgs e)
        {
            EventHandler<RawXmlChangedEventArgs> handler = RawXmlChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnDocumentNameRequired(DocumentNameRequiredEventArgs e)
        {
            EventHandler<DocumentNameRequiredEventArgs> handler = DocumentNameRequired;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnNodeUpdated(NodeUpdatedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodeUpdatedEventArgs<BigXmlNode>> handler = NodeUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        public virtual void OnNodeAdded(NodeAddedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodeAddedEventArgs<BigXmlNode>> handler = NodeAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnRootElementAdded(RootElementAddedEventArgs<BigXmlNode> e)
        {
            EventHandler<RootElementAddedEventArgs<BigXmlNode>> handler = RootElementAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnNodeRemoved(NodeRemovedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodeRemovedEventArgs<BigXmlNode>> handler = NodeRemoved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnAttributeAdded(AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute> e)
        {
            EventHandler<AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute>> handler = AttributeAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnAttributeRemoved(AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute> e)
        {
            EventHandler<AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute>> handler = AttributeRemoved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnClosing(EventArgs e)
        {
            EventHandler<EventArgs> handler = Closing;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnClosed(EventArgs e)
        {
            EventHandler<EventArgs> handler = Closed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnSaving(EventArgs e)
        {
            EventHandler<EventArgs> handler = Saving;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnSaved(EventArgs e)
        {
            EventHandler<EventArgs> handler = Saved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// During asynchronous validation this is called from the worker thread, once for each
        /// error or warning the reader finds.
        /// </summary>
        public virtual void OnValidating(ValidationEventArgs e)
        {
            EventHandler<ValidationEventArgs> handler = Validating;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnStatusUpdated(StatusUpdatedEventArgs e)
        {
            EventHandler<StatusUpdatedEventArgs> handler = StatusUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnNodesSelected(NodesSelectedEventArgs<BigXmlNode> e)
        {
            EventHandler<NodesSelectedEventArgs<BigXmlNode>> handler = NodesSelected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnSubtreeUpdated(SubtreeUpdatedEventArgs<BigXmlNode> e)
        {
            EventHandler<SubtreeUpdatedEventArgs<BigXmlNode>> handler = SubtreeUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Used by the Modified, Path, Root and Mode setters.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            EventHandler<ProgressChangedEventArgs> handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raised by both the inline save and the worker's completion handler.
        /// </summary>
        public virtual void OnSaveCompleted(EventArgs e)
        {
            EventHandler handler = SaveCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public virtual void OnRootElementChanged(RootElementChangedEventArgs e)
        {
            EventHandler<RootElementChangedEventArgs> handler = RootElementChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Count taken from the reader for the node at the given address, independent of what is
        /// loaded.
        /// </summary>
        public int CountNodes(int[] address)
        {
            return xmlDocument.Reader.CountNodes(address);
        }

        public void SetModified(bool modified)
        {
            Modified = modified;
        }

        /// <summary>
        /// Rebuilds the node map from the cached root field, not from the Root getter, so it
        /// reflects the root as last read.
        /// </summary>
        public void SyncNodes()
        {
            this.Nodes.Clear();
            AddNodeWithChildren(this.root as BigXmlNodeInternal);
        }

        /// <summary>
        /// Bundles the two values the save worker needs into its single argument.
        /// </summary>
        private class SaveSettings
        {
            public string FileName { get; set; }
            public bool UpdateAddress { get; set; }

        }
        #region "Private methods"

        /// <summary>
        /// Writes the fields directly, so no PropertyChanged is raised for Path. Members that use
        /// the document need Open again afterwards.
        /// </summary>
        protected void OnClose()
        {
            xmlDocument = null;
            path = String.Empty;
        }

        /// <summary>
        /// Adapts the model's OnValidating(ValidationEventArgs) to the ValidationEventHandler
        /// signature that XmlReaderSettings expects.
        /// </summary>
        protected void OnValidating(object sender, ValidationEventArgs e)
        {
            OnValidating(e);
        }

        /// <summary>
        /// Passes the worker's completion data through unchanged, so listeners can read Cancelled
        /// and Error.
        /// </summary>
        private void OnValidateXsdAsyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EventHandler<RunWorkerCompletedEventArgs> handler = ValidateXsdCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// After validation the handler is detached from the settings. Removing a new delegate
        /// instance works because delegates compare by target and method.
        /// </summary>
        private void DoValidateXsdAsync(object sender, DoWorkEventArgs e)
        {
            XmlReaderSettings settings = e.Argument as XmlReaderSettings;
            if (settings != null)
            {
                Validate(settings, sender as BackgroundWorker, e);
                settings.ValidationEventHandler -= new ValidationEventHandler(OnValidating);
            }
        }

        private void OnValidateDtdAsyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EventHandler<RunWorkerCompletedEventArgs> handler = ValidateDtdCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void DoValidateDtdAsync(object sender, DoWorkEventArgs e)
        {
            XmlReaderSettings settings = e.Argument as XmlReaderSettings;
            if (settings != null)
            {
                Validate(settings, sender as BackgroundWorker, e);
                settings.ValidationEventHandler -= new ValidationEventHandler(OnValidating);
            }
        }
        /// <summary>
        /// Writes the current document to a temporary file beside path and reads it to the end
        /// through the validating reader; findings arrive through the settings' handler. For a new
        /// document the path is empty, so the temporary name is just a GUID in the working
        /// directory. The file is deleted in the finally block, even when reading throws.
        /// </summary>
        private void Validate(XmlReaderSettings settings, BackgroundWorker worker, DoWorkEventArgs e)
        {
            string tempFileName = path + Guid.NewGuid();
            int counter = 0;
            try
            {
                SaveCore(tempFileName, false);
                using (XmlReader reader = XmlReader.Create(tempFileName, settings))
                {
                    while (reader.Read())
                    {
                        // Only a worker can request cancellation; for the inline call both worker
                        // and e are null, and this branch never runs.
                        if (worker != null && worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        counter++;
                        // Every 10 reads the thread pauses: 5 ms for XSD, and Sleep(0) for DTD,
                        // which only yields the time slice. For 1,000 nodes that means 100 pauses,
                        // adding at least about half a second to XSD validation.
                        if (counter == 10)
                        {
                            System.Threading.Thread.Sleep(settings.ValidationType == ValidationType.DTD ? 0 : 5);
                            counter = 0;
                        }
                    }
                }
            }
            finally
            {
                File.Delete(tempFileName);
            }
        }

        private void ExpandNodePrivate(BigXmlNodeInternal node, string range = "")
        {
            int[] address = node.Address;
            if (node.OriginalAddress != null && node.Address.SequenceEqual(node.OriginalAddress))
                address = node.Address;
            else if (node.OriginalAddress != null && !node.Address.SequenceEqual(node.OriginalAddress))
                address = node.OriginalAddress;

            // With no range, every child is requested: four children give 1, 2, 3, 4. Otherwise
            // the string is turned into child indices by ParseRange.
            int totalChildCount = node.TotalChildCount;
            IEnumerable<int> parsedRange;
            if (String.IsNullOrEmpty(range))
                parsedRange = Enumerable.Range(1, totalChildCount);
            else
                parsedRange = range.ParseRange();
            if (node.OriginalAddress != null)
            {
                // Loads the requested children into fresh slots. Null entries stay as
                // placeholders, and loaded ones are registered, appended to the DOM, linked to the
                // parent and marked unmodified. The node's own Modified flag is saved and restored
                // around the load, so loading from the file does not leave it marked as changed.
                if (node.NodeState == ExpandState.Collapsed)
                {
                    var modified = node.Modified;
                    IEnumerable<BigXmlNodeInternal> childNodes = xmlDocument.GetChildNodes(node, parsedRange);
                    node.ChildNodes.Clear();
                    foreach (var child in childNodes)
                    {
                        node.ChildNodes.Add(child);
                        if (child != null)
                        {
                            AddNode(child.XmlNode, child);
                            node.XmlNode.AppendChild(child.XmlNode);
                            child.SetParent(node);
                            child.SetModified(false);
                        }
                    }
                    node.SetModified(modified);
                }
                else if (node.NodeState == ExpandState.PartiallyExpanded)
                {
                    // Only indices not already loaded are fetched: with 1 and 2 loaded and 1 to 4
                    // requested, just 3 and 4 are read.
                    var expanded = node.ExpandedRange;
                    parsedRange = parsedRange.Except(expanded);
                    IEnumerable<BigXmlNodeInternal> childNodes = xmlDocument.GetChildNodes(node, parsedRange);
                    // Each non-null entry at position i of the returned sequence goes into
                    // ChildNodes slot i, so the sequence must line up with the child slots by
                    // index.
                    for (int i = 0; i < childNodes.Count(); i++)
                    {
                        var child = childNodes.ElementAt(i);
                        if (child != null)
                        {
                            AddNode(child.XmlNode, child);
                            node.ChildNodes[i] = child;
                            child.SetParent(node);
                            child.SetModified(false);
                        }
                    }
                    // The new children were appended at the end of the DOM node; appending every
                    // loaded child again in slot order restores document order.
                    foreach (var child in node.ChildNodes.Where(x => x != null))
                        node.XmlNode.AppendChild(((BigXmlNodeInternal)child).XmlNode);
                }
                else
                {
                    // A fully expanded node has nothing left to load.
                    throw new InvalidOperationException("This node has already been expanded.");
                }
            }
            else
            {
                // A node created in the editor has no place in the file to read children from.
                throw new InvalidOperationException("Cannot expand newly created nodes.");
            }
        }

        /// <summary>
        /// Refuses when CanCollapse reports a modified descendant, since dropping it would lose the
        /// change. Each loaded child is unlinked, unregistered with its descendants and taken out
        /// of the DOM. ChildNodes is then refilled with as many nulls as it had entries, so three
        /// children with two loaded leave three null slots and the child count stays known.
        /// </summary>
        private void CollapseNodePrivate(BigXmlNode node)
        {
            if (!node.CanCollapse())
            {
                throw new InvalidOperationException("There is modified child node, cannot collapse. Save the document before.");
            }
            BigXmlNodeInternal nodeInternal = CheckNode(node);
            foreach (var item in nodeInternal.ChildNodes)
            {
                if (item != null)
                {
                    BigXmlNodeInternal child = CheckNode(item);
                    child.SetParent(null);
                    RemoveNodes(child);
                    nodeInternal.XmlNode.RemoveChild(child.XmlNode);
                }
            }
            int count = node.ChildNodes.Count;
            node.ChildNodes.Clear();
            for (int i = 0; i < count; i++)
            {
                node.ChildNodes.Add(null);
            }
        }

        /// <summary>
        /// Unregisters a loaded subtree from the node map, children before parent, skipping null
        /// slots. The DOM itself is left untouched.
        /// </summary>
        private void RemoveNodes(BigXmlNodeInternal parent)
        {
            foreach (var child in parent.ChildNodes.Where(x => !(x is null)))
            {
                RemoveNodes((BigXmlNodeInternal)child);
            }
            RemoveNode(parent.XmlNode);
        }

        /// <summary>
        /// Null passes through as null, so optional reference nodes can be given as null. Any other
        /// BigXmlNode implementation is rejected with ArgumentException before its cast.
        /// </summary>
        private static BigXmlNodeInternal CheckNode(BigXmlNode node)
        {
            if (node == null)
                return null;

            if (!(node is BigXmlNodeInternal))
            {
                throw new ArgumentException("Current node instance wasn't created in this xmlModel.");
            }
            return (BigXmlNodeInternal)node;
        }
        #endregion
    }
}
