/*
 * Exercises the controller's editing operations on a small sample document, checking each edit
 * through the raw XML it writes and through undo and redo. Every test gets a fresh fixture: the
 * constructor opens the sample through the TestFiles helper, takes the root element and expands
 * the whole tree, so Child indexes reach every child of the root. Raw flattens the output into one
 * line that can be compared with literal strings. AssertUndoRedo checks that one undo returns
 * exactly to Sample and one redo brings the edit back. Later tests cover refused edits, events,
 * partial expansion and replacing the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using XmlStudio.Controllers;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using XmlStudio.Models;

namespace XmlStudio.Tests
{
    public class EditingTests : IDisposable
    {
        /// <summary>
        /// The root carries attribute a and three children: x holding y with text, an empty b, and
        /// c with text. Child(0), Child(1) and Child(2) are therefore x, b and c until an edit
        /// shifts them.
        /// </summary>
        private const string Sample = "<root a=\"1\"><x><y>t</y></x><b /><c>text</c></root>";

        /// <summary>
        /// Owns the folder and files this fixture writes, and is disposed along with it.
        /// </summary>
        private readonly TestFiles files = new TestFiles();
        private readonly IController controller;
        private readonly IXmlModel model;
        private readonly BigXmlNode root;

        public EditingTests()
        {
            // The model comes back through the out parameter; the test then drives edits through
            // the controller and reads state and events from the paired model.
            controller = files.OpenXml(Sample, out model);
            root = controller.GetRootElement();
            // Loads every node, so tests can index ChildNodes at any depth; some tests later
            // collapse or partly expand on purpose.
            controller.ExpandAll();
        }

        public void Dispose()
        {
            files.Dispose();
        }

        /// <summary>
        /// Splits on line feeds and trims each line, which also drops carriage returns and
        /// indentation, then joins everything. The regex turns an element written as an empty pair
        /// of tags into the self-closing form, so &lt;b n="v"&gt;&lt;/b&gt; becomes &lt;b n="v"
        /// /&gt;. As a result, the expected strings match either way.
        /// </summary>
        private string Raw()
        {
            // An element emptied again by an undo is written with an end tag.
            return Regex.Replace(string.Concat(controller.GetRawXml().Split('\n').Select(l => l.Trim())), "<([^ >]+)([^>]*)></\\1>", "<$1$2 />");
        }

        /// <summary>
        /// Reads the root's ChildNodes afresh on each call, so the index follows insertions,
        /// removals and reorders made earlier in the test.
        /// </summary>
        private BigXmlNode Child(int index)
        {
            return root.ChildNodes[index];
        }

        /// <summary>
        /// The edit shows in the raw XML, Undo brings the original back, Redo the edit again.
        /// </summary>
        private void AssertUndoRedo(string edited)
        {
            // After one Undo the raw XML must equal Sample exactly. Callers that made other edits
            // first must undo them beforehand, or this comparison fails.
            Assert.Equal(edited, Raw());
            Assert.True(model.CanUndo);
            controller.Undo();
            Assert.Equal(Sample, Raw());
            Assert.True(model.CanRedo);
            controller.Redo();
            Assert.Equal(edited, Raw());
        }

        [Fact]
        public void RenameElement()
        {
            // Renames b with no namespace, then renames c into urn:n under prefix p; the reported
            // Name is then prefix:local.
            controller.RenameElement(Child(1), "bb");
            controller.RenameElement(Child(2), "cc", "urn:n", "p");
            Assert.Equal("p:cc", Child(2).Name);
            Assert.Equal("urn:n", Child(2).NamespaceURI);
            // Undoes only the second rename, leaving the b rename as the single step
            // AssertUndoRedo rolls back to Sample.
            controller.Undo();
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><bb /><c>text</c></root>");
        }

        [Fact]
        public void AddAndRemoveAttributes()
        {
            // The three-argument overload adds an attribute with no namespace; the five-argument
            // one below takes prefix, local name, namespace and value, and also writes the xmlns:p
            // declaration.
            controller.AddAttribute(Child(1), "n", "v");
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b n=\"v\" /><c>text</c></root>");
            // Each Undo between cases returns the document to Sample, which the next
            // AssertUndoRedo needs.
            controller.Undo();
            controller.AddAttribute(Child(1), "p", "n", "urn:n", "v");
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b p:n=\"v\" xmlns:p=\"urn:n\" /><c>text</c></root>");
            controller.Undo();
            controller.RemoveAttribute(root, "a");
            AssertUndoRedo("<root><x><y>t</y></x><b /><c>text</c></root>");
            controller.Undo();
            // With empty prefix and namespace, the four-argument overload removes the same
            // unqualified attribute as the two-argument one.
            controller.RemoveAttribute(root, "", "a", "");
            AssertUndoRedo("<root><x><y>t</y></x><b /><c>text</c></root>");
        }

        [Fact]
        public void UpdateAttributesIsOneUndoStep()
        {
            // The two additions are separate undo steps. Against the dictionary below, the update
            // changes a to 2, keeps k, drops r and adds n.
            controller.AddAttribute(root, "k", "keep");
            controller.AddAttribute(root, "r", "gone");
            var attributes = new Dictionary<string, IBigXmlAttribute>
            {
                { "a", new BigXmlAttribute("a", "2") },
                { "k", new BigXmlAttribute("k", "keep") },
                { "n", new BigXmlAttribute("n", "new") }
            };

            // A single Undo after the update restores a=1 and brings r back while removing n. The
            // whole replacement is therefore one undo entry, and the two earlier AddAttribute
            // steps stay beneath it.
            controller.UpdateAttributes(root, attributes);

            Assert.Equal("a=2 k=keep n=new", Attributes(root));
            controller.Undo();
            Assert.Equal("a=1 k=keep r=gone", Attributes(root));
            controller.Redo();
            Assert.Equal("a=2 k=keep n=new", Attributes(root));
        }

        private static string Attributes(BigXmlNode node)
        {
            // Sorting the name=value pairs makes the comparison independent of the order the model
            // keeps attributes in.
            return string.Join(" ", node.Attributes.Values.Select(a => a.Name + "=" + a.Value).OrderBy(a => a));
        }

        [Fact]
        public void AddChildElementInEveryMode()
        {
            var attributes = new Dictionary<string, IBigXmlAttribute> { { "n", new BigXmlAttribute("n", "v") } };
            // The arguments are parent, prefix, namespace, local name, attributes, insert mode and
            // reference node. First and Last take no reference node, so null is passed.
            controller.AddChildElement(root, null, null, "first", attributes, InsertMode.First, null);
            AssertUndoRedo("<root a=\"1\"><first n=\"v\" /><x><y>t</y></x><b /><c>text</c></root>");
            // Addresses are one-based position paths, starting at 1 for the root. After the
            // insert, c moves from slot 3 to slot 4, so Child(3) reports 1,4.
            Assert.Equal(new[] { 1, 1 }, Child(0).Address);
            Assert.Equal(new[] { 1, 4 }, Child(3).Address);
            // After the first insert, Child(2) is b, so "before" lands ahead of b. Child(2) is
            // then "before" itself, so "after" follows it, giving first, x, before, after, b, c.
            controller.AddChildElement(root, null, null, "before", attributes, InsertMode.Before, Child(2));
            controller.AddChildElement(root, null, null, "after", new Dictionary<string, IBigXmlAttribute>(), InsertMode.After, Child(2));
            // Child(5) is c. Last appends after its existing text, and the prefixed element
            // carries its own xmlns:p declaration.
            controller.AddChildElement(Child(5), "p", "urn:n", "last", new Dictionary<string, IBigXmlAttribute>(), InsertMode.Last, null);
            Assert.Equal("<root a=\"1\"><first n=\"v\" /><x><y>t</y></x><before n=\"v\" /><after /><b /><c>text<p:last xmlns:p=\"urn:n\" /></c></root>", Raw());
            // Four undos reverse the four inserts, because AssertUndoRedo left the first insert
            // redone.
            controller.Undo();
            controller.Undo();
            controller.Undo();
            controller.Undo();
            Assert.Equal(Sample, Raw());
        }

        [Fact]
        public void AddChildTextNode()
        {
            // Adds text into the empty element b, turning <b /> into <b>hello</b>.
            controller.AddChildTextNode(Child(1), "hello", InsertMode.Last, null);
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b>hello</b><c>text</c></root>");
        }

        [Fact]
        public void CreateDetachedNodes()
        {
            // The arguments are prefix, local name and namespace. The created nodes have no parent
            // and leave the document unchanged, as the checks below show.
            BigXmlNode element = controller.CreateElement("p", "e", "urn:n");
            BigXmlNode text = controller.CreateTextNode("t");
            Assert.Equal("p:e", element.Name);
            Assert.Null(element.Parent);
            Assert.Equal(System.Xml.XmlNodeType.Text, text.NodeType);
            Assert.Equal(Sample, Raw());
            // Attaching the detached node through the model directly still records an undo step,
            // as AssertUndoRedo proves.
            model.AddChildNode(Child(1), text, InsertMode.Last, null);
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b>t</b><c>text</c></root>");
        }

        [Fact]
        public void RemoveNodeWithAndWithoutSubtree()
        {
            // With true, x goes together with its subtree. With false, only x goes, and its child
            // y takes x's place under the root.
            controller.RemoveNode(Child(0), true);
            AssertUndoRedo("<root a=\"1\"><b /><c>text</c></root>");
            controller.Undo();
            controller.RemoveNode(Child(0), false);
            AssertUndoRedo("<root a=\"1\"><y>t</y><b /><c>text</c></root>");
        }

        [Fact]
        public void ChangeNodeOrder()
        {
            // The second argument is the sibling to follow: placing c after x gives x, c, b. With
            // null the node moves to the front, so b goes ahead of x.
            controller.ChangeNodeOrder(Child(2), Child(0));
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><c>text</c><b /></root>");
            controller.Undo();
            controller.ChangeNodeOrder(Child(1), null);
            AssertUndoRedo("<root a=\"1\"><b /><x><y>t</y></x><c>text</c></root>");
        }

        [Fact]
        public void ModifyTextNode()
        {
            // The only child of c is its text node, whose value is replaced.
            controller.ModifyTextNode(Child(2).ChildNodes[0], "changed");
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b /><c>changed</c></root>");
        }

        [Fact]
        public void MoveAndCopySubtree()
        {
            // Moving x to the end of b takes it out of the root. Copying, by contrast, leaves x in
            // place and puts a duplicate ahead of c's text.
            controller.MoveSubtree(Child(0), Child(1), InsertMode.Last, null);
            AssertUndoRedo("<root a=\"1\"><b><x><y>t</y></x></b><c>text</c></root>");
            controller.Undo();
            controller.CopySubtree(Child(0), Child(2), InsertMode.First, null);
            AssertUndoRedo("<root a=\"1\"><x><y>t</y></x><b /><c><x><y>t</y></x>text</c></root>");
            // The copied y gets an address from its new place: c is 1,3, the copy of x is 1,3,1
            // and its y is 1,3,1,1.
            Assert.Equal(new[] { 1, 3, 1, 1 }, Child(2).ChildNodes[0].ChildNodes[0].Address);
        }

        [Fact]
        public void SetAndRemoveDocumentType()
        {
            // With only the system identifier given, the doctype is written as SYSTEM "doc.dtd"
            // ahead of the root element.
            controller.SetDocumentType("root", null, "doc.dtd", null);
            AssertUndoRedo("<!DOCTYPE root SYSTEM \"doc.dtd\">" + Sample);
            controller.Undo();
            controller.SetDocumentType("root", null, "doc.dtd", null);
            // Removing the doctype is its own undo step: one Undo after the removal brings the
            // doctype back rather than going further.
            controller.RemoveDocumentType();
            Assert.Equal(Sample, Raw());
            controller.Undo();
            Assert.StartsWith("<!DOCTYPE", Raw());
        }

        [Fact]
        public void CloseRaisesClosingThenClosed()
        {
            var events = new List<string>();
            // Closing still sees the path of the opened doc.xml. By the time Closed is raised,
            // Path is empty or null, so the concatenation ends at the colon.
            model.Closing += (s, e) => events.Add("closing:" + model.Path);
            model.Closed += (s, e) => events.Add("closed:" + model.Path);
            model.Close();
            Assert.Equal(new[] { "closing:" + Path.Combine(files.Folder, "doc.xml"), "closed:" }, events);
        }

        [Fact]
        public void CreateRootElementOfANewDocument()
        {
            // A model with no file and no root produces an empty string as its raw XML.
            IXmlModel newModel = ModelFactory.CreateXmlModel();
            IController newController = ControllerFactory.CreateController(newModel, null);

            newController.CreateRootElement("r");
            Assert.Equal("<r />", newController.GetRawXml());
            newController.Undo();
            Assert.Equal(string.Empty, newController.GetRawXml());
            newController.Redo();
            Assert.Equal("<r />", newController.GetRawXml());
            newController.Undo();

            // The three-argument overload takes prefix, local name and namespace, and declares the
            // prefix on the new root.
            newController.CreateRootElement("p", "r", "urn:n");
            Assert.Equal("<p:r xmlns:p=\"urn:n\" />", newController.GetRawXml());
            newController.Undo();

            // An attribute in its own namespace gets a declaration too. In the output, the
            // attributes come first, then xmlns:q, then the root's xmlns:p.
            newController.CreateRootElement("p", "r", "urn:n", new IBigXmlAttribute[] { new BigXmlAttribute("a", "1"), new BigXmlAttribute("q", "b", "urn:q", "2") });
            Assert.Equal("<p:r a=\"1\" q:b=\"2\" xmlns:q=\"urn:q\" xmlns:p=\"urn:n\" />", newController.GetRawXml());
            newController.Undo();
            Assert.Equal(string.Empty, newController.GetRawXml());
        }

        [Fact]
        public void RemoveRootWithOneChild()
        {
            // After b is removed, c slides to index 1, so the same call removes c and leaves x as
            // the root's only child.
            controller.RemoveNode(Child(1), true);
            controller.RemoveNode(Child(1), true);
            BigXmlNode x = Child(0);
            // Removing the root without its subtree promotes its single child, and the very same
            // node object becomes the new root. Undo reattaches x under the old root.
            controller.RemoveNode(root, false);
            Assert.Equal("<x><y>t</y></x>", Raw());
            Assert.Same(x, controller.GetRootElement());
            controller.Undo();
            Assert.Equal("<root a=\"1\"><x><y>t</y></x></root>", Raw());
            Assert.Same(root, x.Parent);
            controller.Redo();
            Assert.Equal("<x><y>t</y></x>", Raw());

            // Removing the root with its subtree empties the document, so a new root can be
            // created. Removing a childless root without its subtree then leaves empty raw XML,
            // which Undo reverses.
            controller.RemoveNode(x, true);
            controller.CreateRootElement("empty");
            controller.RemoveNode(controller.GetRootElement(), false);
            Assert.Equal(string.Empty, controller.GetRawXml());
            controller.Undo();
            Assert.Equal("<empty />", Raw());
        }

        [Fact]
        public void EditsThatAreRefused()
        {
            // The root has three children, so removing it alone would leave more than one
            // top-level element, and the call is refused.
            Assert.Throws<InvalidOperationException>(() => controller.RemoveNode(root, false));

            // Once y holds an edit, collapsing its ancestor x is refused.
            controller.AddAttribute(Child(0).ChildNodes[0], "n", "v");
            Assert.Throws<InvalidOperationException>(() => controller.CollapseNode(Child(0)));

            // c holds no edit, so it collapses. While collapsed, it can be neither removed without
            // its subtree nor given a text child.
            controller.CollapseNode(Child(2));
            Assert.Throws<InvalidOperationException>(() => controller.RemoveNode(Child(2), false));
            Assert.Throws<InvalidOperationException>(() => controller.AddChildTextNode(Child(2), "t", InsertMode.Last, null));
            // The collapsed c is written without its content, and the edit on y is kept.
            Assert.Equal("<root a=\"1\"><x><y n=\"v\">t</y></x><b /><c /></root>", Raw());
        }

        [Fact]
        public void FailingUpdateAttributesRollsBack()
        {
            // "bad name" contains a space, which is not allowed in an XML name, so adding this
            // attribute fails.
            var attributes = new Dictionary<string, IBigXmlAttribute>
            {
                { "n", new BigXmlAttribute("n", "v") },
                { "bad", new BigXmlAttribute("bad name", "v") }
            };

            // The exception type is left open; only the effect on the document is checked below.
            Assert.ThrowsAny<Exception>(() => controller.AddChildElement(root, null, null, "e", attributes, InsertMode.First, null));

            // The element stays inserted with neither attribute, and one Undo removes it, so the
            // failed call still leaves exactly one undo step.
            Assert.Equal("<root a=\"1\"><e /><x><y>t</y></x><b /><c>text</c></root>", Raw());
            controller.Undo();
            Assert.Equal(Sample, Raw());
        }

        [Fact]
        public void EditsRaiseEventsWithTheirNodes()
        {
            var events = new List<string>();
            model.NodeAdded += (s, e) => events.Add("added " + e.AddedNode.Name + " to " + e.Parent.Name);
            model.NodeRemoved += (s, e) => events.Add("removed " + e.RemovedNode.Name);
            model.AttributeAdded += (s, e) => events.Add("attribute added " + e.Attribute.Name + " to " + e.Node.Name);
            model.AttributeRemoved += (s, e) => events.Add("attribute removed " + e.Attribute.Name + " from " + e.Node.Name);
            model.RootElementChanged += (s, e) => events.Add("root " + e.NewRoot.Name);
            int rawChanges = 0;
            model.RawXmlChanged += (s, e) => rawChanges++;

            // Adding an element with an attribute raises NodeAdded for the element first, then
            // AttributeAdded for its attribute.
            controller.AddChildElement(Child(1), null, null, "n", new Dictionary<string, IBigXmlAttribute> { { "a", new BigXmlAttribute("a", "1") } }, InsertMode.Last, null);
            controller.RemoveAttribute(root, "a");
            // The second call removes c, which has moved into index 1.
            controller.RemoveNode(Child(1), true);
            controller.RemoveNode(Child(1), true);
            // Removing the root without its subtree raises RootElementChanged with x as the new
            // root, and no NodeRemoved for the old root.
            controller.RemoveNode(root, false);

            Assert.Equal(new[] { "added n to b", "attribute added a to n", "attribute removed a from root", "removed b", "removed c", "root x" }, events);
            // Five calls must produce at least six raw-XML notifications; only a lower bound is
            // checked.
            Assert.True(rawChanges >= 6);
        }

        [Fact]
        public void CopySubtreeHoldingNewAndUnloadedNodes()
        {
            controller.AddChildElement(Child(1), null, null, "new", new Dictionary<string, IBigXmlAttribute>(), InsertMode.Last, null);
            // The copy of b carries the element just added, which exists only in memory.
            controller.CopySubtree(Child(1), Child(2), InsertMode.Last, null);
            Assert.Equal("<root a=\"1\"><x><y>t</y></x><b><new /></b><c>text<b><new /></b></c></root>", Raw());

            controller.Undo();
            controller.Undo();
            // Two undos return to Sample, and then x is collapsed, so its content stays unloaded
            // when it is copied into b.
            controller.CollapseNode(Child(0));
            controller.CopySubtree(Child(0), Child(1), InsertMode.Last, null);
            // The copy keeps the collapsed state of its source.
            Assert.Equal(ExpandState.Collapsed, Child(1).ChildNodes[0].NodeState);
            string target = Path.Combine(files.Folder, "copy.xml");
            model.Save(target, false);
            // The saved file is compared without its first line, the declaration. The unloaded y
            // appears in both places because saving writes content that was never loaded.
            Assert.Equal("<root a=\"1\"><x><y>t</y></x><b><x><y>t</y></x></b><c>text</c></root>", string.Concat(File.ReadAllLines(target).Skip(1).Select(l => l.Trim())));
        }

        [Fact]
        public void RemoveWithoutSubtreeNeedsTheParentFullyExpanded()
        {
            controller.CollapseNode(root);
            // The string lists one-based positions, so "1" loads only x. Its child y is then
            // loaded without its own content, which is why Raw shows <y />.
            controller.ExpandNode(root, "1");
            controller.ExpandNode(Child(0));

            // b and c are not loaded under the root, so removing x alone is refused.
            Assert.Throws<InvalidOperationException>(() => controller.RemoveNode(Child(0), false));

            Assert.Equal("<root a=\"1\"><x><y /></x></root>", Raw());
            // The refused removal leaves the document unchanged and records no undo step.
            Assert.False(model.CanUndo);
        }

        [Fact]
        public void RefusedMovesLeaveTheDocumentAsItWas()
        {
            BigXmlNode x = Child(0);
            // Moving x into its own child y is refused with ArgumentException, and x keeps its
            // parent and position.
            Assert.Throws<ArgumentException>(() => controller.MoveSubtree(x, x.ChildNodes[0], InsertMode.Last, null));
            Assert.Same(root, x.Parent);
            Assert.Same(x, Child(0));
            Assert.Equal(Sample, Raw());

            controller.CollapseNode(root);
            // Loading positions 2 and 3 brings in b and c but leaves x unloaded. ChildNodes stays
            // indexed by position, so Child(2) is c.
            controller.ExpandNode(root, "2,3");
            string partial = Raw();
            // With the root only partly loaded, reordering and moving children are both refused.
            Assert.Throws<InvalidOperationException>(() => controller.ChangeNodeOrder(Child(2), null));
            Assert.Throws<InvalidOperationException>(() => controller.MoveSubtree(Child(2), Child(1), InsertMode.Last, null));

            Assert.Equal(partial, Raw());
            Assert.False(model.CanUndo);
            string target = Path.Combine(files.Folder, "refused.xml");
            model.Save(target, false);
            // Even after the refusals, saving writes the whole of Sample, including the x that was
            // never loaded.
            Assert.Equal(Sample, string.Concat(File.ReadAllLines(target).Skip(1).Select(l => l.Trim())));
        }

        [Fact]
        public void UndoneRootRemovalKeepsItsNodesSelectable()
        {
            // Removing the root with its subtree and then undoing must reconnect the nodes, so
            // XPath finds y again.
            controller.RemoveNode(root, true);
            controller.Undo();
            Assert.Equal("y", controller.SelectNodes("//y").Single().Name);
        }
    }
}
