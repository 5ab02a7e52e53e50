/*
 * Opens a small document through the real model and controller and checks the lazy loading:
 * opening reads only the root, ranges and whole subtrees are expanded on demand, and collapse
 * undoes it. The tests also check that saving a partly loaded document reproduces the file
 * unchanged, and that a validation run reports a single status message. Each test makes and
 * deletes its own TestFiles folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;

namespace XmlStudio.Tests
{
    public class XmlDocumentTests
    {
        /// <summary>
        /// Nine nodes in all: root, x, y, the text t, b, c, the text "text", d and e; the root has
        /// four children.
        /// </summary>
        private const string Sample = "<root a=\"1\"><x><y>t</y></x><b/><c>text</c><d><e/></d></root>";

        [Fact]
        public void OpenLoadsOnlyTheRoot()
        {
            using (var files = new TestFiles())
            {
                IXmlModel model = Models.ModelFactory.CreateXmlModel();
                var controller = Controllers.ControllerFactory.CreateController(model, null);
                BigXmlNode added = null;
                // The event is subscribed before opening, so the root it carries can be compared
                // with the one GetRootElement returns.
                model.RootElementAdded += (s, e) => added = e.Root;

                controller.OpenXmlFile(files.Write("doc.xml", Sample));

                BigXmlNode root = controller.GetRootElement();
                Assert.Equal("root", root.Name);
                Assert.Same(root, added);
                Assert.Equal("1", root.Attributes.Values.Single().Value);
                // Only the root is loaded: it is collapsed and its raw XML has no children, yet
                // the child and node counts cover the whole file.
                Assert.Equal(ExpandState.Collapsed, root.NodeState);
                Assert.Equal(4, root.TotalChildCount);
                Assert.Equal("doc.xml", model.DocumentName);
                Assert.Equal(9, model.TotalNodeCount);
                Assert.Equal("<root a=\"1\" />", controller.GetRawXml());

                // A second reader on the same file gives address {1} for the root also on a second
                // GetRootElement call, so the call can be repeated.
                var reader = new BigXmlReader(model.Path);
                reader.GetRootElement();
                Assert.Equal(new[] { 1 }, reader.GetRootElement().Address);
            }
        }

        [Fact]
        public void ExpandRangeAllSubtreeAndCollapse()
        {
            using (var files = new TestFiles())
            {
                var controller = files.OpenXml(Sample, out IXmlModel model);
                BigXmlNode root = controller.GetRootElement();
                int expanded = 0, collapsed = 0;
                model.NodeExpanded += (s, e) => expanded++;
                model.NodeCollapsed += (s, e) => collapsed++;

                // Expanding children 2 and 4 loads b and d; slot 0 stays null for the unloaded x,
                // and the root counts as partly expanded.
                controller.ExpandNode(root, "2,4");
                Assert.Equal(ExpandState.PartiallyExpanded, root.NodeState);
                Assert.Null(root.ChildNodes[0]);
                Assert.Equal("b", root.ChildNodes[1].Name);
                Assert.Equal("d", root.ChildNodes[3].Name);

                // A child loaded by a range expand is itself collapsed.
                controller.ExpandNode(root, "1");
                Assert.Equal("x", root.ChildNodes[0].Name);
                Assert.Equal(ExpandState.Collapsed, root.ChildNodes[0].NodeState);

                controller.CollapseNode(root);
                Assert.Equal(ExpandState.Collapsed, root.NodeState);

                controller.ExpandNode(root, "", true);
                Assert.Equal(ExpandState.Expanded, root.NodeState);
                Assert.Equal("y", root.ChildNodes[0].ChildNodes[0].Name);
                // Three NodeExpanded events, one per ExpandNode call, even though the last one
                // loads the whole subtree; one NodeCollapsed for the first collapse.
                Assert.Equal(3, expanded);
                Assert.Equal(1, collapsed);

                controller.CollapseNode(root);
                controller.ExpandAll();
                // With newlines and double spaces stripped, the raw XML after ExpandAll matches
                // the sample, except that the writer puts a space before "/>".
                Assert.Equal(Sample.Replace("/>", " />"), controller.GetRawXml().Replace(Environment.NewLine, "").Replace("  ", ""));
            }
        }

        [Fact]
        public void SaveAsKeepsThePartsNeverLoaded()
        {
            using (var files = new TestFiles())
            {
                // The declaration and indentation are part of the source so that the saved file
                // can be compared with it character for character.
                string source = string.Join(Environment.NewLine, "<?xml version=\"1.0\" encoding=\"utf-8\"?>", "<root a=\"1\">", "  <x>",
                    "    <y>t</y>", "  </x>", "  <b />", "  <c>text</c>", "  <d>", "    <e />", "  </d>", "</root>");
                var controller = files.OpenXml(source, out IXmlModel model);
                BigXmlNode root = controller.GetRootElement();
                // Loads x and c, then c's text; b and d, and x's child, are never loaded, yet they
                // must reach the saved file unchanged.
                controller.ExpandNode(root, "1,3");
                controller.ExpandNode(root.ChildNodes[2]);

                string target = Path.Combine(files.Folder, "out.xml");
                model.Save(target, false);

                Assert.Equal(source, File.ReadAllText(target));
                // Saving resets the Modified flag.
                Assert.False(model.Modified);
            }
        }

        [Fact]
        public void StatusMessagesComeFromTheLanguageFile()
        {
            using (var files = new TestFiles())
            {
                var controller = files.OpenXml(Sample, out IXmlModel model);
                controller.GetRootElement();
                var messages = new System.Collections.Generic.List<string>();
                model.StatusUpdated += (s, e) => messages.Add(e.Message);

                // The DTD validation raises exactly one status message before it runs.
                controller.ValidateDtd();

                Assert.Equal(new[] { "Validating against the DTD..." }, messages);
            }
        }
    }
}
