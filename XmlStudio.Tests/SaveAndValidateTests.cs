/*
 * Checks saving, reopening, DTD and XSD validation, XPath selection and partial loading on
 * documents written through the TestFiles helper. Asynchronous operations report back through
 * model events. Tests signal a ManualResetEvent from the completion handler and block in Wait,
 * resetting the event before reusing it. Saved files are compared with expected text, either in
 * full or after trimming lines and skipping the first one. Big builds documents with many sibling
 * elements, giving saving and validation enough work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Schema;
using System.Xml.XPath;
using Xunit;
using XmlStudio.Controllers;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using XmlStudio.Models;

namespace XmlStudio.Tests
{
    public class SaveAndValidateTests : IDisposable
    {
        private readonly TestFiles files = new TestFiles();

        public void Dispose()
        {
            files.Dispose();
        }

        private static string Lines(params string[] lines)
        {
            // Joins with the platform newline, so exact comparisons against saved file text use
            // the same line separator.
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Big(2) gives &lt;root&gt;&lt;i n="0" /&gt;&lt;i n="1" /&gt;&lt;/root&gt;; each i carries
        /// its zero-based index.
        /// </summary>
        private static string Big(int count)
        {
            var builder = new StringBuilder("<root>");
            for (int i = 0; i < count; i++)
            {
                builder.Append("<i n=\"").Append(i).Append("\" />");
            }
            return builder.Append("</root>").ToString();
        }

        private static void Wait(ManualResetEvent done)
        {
            // Fails the test after sixty seconds instead of hanging when a completion event never
            // fires.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
        }

        [Fact]
        public void SaveAsyncToItsPathAndAnotherPath()
        {
            var controller = files.OpenXml(Big(12000), out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            // Only position 2 is loaded, so root.ChildNodes[1] is the i with n="1" and the rest
            // stay on disk.
            controller.ExpandNode(root, "2");
            controller.AddAttribute(root.ChildNodes[1], "m", "1");
            var done = new ManualResetEvent(false);
            var progress = new List<int>();
            model.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            model.SaveCompleted += (s, e) => done.Set();

            string target = Path.Combine(files.Folder, "saved.xml");
            // Save with a path returns before the file is written. The completion event sets done.
            controller.Save(target);
            Wait(done);

            // A finished save clears the modified flag and the undo history.
            Assert.False(model.Modified);
            Assert.False(model.CanUndo);
            // The saved file holds all 12000 items; only the loaded one carries the new attribute.
            Assert.Equal(Big(12000).Replace("<i n=\"1\" />", "<i n=\"1\" m=\"1\" />"), string.Concat(File.ReadAllLines(target).Skip(1).Select(l => l.Trim())));

            done.Reset();
            // Removal is refused while the root is partly loaded, and succeeds once ExpandNode
            // loads all of it.
            Assert.Throws<InvalidOperationException>(() => controller.RemoveNode(root.ChildNodes[1], true));
            controller.ExpandNode(root);
            controller.RemoveNode(root.ChildNodes[1], true);
            // Without an argument, Save writes back to the path of the previous save, as the Path
            // check confirms.
            controller.Save();
            Wait(done);
            Assert.Equal(target, model.Path);
            Assert.DoesNotContain("m=\"1\"", File.ReadAllText(target));

            // A later synchronous save and validation work after the asynchronous one.
            model.Save(Path.Combine(files.Folder, "again.xml"), false);
            controller.ValidateDtd();
            // The synchronous copy must match the file the asynchronous save wrote, byte for byte.
            Assert.Equal(File.ReadAllText(target), File.ReadAllText(Path.Combine(files.Folder, "again.xml")));
            Assert.NotEmpty(progress);

            // A save that fails on the worker leaves the edit unsaved and undoable.
            controller.AddAttribute(root, "f", "1");
            done.Reset();
            // The folder "missing" is never created, so the save fails. The completion event is
            // still raised.
            controller.Save(Path.Combine(files.Folder, "missing", "x.xml"));
            Wait(done);
            Assert.True(model.Modified);
            Assert.True(model.CanUndo);
        }

        [Fact]
        public void NewDocumentAsksForAName()
        {
            IXmlModel model = ModelFactory.CreateXmlModel();
            IController controller = ControllerFactory.CreateController(model, null);
            // A model created from scratch has no path yet.
            controller.CreateRootElement("r");
            int asked = 0;
            model.DocumentNameRequired += (s, e) => asked++;

            // Without a path, Save raises DocumentNameRequired once and writes nothing, so the
            // document stays modified.
            controller.Save();

            Assert.Equal(1, asked);
            Assert.True(model.Modified);
        }

        [Fact]
        public void EditedDocumentSurvivesSaveAndReopen()
        {
            // The source covers a declaration, a doctype, a default namespace, prefixed elements
            // and attributes, and indentation, all of which must survive the save.
            string source = Lines(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<!DOCTYPE root SYSTEM \"root.dtd\">",
                "<root xmlns=\"urn:d\" xmlns:p=\"urn:p\">",
                "  <p:a p:x=\"1\">",
                "    <p:e />",
                "    <b>text</b>",
                "    <p:e />",
                "  </p:a>",
                "  <c>",
                "    <p:e>t</p:e>",
                "  </c>",
                "  <d />",
                "</root>");
            var controller = files.OpenXml(source, out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            // Positions count child elements: "1,3" loads p:a and d but leaves c unloaded.
            // Position 2 of p:a is b.
            controller.ExpandNode(root, "1,3");
            controller.ExpandNode(root.ChildNodes[0], "2");
            controller.ModifyTextNode(GetText(controller, root.ChildNodes[0].ChildNodes[1]), "changed");

            string target = Path.Combine(files.Folder, "out.xml");
            model.Save(target, false);
            // Apart from the changed text, the saved file must equal the source exactly, including
            // whitespace, prefixes and the unloaded c.
            Assert.Equal(source.Replace(">text<", ">changed<"), File.ReadAllText(target));

            IXmlModel reopened = ModelFactory.CreateXmlModel();
            IController reopenedController = ControllerFactory.CreateController(reopened, null);
            // The saved file is reopened in a fresh model and controller, so nothing carries over
            // from the edit session.
            reopenedController.OpenXmlFile(target);
            reopenedController.GetRootElement();
            reopenedController.ExpandAll();
            Assert.Equal("root", reopened.DocumentType.Name);
            // b is in the default namespace urn:d, so the XPath matches on local name.
            Assert.Equal("changed", reopenedController.SelectNodes("//*[local-name()='b']").Single().ChildNodes[0].Value);
        }

        private static BigXmlNode GetText(IController controller, BigXmlNode element)
        {
            // Loads the element's children before taking the first one, its text node.
            controller.ExpandNode(element);
            return element.ChildNodes[0];
        }

        [Fact]
        public void SavedSchemaKeepsCollapsedEmptyElements()
        {
            string source = Lines(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<xs:schema xmlns:tns=\"urn:t\" targetNamespace=\"urn:t\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">",
                "  <xs:element name=\"a\" type=\"tns:T\" />",
                "  <xs:complexType name=\"T\">",
                "    <xs:sequence>",
                "      <xs:element name=\"b\" type=\"xs:string\" />",
                "    </xs:sequence>",
                "  </xs:complexType>",
                "</xs:schema>");
            var controller = files.OpenXml(source, out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            // Loads the root and its second child, the complexType. The nested xs:sequence stays
            // collapsed.
            controller.ExpandNode(root);
            controller.ExpandNode(root.ChildNodes[1]);

            string target = Path.Combine(files.Folder, "out.xsd");
            model.Save(target, false);

            // The saved schema must match the source exactly, keeping self-closing elements as
            // they were.
            Assert.Equal(source, File.ReadAllText(target));
        }

        [Fact]
        public void ValidateXsdAsyncReportsEachErrorAndSeesEdits()
        {
            // The schema allows only a root r holding any number of n elements of type xs:int.
            files.Write("s.xsd", "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"r\"><xs:complexType><xs:sequence><xs:element name=\"n\" type=\"xs:int\" maxOccurs=\"unbounded\" /></xs:sequence></xs:complexType></xs:element></xs:schema>");
            // The document names its schema by noNamespaceSchemaLocation. Only the second n,
            // holding "x", breaks the schema.
            var controller = files.OpenXml("<r xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"s.xsd\"><n>1</n><n>x</n></r>", out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            controller.ExpandAll();
            var errors = new List<string>();
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            model.Validating += (s, e) => errors.Add(e.Message);
            model.ValidateXsdCompleted += (s, e) => { result = e; done.Set(); };

            controller.ValidateXsdAsync();
            Wait(done);
            // Validating is raised once per error, and the completion arguments report that the
            // run finished without being cancelled.
            Assert.Single(errors);
            Assert.False(result.Cancelled);

            // Adds an element the schema does not allow, and corrects the second n to 2. The
            // second run then sees only the new error, proving validation reads the edited
            // document.
            controller.AddChildElement(root, null, null, "bad", new Dictionary<string, IBigXmlAttribute>(), InsertMode.Last, null);
            controller.ModifyTextNode(root.ChildNodes[1].ChildNodes[0], "2");
            errors.Clear();
            done.Reset();
            controller.ValidateXsdAsync();
            Wait(done);
            Assert.Single(errors);
            Assert.Contains("bad", errors[0]);
        }

        [Fact]
        public void CancelStopsARunningValidation()
        {
            var controller = files.OpenXml(Big(20000), out IXmlModel model);
            controller.GetRootElement();
            var done = new ManualResetEvent(false);
            RunWorkerCompletedEventArgs result = null;
            // Both completion handlers share result and done, so each wait picks up whichever
            // validation finished.
            model.ValidateXsdCompleted += (s, e) => { result = e; done.Set(); };
            model.ValidateDtdCompleted += (s, e) => { result = e; done.Set(); };

            controller.ValidateXsdAsync();
            // The pause lets the validation start on the large document before it is cancelled.
            Thread.Sleep(200);
            controller.CancelValidateXsd();
            Wait(done);
            Assert.True(result.Cancelled);

            done.Reset();
            // Cancelling right after the start must also end with Cancelled set.
            controller.ValidateDtdAsync();
            controller.CancelValidateDtd();
            Wait(done);
            Assert.True(result.Cancelled);
        }

        [Fact]
        public void ValidateDtdSyncAndAsync()
        {
            // The internal DTD allows only n inside r, so the undeclared x produces errors.
            var controller = files.OpenXml("<!DOCTYPE r [<!ELEMENT r (n*)><!ELEMENT n (#PCDATA)>]><r><n>1</n><x /></r>", out IXmlModel model);
            controller.GetRootElement();
            var errors = new List<XmlSeverityType>();
            model.Validating += (s, e) => errors.Add(e.Severity);

            controller.ValidateDtd();
            Assert.NotEmpty(errors);
            int syncErrors = errors.Count;

            var done = new ManualResetEvent(false);
            model.ValidateDtdCompleted += (s, e) => done.Set();
            controller.ValidateDtdAsync();
            Wait(done);
            // The asynchronous run raises the same errors again, doubling the count collected by
            // the one handler.
            Assert.Equal(2 * syncErrors, errors.Count);
        }

        [Fact]
        public void SelectNodesOverTheLoadedPart()
        {
            var controller = files.OpenXml("<r><a><n /></a><n /><n /></r>", out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            // Only the third child, the second top-level n, is loaded. The n inside a and the
            // first top-level n stay on disk.
            controller.ExpandNode(root, "3");
            IEnumerable<BigXmlNode> selected = null;
            model.NodesSelected += (s, e) => selected = e.Nodes;

            var nodes = controller.SelectNodes("//n").ToList();

            // XPath sees only loaded nodes, so //n finds one node, and NodesSelected receives the
            // same sequence.
            Assert.Equal(new[] { root.ChildNodes[2] }, nodes);
            Assert.Equal(nodes, selected);
            // An unterminated predicate makes SelectNodes throw XPathException.
            Assert.Throws<XPathException>(() => controller.SelectNodes("//n["));
        }

        [Fact]
        public void ExpandingAMovedNodeReadsItsOwnSubtree()
        {
            var controller = files.OpenXml("<r><a><x /></a><b><y /></b></r>", out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            controller.ExpandNode(root);
            // With null as the second argument, b moves to the front, so a now sits at index 1.
            controller.ChangeNodeOrder(root.ChildNodes[1], null);

            // Loading a after the reorder must read a's own content from the file (x), not
            // whatever now occupies its former position.
            controller.ExpandNode(root.ChildNodes[1], "", true);

            Assert.Equal("<r><b /><a><x /></a></r>", string.Concat(controller.GetRawXml().Split('\n').Select(l => l.Trim())));
        }

        [Fact]
        public void RawXmlKeepsDocumentOrderAfterPartialExpand()
        {
            var controller = files.OpenXml("<r><a /><b /><c /></r>", out IXmlModel model);
            BigXmlNode root = controller.GetRootElement();
            // Loading positions 3 then 1 must still write a before c. The relative XPath * from
            // the root returns them in document order.
            controller.ExpandNode(root, "3");
            controller.ExpandNode(root, "1");

            Assert.Equal("<r><a /><c /></r>", string.Concat(controller.GetRawXml().Split('\n').Select(l => l.Trim())));
            Assert.Equal(new[] { "a", "c" }, controller.SelectNodes("*").Select(n => n.Name));
        }
    }
}
