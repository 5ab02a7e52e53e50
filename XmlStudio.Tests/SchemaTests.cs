/*
 * Covers the schema side of the program: opening XSD files, the builder methods that create xs:
 * nodes, schema checking, lists of named constructs, the lookup tables for built-in types, element
 * names, content and attributes, and switching between XML and XSD modes. ModeView is a stub
 * window that records only the mode switches, so tests can see when a controller passes a file of
 * the other kind to the window. OpenXsd writes content to s.xsd and opens it with a fresh XSD
 * model bound to that view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using Xunit;
using XmlStudio.Controllers;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using XmlStudio.Models;

namespace XmlStudio.Tests
{
    public class SchemaTests : IDisposable
    {
        /// <summary>
        /// The XML Schema namespace; every schema document and xs: node here belongs to it.
        /// </summary>
        private const string Xs = "http://www.w3.org/2001/XMLSchema";

        private readonly TestFiles files = new TestFiles();
        /// <summary>
        /// Shared by all controllers in one test, so Calls collects their mode switches in order.
        /// </summary>
        private readonly ModeView view = new ModeView();

        public void Dispose()
        {
            files.Dispose();
        }

        /// <summary>
        /// Records the mode switches the controller hands over to the window.
        /// </summary>
        private class ModeView : IXmlView
        {
            /// <summary>
            /// Holds "xml " or "xsd " followed by the path, one entry per switch.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public void InitXmlMode(string path) => Calls.Add("xml " + path);

            public void InitXsdMode(string path) => Calls.Add("xsd " + path);

            /// <summary>
            /// The remaining members do nothing or return defaults; the tests rely only on the two
            /// Init calls.
            /// </summary>
            public Point GetCurrentMousePosition() => new Point();

            public void Close() { }

            public void AddMessageToStatus(string message) { }

            public void ExportCanvas() { }

            public void PrintCanvas() { }

            public void ChangeMode(ApplicationMode mode) { }

            public void SetProgressBarVisibility(bool visibility) { }

            public void SetProgressBarValue(int value) { }
        }

        private IController OpenXsd(string content, out IXsdModel model)
        {
            model = ModelFactory.CreateXsdModel();
            IController controller = ControllerFactory.CreateController(model, view);
            controller.OpenXsdFile(files.Write("s.xsd", content));
            return controller;
        }

        private static string Attributes(BigXmlNode node)
        {
            // Unlike the sorted helper in EditingTests, this keeps the dictionary order. The
            // assertions therefore also check the order in which builders add attributes.
            return string.Join(" ", node.Attributes.Values.Select(a => a.Name + "=" + a.Value));
        }

        [Fact]
        public void OpenXsdReadsThePrefixOfItsRoot()
        {
            // The root uses the prefix xsd, so XsPrefix is read from it, and built elements take
            // that prefix.
            var controller = OpenXsd("<xsd:schema xmlns:xsd=\"" + Xs + "\"><xsd:element name=\"a\" /></xsd:schema>", out IXsdModel model);

            Assert.Equal("xsd", model.XsPrefix);
            BigXmlNode element = controller.CreateXsdElement("element");
            Assert.Equal("xsd:element", element.Name);
            Assert.Equal(Xs, element.NamespaceURI);

            IXsdModel newModel = ModelFactory.CreateXsdModel();
            IController newController = ControllerFactory.CreateController(newModel, view);
            // A model with no document has no root, and its prefix falls back to xs.
            Assert.Null(newController.GetRootElement());
            Assert.Equal("xs", newModel.XsPrefix);
        }

        [Fact]
        public void BuildersWriteExactlyTheAttributesGiven()
        {
            IController controller = ControllerFactory.CreateController(ModelFactory.CreateXsdModel(), view);

            // Every argument is null, so the element is created with no attributes.
            BigXmlNode bare = controller.CreateElementElement(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
            Assert.Equal("xs:element", bare.Name);
            Assert.Empty(bare.Attributes);

            var extra = new IBigXmlAttribute[] { new BigXmlAttribute("p", "x", "urn:p", "v") };
            // The given attributes appear in the order default, form, id, name, type, use, with
            // the extra attribute appended last. Form.Qualified becomes "qualified" and
            // Use.Required becomes "required".
            BigXmlNode attribute = controller.CreateElementAttribute("d", null, Form.Qualified, "i", "n", null, "xs:string", Use.Required, extra, XsdElement.ComplexType);
            Assert.Equal("default=d form=qualified id=i name=n type=xs:string use=required p:x=v", Attributes(attribute));

            BigXmlNode choice = controller.CreateElementChoice(null, "unbounded", "0", null, XsdElement.Sequence);
            Assert.Equal("maxOccurs=unbounded minOccurs=0", Attributes(choice));

            BigXmlNode facet = controller.CreateElementMaxInclusive("9");
            Assert.Equal("xs:maxInclusive", facet.Name);
            Assert.Equal("value=9", Attributes(facet));
        }

        [Fact]
        public void BuildersRefuseWrongParentsAndValues()
        {
            IController controller = ControllerFactory.CreateController(ModelFactory.CreateXsdModel(), view);

            // The last argument names the parent construct. xs:all under schema and schema under
            // element are both refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => controller.CreateElementAll(null, null, null, null, XsdElement.Schema));
            Assert.Throws<InvalidOperationException>(() => controller.CreateElementSchema(null, null, null, null, null, null, null, Xs, null, XsdElement.Element));
            // Values a construct does not accept give ArgumentException: 2 for xs:all, "many",
            // which is neither a number nor "unbounded", and "-1".
            Assert.Throws<ArgumentException>(() => controller.CreateElementAll(null, 2, null, null, XsdElement.ComplexType));
            Assert.Throws<ArgumentException>(() => controller.CreateElementSequence(null, "many", null, null, null));
            Assert.Throws<ArgumentException>(() => controller.CreateElementSequence(null, null, "-1", null, null));
        }

        [Fact]
        public void FacetBuildersUseTheSchemaNames()
        {
            IController controller = ControllerFactory.CreateController(ModelFactory.CreateXsdModel(), view);
            var facets = new[]
            {
                controller.CreateElementEnumeration("v"), controller.CreateElementFractionDigits("v"), controller.CreateElementLength("v"),
                controller.CreateElementMaxExclusive("v"), controller.CreateElementMaxInclusive("v"), controller.CreateElementMaxLength("v"),
                controller.CreateElementMinExclusive("v"), controller.CreateElementMinInclusive("v"), controller.CreateElementMinLength("v"),
                controller.CreateElementPattern("v"), controller.CreateElementTotalDigits("v"), controller.CreateElementWhiteSpace("v")
            };

            // All twelve facet builders produce elements whose local names are the schema's facet
            // names.
            Assert.Equal(
                new[] { "enumeration", "fractionDigits", "length", "maxExclusive", "maxInclusive", "maxLength", "minExclusive", "minInclusive", "minLength", "pattern", "totalDigits", "whiteSpace" },
                facets.Select(f => f.LocalName));
        }

        [Fact]
        public void CheckXsdReportsSchemaErrors()
        {
            // wrong is not an attribute allowed on xs:element, so checking the schema reports one
            // error.
            var controller = OpenXsd("<xs:schema xmlns:xs=\"" + Xs + "\"><xs:element name=\"a\" wrong=\"1\" /></xs:schema>", out IXsdModel model);
            controller.ExpandAll();
            var errors = new List<string>();
            model.Validating += (s, e) => errors.Add(e.Message);

            controller.CheckXsd();
            Assert.Single(errors);

            // Removes the attribute through the controller and checks again; with it gone, no
            // errors remain.
            controller.RemoveAttribute(model.SelectNodes("//*[@wrong]").Single(), "wrong");
            errors.Clear();
            controller.CheckXsd();
            Assert.Empty(errors);
        }

        [Fact]
        public void ListsTheNamedConstructs()
        {
            var controller = OpenXsd(
                "<xs:schema xmlns:xs=\"" + Xs + "\">" +
                "<xs:attribute name=\"ta\" type=\"xs:string\" />" +
                "<xs:simpleType name=\"st\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:complexType name=\"ct\"><xs:attribute name=\"la\" /></xs:complexType>" +
                "<xs:attributeGroup name=\"ag\" />" +
                "<xs:group name=\"g\"><xs:sequence /></xs:group>" +
                "<xs:element name=\"e\"><xs:complexType><xs:sequence><xs:element name=\"le\" /></xs:sequence></xs:complexType>" +
                "<xs:key name=\"k\"><xs:selector xpath=\".\" /><xs:field xpath=\"@a\" /></xs:key>" +
                "<xs:unique name=\"u\"><xs:selector xpath=\".\" /><xs:field xpath=\"@b\" /></xs:unique></xs:element>" +
                "</xs:schema>", out IXsdModel model);
            controller.ExpandAll();

            // Local declarations count as well: la inside the complexType and le inside e join the
            // top-level names.
            Assert.Equal(new[] { "la", "ta" }, model.NamedAttributes.OrderBy(n => n));
            Assert.Equal(new[] { "st" }, model.NamedSimpleTypes);
            Assert.Equal(new[] { "ct" }, model.NamedComplexTypes);
            Assert.Equal(new[] { "ag" }, model.NamedAttributeGroups);
            Assert.Equal(new[] { "g" }, model.NamedGroups);
            Assert.Equal(new[] { "e", "le" }, model.NamedElements.OrderBy(n => n));
            Assert.Equal(new[] { "k" }, model.NamedKeyElements);
            Assert.Equal(new[] { "u" }, model.NamedUniqueElements);
            // ListNamedComplexTypes returns the nodes themselves. The complexType's only attribute
            // is its name, ct.
            Assert.Equal("ct", model.ListNamedComplexTypes().Single().Attributes.Values.Single().Value);
        }

        [Fact]
        public void BuiltInTypesAndElementNamesAreThoseOfXmlSchema()
        {
            IXsdModel model = ModelFactory.CreateXsdModel();
            // Every listed built-in type must map to a name that System.Xml knows as a built-in
            // simple type, and back to the same enum value.
            foreach (XsdBuiltInDataType type in model.ListBuiltInDataTypes())
            {
                string name = XsdDataTypeHelper.GetTypeName(type);
                Assert.NotNull(XmlSchemaType.GetBuiltInSimpleType(new XmlQualifiedName(name, Xs)));
                Assert.Equal(type, XsdDataTypeHelper.GetTypeFromString(name));
            }

            // Every construct except AnyWellFormedXml must round-trip between enum value and
            // element name.
            foreach (XsdElement element in Enum.GetValues(typeof(XsdElement)).Cast<XsdElement>().Where(e => e != XsdElement.AnyWellFormedXml))
            {
                Assert.Equal(element, XsdElementParser.GetElementType(XsdElementParser.GetElementName(element)));
            }

            // Placing the names for AppInfo and KeyRef in a real schema checks that XmlSchema.Read
            // accepts them.
            string schema = "<xs:schema xmlns:xs=\"" + Xs + "\"><xs:annotation><xs:" + XsdElementParser.GetElementName(XsdElement.AppInfo) + " /></xs:annotation>" +
                "<xs:element name=\"r\"><xs:" + XsdElementParser.GetElementName(XsdElement.KeyRef) + " name=\"kr\" refer=\"k\"><xs:selector xpath=\".\" /><xs:field xpath=\"@a\" /></xs:" +
                XsdElementParser.GetElementName(XsdElement.KeyRef) + "></xs:element></xs:schema>";
            var errors = new List<string>();
            XmlSchema.Read(new StringReader(schema), (s, e) => errors.Add(e.Message));
            Assert.Empty(errors);
        }

        [Fact]
        public void ContentAndAttributeRulesOfTheConstructs()
        {
            // A restriction under simpleType has one group, whose nested group offers twelve
            // distinct facets.
            var restriction = XsdStructure.GetContent(XsdElement.Restriction, XsdElement.SimpleType).OfType<XsdStructureGroup>().Single();
            var facets = restriction.Items.OfType<XsdStructureGroup>().Single().Items.Select(i => i.ElementType).ToList();
            Assert.Equal(12, facets.Distinct().Count());
            Assert.Contains(XsdElement.MaxInclusive, facets);
            // A second call yields an item the set treats as equal to the first.
            Assert.Single(new HashSet<XsdStructureItem> { restriction, XsdStructure.GetContent(XsdElement.Restriction, XsdElement.SimpleType).OfType<XsdStructureGroup>().Single() });
            // A restriction under simpleContent offers the facets too, inside the first of its
            // groups.
            var simpleContent = XsdStructure.GetContent(XsdElement.Restriction, XsdElement.SimpleContent).OfType<XsdStructureGroup>().First();
            Assert.Contains(XsdElement.MaxInclusive, simpleContent.Items.OfType<XsdStructureGroup>().Single().Items.Select(i => i.ElementType));
            // A restriction under element has no content rules, so the call returns null.
            Assert.Null(XsdStructure.GetContent(XsdElement.Restriction, XsdElement.Element));

            // The content of complexType is one Or group that occurs exactly once.
            var complexType = XsdStructure.GetContent(XsdElement.ComplexType).OfType<XsdStructureGroup>().Single();
            Assert.Equal(GroupOperator.Or, complexType.Operator);
            Assert.Equal(Multiplicity.One, complexType.Multiplicity);

            // Required attributes come back in a fixed order.
            Assert.Equal(new[] { "name", "refer" }, XsdAttributeFactory.ListRequiredAttributes(XsdElement.KeyRef).Select(a => a.Name));
            Assert.Equal(new[] { "value" }, XsdAttributeFactory.ListRequiredAttributes(XsdElement.Pattern).Select(a => a.Name));
            Assert.Contains("type", XsdAttributeFactory.ListOptionalAttributes(XsdElement.Element).Select(a => a.Name));
        }

        [Fact]
        public void OpeningTheOtherKindHandsOverToTheView()
        {
            string xml = files.Write("d.xml", "<r />");
            string xsd = files.Write("d.xsd", "<xs:schema xmlns:xs=\"" + Xs + "\" />");

            IController xmlController = ControllerFactory.CreateController(ModelFactory.CreateXmlModel(), view);
            // Each controller hands a file of the other kind to the view and returns true. The
            // view records the XSD switch first, then the XML one.
            Assert.True(xmlController.OpenXsdFile(xsd));
            IController xsdController = ControllerFactory.CreateController(ModelFactory.CreateXsdModel(), view);
            Assert.True(xsdController.OpenXmlFile(xml));
            Assert.Equal(new[] { "xsd " + xsd, "xml " + xml }, view.Calls);

            // After SetModel swaps in an XML model, the controller opens XML itself and returns
            // false, while XSD goes to the view again.
            xsdController.SetModel(ModelFactory.CreateXmlModel());
            Assert.False(xsdController.OpenXmlFile(xml));
            Assert.True(xsdController.OpenXsdFile(xsd));
            Assert.Equal("xsd " + xsd, view.Calls.Last());

            IXsdModel schemaModel = ModelFactory.CreateXsdModel();
            xmlController.SetModel(schemaModel);
            // Given an XSD model, the former XML controller opens the schema itself, and its root
            // is schema.
            Assert.False(xmlController.OpenXsdFile(xsd));
            Assert.Equal("schema", xmlController.GetRootElement().LocalName);
        }

        [Fact]
        public void SchemaBuiltFromScratchCompiles()
        {
            IXsdModel model = ModelFactory.CreateXsdModel();
            IController controller = ControllerFactory.CreateController(model, view);

            // The builder only creates a node: its prefix, name, namespace and attributes are
            // copied into CreateRootElement to make it the document's root.
            BigXmlNode schema = controller.CreateElementSchema(null, null, Form.Qualified, null, null, "urn:t", null, Xs, null, null);
            controller.CreateRootElement(schema.Prefix, schema.LocalName, schema.NamespaceURI, schema.Attributes.Values);
            BigXmlNode root = controller.GetRootElement();
            BigXmlNode element = controller.CreateElementElement(null, "a", null, "xs:int", null, null, null, null, null, null, null, null, null, null, null, XsdElement.Schema);
            // The built element is attached the same way, with its attributes keyed by name for
            // AddChildElement.
            controller.AddChildElement(root, element.Prefix, element.NamespaceURI, element.LocalName, element.Attributes.Values.ToDictionary(a => a.Name), InsertMode.Last, null);

            string path = Path.Combine(files.Folder, "new.xsd");
            model.Save(path, false);

            var set = new XmlSchemaSet();
            set.Add(null, path);
            // Compiling the saved file with XmlSchemaSet shows the output is a valid schema. The
            // global element a in urn:t resolves to xs:int.
            set.Compile();
            Assert.Equal(XmlTypeCode.Int, ((XmlSchemaElement)set.GlobalElements[new XmlQualifiedName("a", "urn:t")]).ElementSchemaType.TypeCode);
        }
    }
}
