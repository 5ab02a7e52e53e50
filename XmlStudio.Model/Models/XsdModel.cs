/*
 * Adds XML Schema editing on top of the general XML model: the constructor switches the model into
 * schema mode with the prefix xs, and GetRootElement later replaces that prefix with the one
 * reported by the loaded root. CheckXsd turns the current tree into text and parses it as a
 * schema, passing schema errors raised during reading through ValidationCallBack to OnValidating.
 * The many Create methods hand the model itself and their arguments straight to XsdFactory, which
 * builds the nodes. The List and Named members scan the base Nodes collection on every call for
 * schema components that carry a name attribute, rather than caching what they find.
 */
namespace XmlStudio.Models {
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Schema;
    using XmlStudio.DataLayer;
    using XmlStudio.Interfaces;

    internal class XsdModel : XmlModel, IXsdModel {
        /// <summary>
        /// Backing store for XsPrefix; it holds xs from construction until GetRootElement finds a
        /// root to read a prefix from.
        /// </summary>
        string xsPrefix;

        List<BigXmlNode> namedAttributes = new List<BigXmlNode>();
        List<BigXmlNode> namedSimpleTypes = new List<BigXmlNode>();
        List<BigXmlNode> namedComplexTypes = new List<BigXmlNode>();
        List<BigXmlNode> namedAttributeGroups = new List<BigXmlNode>();
        List<BigXmlNode> namedElements = new List<BigXmlNode>();
        List<BigXmlNode> namedKeyElements = new List<BigXmlNode>();
        List<BigXmlNode> namedUniqueElements = new List<BigXmlNode>();

        /// <summary>
        /// Sets the mode before anything else so the model is in schema mode from the start, and
        /// seeds the prefix so XsPrefix has a value even when no root has been read yet.
        /// </summary>
        public XsdModel() {
            Mode = ApplicationMode.Xsd;
            XsPrefix = "xs";
        }

        /// <summary>
        /// The setter is private, so only the constructor and GetRootElement change the prefix;
        /// callers see the loaded document's prefix only after GetRootElement has run at least
        /// once.
        /// </summary>
        public string XsPrefix {
            get {
                return xsPrefix;
            }
            private set {
                xsPrefix = value;
            }
        }

        /// <summary>
        /// Checks only that the current tree reads as a schema; nothing is returned, so the outcome
        /// reaches callers solely through the events raised via ValidationCallBack.
        /// </summary>
        public void CheckXsd() {
            // Takes the text of the current in-memory tree, so unsaved edits are included in the
            // check.
            var mem = GetRawXml();
            // The in-memory text has no declaration, so it is turned into the UTF-8 bytes the
            // reader expects by default.
            using (var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(mem))) {
                // With a handler supplied, XmlSchema.Read reports schema errors through it instead
                // of throwing XmlSchemaException; the XmlSchema object it returns is discarded.
                System.Xml.Schema.XmlSchema.Read(System.Xml.XmlReader.Create(ms), ValidationCallBack);
            }
        }

        /// <summary>
        /// Every call refreshes XsPrefix from the root, so whatever Prefix the root reports
        /// replaces the stored value; when the base finds no root, the previous prefix is kept.
        /// </summary>
        public override BigXmlNode GetRootElement() {
            var ret = base.GetRootElement();
            // A new schema has no root yet and keeps the default prefix.
            XsPrefix = ret != null ? ret.Prefix : XsPrefix;
            return ret;
        }

        /// <summary>
        /// Matches the ValidationEventHandler signature so it can be given to XmlSchema.Read; the
        /// sender is ignored and only the event arguments are passed on to OnValidating.
        /// </summary>
        void ValidationCallBack(object sender, ValidationEventArgs e) {
            OnValidating(e);
        }

        /// <summary>
        /// Builds a bare element by name with no attributes and no parent; all the construction
        /// work is left to XsdFactory.
        /// </summary>
        public BigXmlNode CreateXsdElement(string name) {
            return XsdFactory.CreateElement(this, name);
        }


        #region IXsdModel Members

        /// <summary>
        /// Static and independent of any model instance; with parent left at its default of null,
        /// XsdStructure.GetContent is called with no parent.
        /// </summary>
        public static IEnumerable<XsdStructureItem> GetContent(XsdElement element, XsdElement? parent = null) {
            return XsdStructure.GetContent(element, parent);
        }

        /// <summary>
        /// Like every creator below, passes this as the first argument so the factory builds the
        /// node for this model; here the occurrence bounds are nullable ints, whereas Any, Choice,
        /// Sequence, Group and Element take them as strings.
        /// </summary>
        public BigXmlNode CreateElementAll(string id, int? maxOccurs, int? minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAll(this, id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAnnotation(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAnnotation(this, id, additionalAttributes, parent);
        }

        /// <summary>
        /// The @ prefix only lets a keyword serve as a parameter name; the text values, including
        /// maxOccurs and minOccurs, are handed over unchanged.
        /// </summary>
        public BigXmlNode CreateElementAny(string id, string maxOccurs, string minOccurs, string @namespace,
                                           ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAny(this, id, maxOccurs, minOccurs, @namespace, processContents, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAnyAttribute(string id, string @namespace, ProcessContents? processContents,
                                                    IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAnyAttribute(this, id, @namespace, processContents, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAppInfo(string source, XsdElement? parent) {
            return XsdFactory.CreateElementAppInfo(this, source, parent);
        }

        /// <summary>
        /// Several parameters are plain strings in a row (default, fixed, id, name, ref, type), and
        /// they are forwarded in exactly this order, so reordering arguments here or at a call site
        /// still compiles but fills the wrong attributes.
        /// </summary>
        public BigXmlNode CreateElementAttribute(string @default, string @fixed, Form? form, string id, string name, string @ref, string type,
                                                 Use? use, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAttribute(this, @default, @fixed, form, id, name, @ref, type, use, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAttributeGroup(string id, string name, string @ref, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementAttributeGroup(this, id, name, @ref, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementChoice(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementChoice(this, id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementComplexContent(string id, bool? mixed, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementComplexContent(this, id, mixed, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementComplexType(string id, string name, bool? @abstract, bool? mixed, string block,
                                                   string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementComplexType(this, id, name, @abstract, mixed, block, final, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementDocumentation(string source, string lang, XsdElement? parent) {
            return XsdFactory.CreateElementDocumentation(this, source, lang, parent);
        }

        /// <summary>
        /// Sixteen arguments are forwarded positionally in the same order they are declared; any
        /// change to this signature has to be mirrored in the XsdFactory call, because most
        /// neighbours are strings and a shift would not be caught by the compiler.
        /// </summary>
        public BigXmlNode CreateElementElement(string id, string name, string @ref, string type, string substitutionGroup,
                                               string @default, string @fixed, Form? form, string maxOccurs, string minOccurs, bool? nillable,
                                               bool? @abstract, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementElement(this, id, name, @ref, type, substitutionGroup, @default, @fixed, form, maxOccurs,
                                                   minOccurs, nillable, @abstract, block, final, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementExtension(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementExtension(this, id, @base, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementField(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementField(this, id, xpath, additionalAttributes, parent);
        }

        /// <summary>
        /// Takes both name and ref and forwards them as given; no choice between them is made here.
        /// </summary>
        public BigXmlNode CreateElementGroup(string id, string name, string @ref, string maxOccurs, string minOccurs,
                                             IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementGroup(this, id, name, @ref, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementImport(string id, string @namespace, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementImport(this, id, @namespace, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementInclude(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementInclude(this, id, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementKey(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementKey(this, id, name, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementKeyRef(string id, string name, string refer, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementKeyRef(this, id, name, refer, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementList(string id, string itemType, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementList(this, id, itemType, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementNotation(string id, string name, string @public, string system, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementNotation(this, id, name, @public, system, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementRedefine(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementRedefine(this, id, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementRestriction(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementRestriction(this, id, @base, additionalAttributes, parent);
        }

        /// <summary>
        /// Forwards the xmlns value along with the other schema-level defaults, unchanged, to the
        /// factory.
        /// </summary>
        public BigXmlNode CreateElementSchema(string id, Form? attributeFormDefault, Form? elementFormDefault, string blockDefault,
                                              string finalDefault, string targetNamespace, string version, string xmlns,
                                              IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementSchema(this, id, attributeFormDefault, elementFormDefault, blockDefault, finalDefault, targetNamespace, version, xmlns, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSelector(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementSelector(this, id, xpath, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSequence(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementSequence(this, id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSimpleContent(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementSimpleContent(this, id, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSimpleType(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementSimpleType(this, id, name, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementUnion(string id, string memberTypes, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementUnion(this, id, memberTypes, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementUnique(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent) {
            return XsdFactory.CreateElementUnique(this, id, name, additionalAttributes, parent);
        }

        /// <summary>
        /// Each facet creator maps to exactly one XsdFacet member and passes the value text
        /// unchanged; unlike the other creators they take no id, parent or additional attributes.
        /// </summary>
        public BigXmlNode CreateElementEnumeration(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.enumeration, value);
        }

        public BigXmlNode CreateElementFractionDigits(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.fractionDigits, value);
        }

        public BigXmlNode CreateElementLength(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.length, value);
        }

        public BigXmlNode CreateElementMaxExclusive(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.maxExclusive, value);
        }

        public BigXmlNode CreateElementMaxInclusive(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.maxInclusive, value);
        }

        public BigXmlNode CreateElementMaxLength(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.maxLength, value);
        }

        public BigXmlNode CreateElementMinExclusive(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.minExclusive, value);
        }

        public BigXmlNode CreateElementMinInclusive(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.minInclusive, value);
        }

        public BigXmlNode CreateElementMinLength(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.minLength, value);
        }

        public BigXmlNode CreateElementPattern(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.pattern, value);
        }

        public BigXmlNode CreateElementTotalDigits(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.totalDigits, value);
        }

        /// <summary>
        /// Last of the facet creators; the value is not checked here against the facet, so any text
        /// reaches XsdFactory.CreateFacet.
        /// </summary>
        public BigXmlNode CreateElementWhiteSpace(string value) {
            return XsdFactory.CreateFacet(this, XsdFacet.whiteSpace, value);
        }

        #endregion


        #region IXsdModel Members


        /// <summary>
        /// Projects each node from ListNamedAttributes to the value of its name attribute; the
        /// indexer lookup always finds the key because that list yields only nodes containing it.
        /// Two declarations with the same name give two equal strings.
        /// </summary>
        public IEnumerable<string> NamedAttributes {
            get { return ListNamedAttributes().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        public IEnumerable<string> NamedSimpleTypes {
            get { return ListNamedSimpleTypes().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        public IEnumerable<string> NamedComplexTypes {
            get { return ListNamedComplexTypes().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        public IEnumerable<string> NamedAttributeGroups {
            get { return ListNamedAttributeGroups().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        /// <summary>
        /// Same projection as the other Named properties, built on ListNamedGroups; the sequence is
        /// lazy, so it reflects Nodes at the time it is enumerated.
        /// </summary>
        public IEnumerable<string> NamedGroups {
            get { return ListNamedGroups().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        public IEnumerable<string> NamedElements {
            get { return ListNamedElements().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        public IEnumerable<string> NamedKeyElements {
            get { return ListNamedKeyElements().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        /// <summary>
        /// Last of the name projections; like the others it is rebuilt on each enumeration, and the
        /// order follows Nodes.Values.
        /// </summary>
        public IEnumerable<string> NamedUniqueElements {
            get { return ListNamedUniqueElements().Select(n => n.Attributes[BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)].Value); }
        }

        /// <summary>
        /// Comes from XsdDataTypeHelper and does not depend on the loaded document.
        /// </summary>
        public IEnumerable<XsdBuiltInDataType> ListBuiltInDataTypes() {
            return XsdDataTypeHelper.ListBuiltInXsdTypes();
        }

        /// <summary>
        /// Matches on LocalName only, so neither prefix nor namespace is checked, and requires the
        /// key CreateKey builds for name with both other parts empty. For example, an attribute
        /// node carrying only ref is skipped, while one with name="lang" is returned. Where is
        /// deferred, so the filter runs again each time the result is enumerated.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedAttributes() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "attribute" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter as ListNamedAttributes with simpleType as the local name; anonymous simple
        /// types without a name attribute are left out.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedSimpleTypes() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "simpleType" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with complexType; like the others it returns nodes rather than names, for
        /// callers that need the node itself.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedComplexTypes() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "complexType" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with attributeGroup; a reference such as one carrying only ref is excluded
        /// because it has no name attribute.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedAttributeGroups() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "attributeGroup" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with group; the result backs NamedGroups.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedGroups() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "group" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with element; an element that only refers to another through ref is left
        /// out.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedElements() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "element" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with key as the local name; keyref nodes do not match because the local name
        /// must equal key exactly.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedKeyElements() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "key" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        /// <summary>
        /// Same filter with unique; the comparison is ordinal and case-sensitive, so a node named
        /// Unique would not match.
        /// </summary>
        public IEnumerable<BigXmlNode> ListNamedUniqueElements() {
            var ret = Nodes.Values.Where(n =>
                n.LocalName == "unique" &&
                n.Attributes.ContainsKey(BigXmlAttribute.CreateKey(string.Empty, "name", string.Empty)));
            return ret;
        }

        #endregion
    }
}
