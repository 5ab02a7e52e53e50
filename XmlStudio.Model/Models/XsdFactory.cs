/*
 * Builds XML Schema nodes inside an IXsdModel, one public method per schema element kind plus
 * facets and a bare element. Most methods follow the same path. First they check the nullable
 * XsdElement parent kind and throw InvalidOperationException for a kind the method does not list;
 * a null parent skips the check. Next they collect attributes in a local list through the private
 * helpers, leaving out empty optional values and throwing for missing required ones. Finally a
 * private CreateElement overload asks the model for a node in the xs namespace under
 * model.XsPrefix and adds the collected attributes in list order. The only shared state is the
 * namespace constant, so calls can come in any order.
 */
namespace XmlStudio.Models
{
    using System;
    using System.Collections.Generic;
    using XmlStudio.DataLayer;
    using XmlStudio.Interfaces;

    /// <summary>
    /// Constructs XSD elements
    /// </summary>
    internal static class XsdFactory
    {
        /// <summary>Defines the xs URI for XML Schema.</summary>
        private const string XsNamespaceUri = "http://www.w3.org/2001/XMLSchema";

        #region Schema element factories

        /// <summary>
        /// Creates xs:all element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>all element</returns>
        public static BigXmlNode CreateElementAll(IXsdModel model, string id, int? maxOccurs, int? minOccurs,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for all: null, group, complexType, restriction or extension pass through
            // the empty branch. Any other kind drops to the throw below. For example, a Sequence
            // parent is rejected before any attribute is built.
            if (!parent.HasValue || parent == XsdElement.Group || parent == XsdElement.ComplexType ||
                parent == XsdElement.Restriction || parent == XsdElement.Extension)
            {
            }
            else if (parent != null)
            {
                // Reached only when parent holds a kind outside the allowed set. Because
                // string.Format calls ToString on the nullable, the message shows the enum member
                // name, e.g. "all can't be a child of parent Sequence".
                throw new InvalidOperationException(string.Format("all can't be a child of parent {0}", parent.ToString()));
            }

            // Attributes are only gathered here and applied in the final CreateElement call. Any
            // ArgumentException thrown below therefore happens before model.CreateElement runs, so
            // no node is created in the model.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            // The id attribute is added first for this element and is left out when id is null or
            // empty.
            AddIdAttribute(attributes, id);
            if (maxOccurs != null)
            {
                // Only 1 is accepted. A maxOccurs of 0 or 2 throws ArgumentException, while null
                // leaves the attribute out so the schema default applies.
                if (maxOccurs != 1)
                {
                    throw new ArgumentException("maxOccurs must be 1");
                }

                // The int is formatted with ToString, so the only value that reaches this line is
                // written as the text "1".
                AddXsdAttribute(attributes, "maxOccurs", maxOccurs.Value.ToString());
            }

            if (minOccurs != null)
            {
                // Any int value is accepted here and written as its decimal text, e.g. 0 becomes
                // "0". Null leaves the attribute out.
                AddXsdAttribute(attributes, "minOccurs", minOccurs.Value.ToString());
            }

            // Caller-supplied prefixed attributes are appended after the xs attributes, so the
            // model receives them last.
            AddAdditionalAttributes(attributes, additionalAttributes);
            // The three-argument overload places the node in the xs namespace with the model's
            // prefix and then adds the attributes in list order.
            return CreateElement(model, "all", attributes);
        }

        /// <summary>
        /// Creates xs:annotation element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>annotation element</returns>
        public static BigXmlNode CreateElementAnnotation(IXsdModel model, string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // This method has no parent check. The parent argument is never read, so annotation is
            // accepted under any parent or none.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            // Only an optional id and the caller's extra attributes are written; annotation takes
            // no other attributes here.
            AddIdAttribute(attributes, id);
            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "annotation" in the xs namespace.
            return CreateElement(model, "annotation", attributes);
        }

        /// <summary>
        /// Creates xs:any element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="namespace">namespace</param>
        /// <param name="processContents">processContents</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>any element</returns>
        public static BigXmlNode CreateElementAny(IXsdModel model, string id, string maxOccurs, string minOccurs, string @namespace, ProcessContents? processContents,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for any: null, sequence or choice. Any other kind throws
            // InvalidOperationException naming that kind.
            if (!parent.HasValue || parent == XsdElement.Sequence || parent == XsdElement.Choice)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("any can't be a child of parent {0}", parent.ToString()));
            }

            // The attribute order is fixed: id, maxOccurs, minOccurs, namespace, processContents,
            // then the extra attributes.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // maxOccurs is checked before minOccurs. If both are invalid, the ArgumentException
            // reports maxOccurs. Valid values are a non-negative int or "unbounded".
            ParseMaxOccurs(maxOccurs, attributes);
            // minOccurs must be a non-negative int. An empty string or null leaves the attribute
            // out.
            ParseMinOccurs(minOccurs, attributes);

            // namespace is passed through as one unparsed string and is left out when null or
            // empty.
            if (!string.IsNullOrEmpty(@namespace))
            {
                AddXsdAttribute(attributes, "namespace", @namespace);
            }

            if (processContents != null)
            {
                // On a nullable with a value, ToString returns the enum member name, which is then
                // lower-cased. A member named Skip would be written as "skip". A null
                // processContents writes nothing.
                AddXsdAttribute(attributes, "processContents", processContents.ToString().ToLower());
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "any" in the xs namespace.
            return CreateElement(model, "any", attributes);
        }

        /// <summary>
        /// Creates xs:anyAttribute element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="namespace">namespace</param>
        /// <param name="processContents">processContents</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>anyAttribute element</returns>
        public static BigXmlNode CreateElementAnyAttribute(IXsdModel model, string id, string @namespace, ProcessContents? processContents,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for anyAttribute: null, complexType, extension, restriction or
            // attributeGroup.
            if (!parent.HasValue || parent == XsdElement.ComplexType || parent == XsdElement.Extension ||
                parent == XsdElement.Restriction || parent == XsdElement.AttributeGroup)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("anyAttribute can't be a child of parent {0}", parent.ToString()));
            }

            // anyAttribute takes no occurrence attributes, so only id, namespace, processContents
            // and the extra attributes are collected.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);

            // namespace is optional and copied verbatim when present.
            if (!string.IsNullOrEmpty(@namespace))
            {
                AddXsdAttribute(attributes, "namespace", @namespace);
            }

            if (processContents != null)
            {
                // Uses the same lower-cased enum name conversion as CreateElementAny, so both
                // elements spell processContents values identically.
                AddXsdAttribute(attributes, "processContents", processContents.ToString().ToLower());
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag keeps the camel-case "anyAttribute" spelling.
            return CreateElement(model, "anyAttribute", attributes);
        }

        /// <summary>
        /// Creates xs:appInfo element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="source">source</param>
        /// <param name="parent">Parent element</param>
        /// <returns>appInfo element</returns>
        public static BigXmlNode CreateElementAppInfo(IXsdModel model, string source, XsdElement? parent)
        {
            // Parent rule for appInfo: null or annotation only.
            if (!parent.HasValue || parent == XsdElement.Annotation)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("appInfo can't be a child of parent {0}", parent.ToString()));
            }

            // This element takes no id and no extra attributes. The list can only ever hold
            // source.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            if (!string.IsNullOrEmpty(source))
            {
                // source is optional and written verbatim.
                AddXsdAttribute(attributes, "source", source);
            }

            // The tag is spelled all lower case as "appinfo", which differs from the casing in the
            // method name.
            return CreateElement(model, "appinfo", attributes);
        }

        /// <summary>
        /// Creates xs:attribute element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="default">Default</param>
        /// <param name="fixed">Fixed</param>
        /// <param name="form">Form</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="ref">Ref</param>
        /// <param name="type">Type</param>
        /// <param name="use">Use</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>attribute element</returns>
        public static BigXmlNode CreateElementAttribute(IXsdModel model, string @default, string @fixed, Form? form, string id, string name,
            string @ref, string type, Use? use, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for attribute: null, schema, complexType, restriction, extension or
            // attributeGroup.
            if (!parent.HasValue || parent == XsdElement.Schema ||
                parent == XsdElement.ComplexType || parent == XsdElement.Restriction || parent == XsdElement.Extension ||
                parent == XsdElement.AttributeGroup)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("attribute can't be a child of parent {0}", parent.ToString()));
            }

            // The attribute order here is default, fixed, form, id, name, ref, type, use. Unlike
            // most methods in this class, id is not placed first.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            if (!string.IsNullOrEmpty(@default))
            {
                // default and fixed are independent. Both are written when both are non-empty.
                AddXsdAttribute(attributes, "default", @default);
            }

            if (!string.IsNullOrEmpty(@fixed))
            {
                AddXsdAttribute(attributes, "fixed", @fixed);
            }

            if (form != null)
            {
                // The Form member name is lower-cased, so a member named Qualified would become
                // "qualified".
                AddXsdAttribute(attributes, "form", form.Value.ToString().ToLower());
            }

            // id is optional and sits after form in the attribute order for this element.
            AddIdAttribute(attributes, id);
            if (!string.IsNullOrEmpty(name))
            {
                // name and ref are written independently. Passing both puts both on the node.
                AddXsdAttribute(attributes, "name", name);
            }

            if (!string.IsNullOrEmpty(@ref))
            {
                AddXsdAttribute(attributes, "ref", @ref);
            }

            if (!string.IsNullOrEmpty(type))
            {
                // type is copied verbatim, including any prefix the caller included in the string.
                AddXsdAttribute(attributes, "type", type);
            }

            if (use != null)
            {
                // The Use member name is lower-cased. A null use writes nothing.
                AddXsdAttribute(attributes, "use", use.Value.ToString().ToLower());
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "attribute", attributes);
        }

        /// <summary>
        /// Creates xs:attributeGroup element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="ref">Ref</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>attributeGroup element</returns>
        public static BigXmlNode CreateElementAttributeGroup(IXsdModel model, string id, string name, string @ref, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for attributeGroup: null, schema, attributeGroup, complexType, extension
            // or restriction. The attributeGroup kind appears here, so attributeGroup can nest
            // inside attributeGroup.
            if (!parent.HasValue || parent == XsdElement.Schema || parent == XsdElement.AttributeGroup ||
                parent == XsdElement.ComplexType || parent == XsdElement.Extension || parent == XsdElement.Restriction)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("attributeGroup can't be a child of parent {0}", parent.ToString()));
            }

            // The order is id, name, ref, then extra attributes. All three xs attributes are
            // optional.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            if (!string.IsNullOrEmpty(name))
            {
                AddXsdAttribute(attributes, "name", name);
            }

            if (!string.IsNullOrEmpty(@ref))
            {
                AddXsdAttribute(attributes, "ref", @ref);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag keeps the camel-case "attributeGroup" spelling.
            return CreateElement(model, "attributeGroup", attributes);
        }

        /// <summary>
        /// Creates xs:choice element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>choice element</returns>
        public static BigXmlNode CreateElementChoice(IXsdModel model, string id, string maxOccurs, string minOccurs,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for choice: null, group, choice, sequence, complexType, restriction or
            // extension. This allows choice and sequence to nest in each other.
            if (!parent.HasValue || parent == XsdElement.Group || parent == XsdElement.Choice ||
                parent == XsdElement.Sequence || parent == XsdElement.ComplexType ||
                parent == XsdElement.Restriction || parent == XsdElement.Extension)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("choice can't be a child of parent {0}", parent.ToString()));
            }

            // Only id, the two occurrence bounds and the extra attributes are collected for
            // choice.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // The occurrence bounds go through the shared parsers. For example, maxOccurs
            // "unbounded" with minOccurs "0" is accepted, while minOccurs "-1" throws
            // ArgumentException.
            ParseMaxOccurs(maxOccurs, attributes);
            ParseMinOccurs(minOccurs, attributes);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "choice", attributes);
        }

        /// <summary>
        /// Creates xs:complexContent element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="mixed">mixed</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>complexContent element</returns>
        public static BigXmlNode CreateElementComplexContent(IXsdModel model, string id, bool? mixed, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for complexContent: null or complexType only.
            if (!parent.HasValue || parent == XsdElement.ComplexType)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("complexContent can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            if (mixed != null)
            {
                // "true" and "false" are written as literals because bool.ToString would produce
                // the capitalised "True" and "False".
                AddXsdAttribute(attributes, "mixed", mixed.Value ? "true" : "false");
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag keeps the camel-case "complexContent" spelling.
            return CreateElement(model, "complexContent", attributes);
        }

        /// <summary>
        /// Creates xs:complexType element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="abstract">Abstract</param>
        /// <param name="mixed">mixed</param>
        /// <param name="block">block</param>
        /// <param name="final">final</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>complexType element</returns>
        public static BigXmlNode CreateElementComplexType(IXsdModel model, string id, string name, bool? @abstract, bool? mixed, string block, string final,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for complexType: null, schema, redefine or element.
            if (!parent.HasValue || parent == XsdElement.Schema || parent == XsdElement.Redefine ||
                parent == XsdElement.Element)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("complexType can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();

            // The order is id, name, abstract, mixed, block, final, then extra attributes.
            AddIdAttribute(attributes, id);

            if (!string.IsNullOrEmpty(name))
            {
                AddXsdAttribute(attributes, "name", name);
            }

            if (@abstract != null)
            {
                // Nullable bools are written only when set, as lower-case literals. A null
                // abstract or mixed leaves the attribute out.
                AddXsdAttribute(attributes, "abstract", @abstract.Value ? "true" : "false");
            }

            if (mixed != null)
            {
                AddXsdAttribute(attributes, "mixed", mixed.Value ? "true" : "false");
            }

            if (!string.IsNullOrEmpty(block))
            {
                // block and final are copied as given, with no check on their content.
                AddXsdAttribute(attributes, "block", block);
            }

            if (!string.IsNullOrEmpty(final))
            {
                AddXsdAttribute(attributes, "final", final);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "complexType", attributes);
        }

        /// <summary>
        /// Creates xs:documentation element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="source">source</param>
        /// <param name="lang">Lang</param>
        /// <param name="parent">Parent element</param>
        /// <returns>documentation element</returns>
        public static BigXmlNode CreateElementDocumentation(IXsdModel model, string source, string lang, XsdElement? parent)
        {
            // Parent rule for documentation: null or annotation only.
            if (!parent.HasValue || parent == XsdElement.Annotation)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("documentation can't be a child of parent {0}", parent.ToString()));
            }

            // documentation takes neither id nor extra attributes. Only source and lang can be
            // written.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            if (!string.IsNullOrEmpty(source))
            {
                // source is optional and copied verbatim.
                AddXsdAttribute(attributes, "source", source);
            }

            if (!string.IsNullOrEmpty(lang))
            {
                // lang goes through AddNonXsdAttribute with prefix "xml", local name "lang" and
                // string.Empty as the namespace argument, rather than as an unprefixed xs
                // attribute.
                AddNonXsdAttribute(attributes, "xml", "lang", lang, string.Empty);
            }

            // The tag name is written as "documentation" in the xs namespace.
            return CreateElement(model, "documentation", attributes);
        }

        /// <summary>
        /// Creates xs:element element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="ref">Ref</param>
        /// <param name="type">Type</param>
        /// <param name="substitutionGroup">substitutionGroup</param>
        /// <param name="default">Default</param>
        /// <param name="fixed">Fixed</param>
        /// <param name="form">Form</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="nillable">nillable</param>
        /// <param name="abstract">Abstract</param>
        /// <param name="block">block</param>
        /// <param name="final">final</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>element element</returns>
        public static BigXmlNode CreateElementElement(IXsdModel model, string id, string name, string @ref, string type,
            string substitutionGroup, string @default, string @fixed, Form? form, string maxOccurs, string minOccurs,
            bool? nillable, bool? @abstract, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for element: null, group, sequence, schema, choice or all.
            if (!parent.HasValue || parent == XsdElement.Group || parent == XsdElement.Sequence ||
                parent == XsdElement.Schema || parent == XsdElement.Choice || parent == XsdElement.All)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("element can't be a child of parent {0}", parent.ToString()));
            }

            // The order is id, name, ref, type, substitutionGroup, default, fixed, form,
            // maxOccurs, minOccurs, nillable, abstract, block, final, then extra attributes.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();

            AddIdAttribute(attributes, id);

            if (!string.IsNullOrEmpty(name))
            {
                // name and ref are written independently. Both appear if both are non-empty.
                AddXsdAttribute(attributes, "name", name);
            }

            if (!string.IsNullOrEmpty(@ref))
            {
                AddXsdAttribute(attributes, "ref", @ref);
            }

            if (!string.IsNullOrEmpty(type))
            {
                AddXsdAttribute(attributes, "type", type);
            }

            if (!string.IsNullOrEmpty(substitutionGroup))
            {
                // substitutionGroup is copied verbatim when non-empty.
                AddXsdAttribute(attributes, "substitutionGroup", substitutionGroup);
            }

            if (!string.IsNullOrEmpty(@default))
            {
                AddXsdAttribute(attributes, "default", @default);
            }

            if (!string.IsNullOrEmpty(@fixed))
            {
                AddXsdAttribute(attributes, "fixed", @fixed);
            }

            if (form != null)
            {
                // The Form member name is lower-cased, matching the conversion used by the
                // attribute and schema methods.
                AddXsdAttribute(attributes, "form", form.Value.ToString().ToLower());
            }

            // Unlike choice, group, sequence and any, these strings are not passed to
            // ParseMaxOccurs or ParseMinOccurs. Any non-empty text is written as given.
            if (!string.IsNullOrEmpty(maxOccurs))
            {
                AddXsdAttribute(attributes, "maxOccurs", maxOccurs);
            }

            // minOccurs likewise takes any non-empty text, with no numeric parse.
            if (!string.IsNullOrEmpty(minOccurs))
            {
                AddXsdAttribute(attributes, "minOccurs", minOccurs);
            }

            if (nillable != null)
            {
                // nillable and abstract use the same lower-case "true"/"false" literals as
                // complexType.
                AddXsdAttribute(attributes, "nillable", nillable.Value ? "true" : "false");
            }

            if (@abstract != null)
            {
                AddXsdAttribute(attributes, "abstract", @abstract.Value ? "true" : "false");
            }

            if (!string.IsNullOrEmpty(block))
            {
                // block and final are copied as given when non-empty.
                AddXsdAttribute(attributes, "block", block);
            }

            if (!string.IsNullOrEmpty(final))
            {
                AddXsdAttribute(attributes, "final", final);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "element" in the xs namespace.
            return CreateElement(model, "element", attributes);
        }

        /// <summary>
        /// Creates xs:extension element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="base">Base</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>extension element</returns>
        public static BigXmlNode CreateElementExtension(IXsdModel model, string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for extension: null, simpleContent or complexContent.
            if (!parent.HasValue || parent == XsdElement.SimpleContent || parent == XsdElement.ComplexContent)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("extension can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();

            // id is added before base is checked. If base then throws, the local list is simply
            // discarded.
            AddIdAttribute(attributes, id);

            // base is required. A null or an empty string both throw ArgumentNullException with
            // parameter name "base".
            if (string.IsNullOrEmpty(@base))
            {
                throw new ArgumentNullException("base");
            }

            // base is copied verbatim, e.g. a qualified type name string.
            AddXsdAttribute(attributes, "base", @base);

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "extension", attributes);
        }

        /// <summary>
        /// Creates xs:field element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="xpath">XPath</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>field element</returns>
        public static BigXmlNode CreateElementField(IXsdModel model, string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for field: null, key, keyRef or unique. This is the same set used by
            // selector.
            if (!parent.HasValue || parent == XsdElement.Key || parent == XsdElement.KeyRef || parent == XsdElement.Unique)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("field can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);

            // xpath is required. Null or empty throws ArgumentNullException("xpath") before the
            // node is created.
            if (string.IsNullOrEmpty(xpath))
            {
                throw new ArgumentNullException("xpath");
            }

            // The XPath text is not parsed; it is stored as the attribute value unchanged.
            AddXsdAttribute(attributes, "xpath", xpath);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "field", attributes);
        }

        /// <summary>
        /// Creates xs:group element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="ref">Ref</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>group element</returns>
        public static BigXmlNode CreateElementGroup(IXsdModel model, string id, string name, string @ref, string maxOccurs, string minOccurs,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for group: null, schema, complexType, extension, restriction, choice or
            // sequence.
            if (!parent.HasValue || parent == XsdElement.Schema ||
                parent == XsdElement.ComplexType || parent == XsdElement.Extension || parent == XsdElement.Restriction ||
                parent == XsdElement.Choice || parent == XsdElement.Sequence)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("group can't be a child of parent {0}", parent.ToString()));
            }

            // The order is id, name, ref, maxOccurs, minOccurs, then extra attributes.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            if (!string.IsNullOrEmpty(name))
            {
                AddXsdAttribute(attributes, "name", name);
            }

            if (!string.IsNullOrEmpty(@ref))
            {
                AddXsdAttribute(attributes, "ref", @ref);
            }

            // Occurrence bounds use the shared parsers, so a maxOccurs of "abc" throws
            // ArgumentException while "unbounded" is written.
            ParseMaxOccurs(maxOccurs, attributes);
            ParseMinOccurs(minOccurs, attributes);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "group", attributes);
        }

        /// <summary>
        /// Creates xs:import element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="namespace">namespace</param>
        /// <param name="schemaLocation">schemaLocation</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>import element</returns>
        public static BigXmlNode CreateElementImport(IXsdModel model, string id, string @namespace, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for import: null or schema only.
            if (!parent.HasValue || parent == XsdElement.Schema)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("import can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // Both namespace and schemaLocation are optional here. Either, both or neither may be
            // written.
            if (!string.IsNullOrEmpty(@namespace))
            {
                AddXsdAttribute(attributes, "namespace", @namespace);
            }

            if (!string.IsNullOrEmpty(schemaLocation))
            {
                AddXsdAttribute(attributes, "schemaLocation", schemaLocation);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "import" in the xs namespace.
            return CreateElement(model, "import", attributes);
        }

        /// <summary>
        /// Creates xs:include element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="schemaLocation">schemaLocation</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>include element</returns>
        public static BigXmlNode CreateElementInclude(IXsdModel model, string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for include: null or schema only.
            if (!parent.HasValue || parent == XsdElement.Schema)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("include can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // For include, schemaLocation is required. Null or empty throws
            // ArgumentNullException("schemaLocation").
            if (string.IsNullOrEmpty(schemaLocation))
            {
                throw new ArgumentNullException("schemaLocation");
            }

            // The location string is stored as given; nothing here resolves or loads it.
            AddXsdAttribute(attributes, "schemaLocation", schemaLocation);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "include", attributes);
        }

        /// <summary>
        /// Creates xs:key element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>key element</returns>
        public static BigXmlNode CreateElementKey(IXsdModel model, string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for key: null or element only.
            if (!parent.HasValue || parent == XsdElement.Element)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("key can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);

            // name is required for key. Null or empty throws ArgumentNullException("name").
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // The name is written after id, followed only by the extra attributes.
            AddXsdAttribute(attributes, "name", name);

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "key", attributes);
        }

        /// <summary>
        /// Creates xs:keyRef element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="refer">Refer</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>keyRef element</returns>
        public static BigXmlNode CreateElementKeyRef(IXsdModel model, string id, string name, string refer, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for keyRef: null or element only.
            if (!parent.HasValue || parent == XsdElement.Element)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("keyRef can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // name is checked first and then refer. If both are missing, the exception reports
            // "name".
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            AddXsdAttribute(attributes, "name", name);

            // refer is required. Null or empty throws ArgumentNullException("refer").
            if (string.IsNullOrEmpty(refer))
            {
                throw new ArgumentNullException("refer");
            }

            AddXsdAttribute(attributes, "refer", refer);
            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag is spelled all lower case as "keyref", which differs from the casing in the
            // method name.
            return CreateElement(model, "keyref", attributes);
        }

        /// <summary>
        /// Creates xs:list element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="itemType">ItemType</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>list element</returns>
        public static BigXmlNode CreateElementList(IXsdModel model, string id, string itemType, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for list: null or simpleType only.
            if (!parent.HasValue || parent == XsdElement.SimpleType)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("list can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // itemType is optional and copied verbatim.
            if (!string.IsNullOrEmpty(itemType))
            {
                AddXsdAttribute(attributes, "itemType", itemType);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "list", attributes);
        }

        /// <summary>
        /// Creates xs:notation element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="public">Public</param>
        /// <param name="system">System</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>notation element</returns>
        public static BigXmlNode CreateElementNotation(IXsdModel model, string id, string name, string @public, string system, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for notation: null or schema only.
            if (!parent.HasValue || parent == XsdElement.Schema)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("notation can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // name and public are both required and are checked in that order. A missing name is
            // reported before a missing public.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            AddXsdAttribute(attributes, "name", name);

            // The exception names the parameter "public", without the @ prefix used in the C#
            // identifier.
            if (string.IsNullOrEmpty(@public))
            {
                throw new ArgumentNullException("public");
            }

            AddXsdAttribute(attributes, "public", @public);
            // system is optional and written after public.
            if (!string.IsNullOrEmpty(system))
            {
                AddXsdAttribute(attributes, "system", system);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "notation" in the xs namespace.
            return CreateElement(model, "notation", attributes);
        }

        /// <summary>
        /// Creates xs:redefine element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="schemaLocation">schemaLocation</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>redefine element</returns>
        public static BigXmlNode CreateElementRedefine(IXsdModel model, string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for redefine: null or schema only.
            if (!parent.HasValue || parent == XsdElement.Schema)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("redefine can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // schemaLocation is required here, using the same check and exception as include.
            if (string.IsNullOrEmpty(schemaLocation))
            {
                throw new ArgumentNullException("schemaLocation");
            }

            AddXsdAttribute(attributes, "schemaLocation", schemaLocation);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "redefine", attributes);
        }

        /// <summary>
        /// Creates xs:restriction element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="base">Base</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>restriction element</returns>
        public static BigXmlNode CreateElementRestriction(IXsdModel model, string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for restriction: null, simpleType, simpleContent or complexContent.
            if (!parent.HasValue || parent == XsdElement.SimpleType || parent == XsdElement.SimpleContent
                || parent == XsdElement.ComplexContent)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("restriction can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();

            AddIdAttribute(attributes, id);

            // base is required. Null or empty throws ArgumentNullException("base"), the same as
            // for extension.
            if (string.IsNullOrEmpty(@base))
            {
                throw new ArgumentNullException("base");
            }

            // base is copied verbatim after id.
            AddXsdAttribute(attributes, "base", @base);

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "restriction", attributes);
        }

        /// <summary>
        /// Creates xs:schema element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="attributeFormDefault">AttributeFormDefault</param>
        /// <param name="elementFormDefault">ElementFormDefault</param>
        /// <param name="blockDefault">BlockDefault</param>
        /// <param name="finalDefault">FinalDefault</param>
        /// <param name="targetNamespace">TargetNamespace</param>
        /// <param name="version">Version</param>
        /// <param name="xmlns">xmlns</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>schema element</returns>
        public static BigXmlNode CreateElementSchema(IXsdModel model, string id, Form? attributeFormDefault, Form? elementFormDefault, string blockDefault, string finalDefault,
            string targetNamespace, string version, string xmlns, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // schema is a root element. A parent of any kind throws InvalidOperationException, and
            // only null is accepted.
            if (parent != null)
            {
                throw new InvalidOperationException("element schema cannot have parent.");
            }

            // The order is id, attributeFormDefault, elementFormDefault, blockDefault,
            // finalDefault, targetNamespace, version, then extra attributes.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            if (attributeFormDefault != null)
            {
                // Form defaults use the lower-cased enum member name, the same conversion as the
                // form attribute.
                AddXsdAttribute(attributes, "attributeFormDefault", attributeFormDefault.Value.ToString().ToLower());
            }

            if (elementFormDefault != null)
            {
                AddXsdAttribute(attributes, "elementFormDefault", elementFormDefault.Value.ToString().ToLower());
            }

            if (!string.IsNullOrEmpty(blockDefault))
            {
                // blockDefault and finalDefault are copied as given when non-empty.
                AddXsdAttribute(attributes, "blockDefault", blockDefault);
            }

            if (!string.IsNullOrEmpty(finalDefault))
            {
                AddXsdAttribute(attributes, "finalDefault", finalDefault);
            }

            if (!string.IsNullOrEmpty(targetNamespace))
            {
                // targetNamespace is an ordinary unprefixed attribute here, written only when
                // non-empty.
                AddXsdAttribute(attributes, "targetNamespace", targetNamespace);
            }

            if (!string.IsNullOrEmpty(version))
            {
                // version is copied verbatim when non-empty.
                AddXsdAttribute(attributes, "version", version);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            // Only schema uses the five-argument overload. The node's namespace comes from the
            // caller's xmlns argument rather than XsNamespaceUri, while the prefix is still
            // model.XsPrefix.
            return CreateElement(model, "schema", xmlns, model.XsPrefix, attributes);
        }

        /// <summary>
        /// Creates xs:selector element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="xpath">XPath</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>selector element</returns>
        public static BigXmlNode CreateElementSelector(IXsdModel model, string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for selector: null, key, keyRef or unique.
            if (!parent.HasValue || parent == XsdElement.Key || parent == XsdElement.KeyRef || parent == XsdElement.Unique)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("selector can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);

            // xpath is required. Null or empty throws ArgumentNullException("xpath").
            if (string.IsNullOrEmpty(xpath))
            {
                throw new ArgumentNullException("xpath");
            }

            // The XPath text is stored unchanged as the attribute value.
            AddXsdAttribute(attributes, "xpath", xpath);
            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "selector", attributes);
        }

        /// <summary>
        /// Creates xs:sequence element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>sequence element</returns>
        public static BigXmlNode CreateElementSequence(IXsdModel model, string id, string maxOccurs, string minOccurs,
            IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for sequence: null, group, choice, sequence, complexType, restriction or
            // extension. This is the same set as choice.
            if (!parent.HasValue || parent == XsdElement.Group || parent == XsdElement.Choice ||
                parent == XsdElement.Sequence || parent == XsdElement.ComplexType ||
                parent == XsdElement.Restriction || parent == XsdElement.Extension)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("sequence can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // maxOccurs is parsed before minOccurs, so an invalid maxOccurs throws first.
            ParseMaxOccurs(maxOccurs, attributes);
            ParseMinOccurs(minOccurs, attributes);

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "sequence" in the xs namespace.
            return CreateElement(model, "sequence", attributes);
        }

        /// <summary>
        /// Creates xs:simpleContent element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>simpleContent element</returns>
        public static BigXmlNode CreateElementSimpleContent(IXsdModel model, string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for simpleContent: null or complexType only.
            if (!parent.HasValue || parent == XsdElement.ComplexType)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("simpleContent can't be a child of parent {0}", parent.ToString()));
            }

            // simpleContent takes only id and the extra attributes.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "simpleContent", attributes);
        }

        /// <summary>
        /// Creates xs:simpleType element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>simpleType element</returns>
        public static BigXmlNode CreateElementSimpleType(IXsdModel model, string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for simpleType: null, attribute, element, schema, restriction, list or
            // union.
            if (!parent.HasValue || parent == XsdElement.Attribute || parent == XsdElement.Element ||
                parent == XsdElement.Schema || parent == XsdElement.Restriction || parent == XsdElement.List ||
                parent == XsdElement.Union)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("simpleType can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // name is optional, so the same method builds both named and anonymous simpleType
            // nodes.
            if (!string.IsNullOrEmpty(name))
            {
                AddXsdAttribute(attributes, "name", name);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "simpleType", attributes);
        }

        /// <summary>
        /// Creates xs:union element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="memberTypes">MemberTypes</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>union element</returns>
        public static BigXmlNode CreateElementUnion(IXsdModel model, string id, string memberTypes, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for union: null or simpleType only.
            if (!parent.HasValue || parent == XsdElement.SimpleType)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("union can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // memberTypes is copied as one unparsed string when non-empty.
            if (!string.IsNullOrEmpty(memberTypes))
            {
                AddXsdAttribute(attributes, "memberTypes", memberTypes);
            }

            AddAdditionalAttributes(attributes, additionalAttributes);
            return CreateElement(model, "union", attributes);
        }

        /// <summary>
        /// Creates xs:unique element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="id">id</param>
        /// <param name="name">Name</param>
        /// <param name="additionalAttributes">List of namespace-prefixed attributes</param>
        /// <param name="parent">Parent element</param>
        /// <returns>unique element</returns>
        public static BigXmlNode CreateElementUnique(IXsdModel model, string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            // Parent rule for unique: null or element only.
            if (!parent.HasValue || parent == XsdElement.Element)
            {
            }
            else if (parent != null)
            {
                throw new InvalidOperationException(string.Format("unique can't be a child of parent {0}", parent.ToString()));
            }

            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddIdAttribute(attributes, id);
            // name is required. Null or empty throws ArgumentNullException("name").
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            AddXsdAttribute(attributes, "name", name);

            AddAdditionalAttributes(attributes, additionalAttributes);
            // The tag name is written as "unique" in the xs namespace.
            return CreateElement(model, "unique", attributes);
        }
        #endregion

        #region Facet element factories
        /// <summary>
        /// Creates xs:*** facet element
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="facet">fascet</param>
        /// <param name="value">value</param>
        /// <returns>facet element</returns>
        public static BigXmlNode CreateFacet(IXsdModel model, XsdFacet facet, string value)
        {
            // There is no parent parameter or check. The value attribute is added unconditionally,
            // even when value is null or empty.
            List<IBigXmlAttribute> attributes = new List<IBigXmlAttribute>();
            AddXsdAttribute(attributes, "value", value);
            // The tag is the XsdFacet member name exactly as ToString returns it, with no
            // lower-casing. The enum's spelling therefore becomes the element name.
            return CreateElement(model, facet.ToString(), attributes);
        } 
        #endregion

        #region Generic factory method
        /// <summary>
        /// Creates element with xs namespace
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="name">Element tag</param>
        /// <returns>Xml element</returns>
        public static BigXmlNode CreateElement(IXsdModel model, string name)
        {
            // Creates a node in the xs namespace with no attributes. It uses the same prefix and
            // URI as the private three-argument overload and is chosen over it by argument count.
            return model.CreateElement(model.XsPrefix, name, XsNamespaceUri);
        } 
        #endregion

        #region Internal Helper methods
        /// <summary>
        /// Parses minOccurs attribute
        /// </summary>
        /// <param name="minOccurs">minOccurs</param>
        /// <param name="attributes">List of xs attributes</param>
        private static void ParseMinOccurs(string minOccurs, ICollection<IBigXmlAttribute> attributes)
        {
            // A null or empty minOccurs adds nothing, which leaves the schema default in effect.
            if (!string.IsNullOrEmpty(minOccurs))
            {
                int minOccursNumber;
                // int.TryParse applies default integer parsing, so "0" and "5" pass. "-1", "abc"
                // and "3000000000", which overflows int, all fail.
                if (int.TryParse(minOccurs, out minOccursNumber) && minOccursNumber >= 0)
                {
                    // The original string is stored, not the parsed number. For example, " 7"
                    // parses as 7 but is written with its space.
                    AddXsdAttribute(attributes, "minOccurs", minOccurs);
                }
                else
                {
                    // Any rejected value throws ArgumentException with the message "minOccurs".
                    // Because this happens before the node exists, nothing is created in the
                    // model.
                    throw new ArgumentException("minOccurs");
                }
            }
        }

        /// <summary>
        /// Parses maxOccurs attribute
        /// </summary>
        /// <param name="maxOccurs">maxOccurs</param>
        /// <param name="attributes">List of xs attributes</param>
        private static void ParseMaxOccurs(string maxOccurs, ICollection<IBigXmlAttribute> attributes)
        {
            // A null or empty maxOccurs adds nothing.
            if (!string.IsNullOrEmpty(maxOccurs))
            {
                int maxOccursNumber;
                // Accepts a non-negative int or the exact lower-case text "unbounded". "Unbounded"
                // fails both tests, and "-2" fails the range test.
                if ((int.TryParse(maxOccurs, out maxOccursNumber) && maxOccursNumber >= 0) || maxOccurs == "unbounded")
                {
                    // As with minOccurs, the caller's original string is what gets written.
                    AddXsdAttribute(attributes, "maxOccurs", maxOccurs);
                }
                else
                {
                    // Rejected values throw ArgumentException with the message "maxOccurs" before
                    // any node is created.
                    throw new ArgumentException("maxOccurs");
                }
            }
        }

        /// <summary>
        /// Adds the xs attribute to list of attributes
        /// </summary>
        /// <param name="attributes">List of xs attributes</param>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        private static void AddXsdAttribute(ICollection<IBigXmlAttribute> attributes, string name, string value)
        {
            // Uses the two-argument BigXmlAttribute constructor, passing no prefix or namespace,
            // so xs attributes are unqualified.
            attributes.Add(new BigXmlAttribute(name, value));
        }

        /// <summary>
        /// Adds the attribute to list of attributes
        /// </summary>
        /// <param name="attributes">List of namespace-prefixed attributes</param>
        /// <param name="prefix">Prefix</param>
        /// <param name="localName">Local name</param>
        /// <param name="value">Attribute value</param>
        /// <param name="namespaceURI">Namespace URI</param>
        private static void AddNonXsdAttribute(ICollection<IBigXmlAttribute> attributes, string prefix, string localName, string value,
            string namespaceURI)
        {
            // The parameters are reordered for the constructor: prefix, localName, namespaceURI,
            // then value. Callers of this method pass value before namespaceURI.
            attributes.Add(new BigXmlAttribute(prefix, localName, namespaceURI, value));
        }

        /// <summary>
        /// Adds the id xs attribute to list of attributes
        /// </summary>
        /// <param name="attributes">List of namespace-prefixed attributes</param>
        /// <param name="value">Attribute value</param>
        private static void AddIdAttribute(ICollection<IBigXmlAttribute> attributes, string value)
        {
            // An empty or null id is skipped, so every factory can pass id through without
            // checking it.
            if (!string.IsNullOrEmpty(value))
            {
                AddXsdAttribute(attributes, "id", value);
            }
        }

        /// <summary>
        /// Adds the additional attributes to list of attributes
        /// </summary>
        /// <param name="attributes">List of namespace-prefixed attributes</param>
        /// <param name="additionalAttributes">Additional namespace-prefixed attributes</param>
        private static void AddAdditionalAttributes(ICollection<IBigXmlAttribute> attributes, IEnumerable<IBigXmlAttribute> additionalAttributes)
        {
            // A null additionalAttributes collection is treated as empty.
            if (additionalAttributes != null)
            {
                foreach (IBigXmlAttribute additionalAttribute in additionalAttributes)
                {
                    // Each caller attribute is copied field by field into a new BigXmlAttribute.
                    // The list then holds new objects carrying the caller's prefix, local name,
                    // value and namespace.
                    AddNonXsdAttribute(attributes, additionalAttribute.Prefix, additionalAttribute.LocalName,
                        additionalAttribute.Value, additionalAttribute.NamespaceURI);
                }
            }
        }

        /// <summary>
        /// Creates an element with xs namespace and attributes
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="name">Element tag</param>
        /// <param name="attributes">List of namespace-prefixed attributes</param>
        /// <returns>Xml element.</returns>
        private static BigXmlNode CreateElement(IXsdModel model, string name, IEnumerable<IBigXmlAttribute> attributes)
        {
            // The node is always placed in XsNamespaceUri under model.XsPrefix, whatever the
            // caller's list contains.
            BigXmlNode element = model.CreateElement(model.XsPrefix, name, XsNamespaceUri);
            foreach (IBigXmlAttribute attribute in attributes)
            {
                // Attributes are added one at a time in list order, so the order each factory
                // builds is the order the model receives them.
                model.AddAttribute(element, attribute.Prefix, attribute.LocalName, attribute.NamespaceURI, attribute.Value);
            }

            // The returned node is the one created by the model above.
            return element;
        }

        /// <summary>
        /// Creates element with attributes
        /// </summary>
        /// <param name="model">Xml model</param>
        /// <param name="name">Element tag</param>
        /// <param name="namespaceURI">Namespace URI</param>
        /// <param name="prefix">Element tag prefix</param>
        /// <param name="attributes">List of namespace-prefixed attributes</param>
        /// <returns>Xml element.</returns>
        private static BigXmlNode CreateElement(IXsdModel model, string name, string namespaceURI, string prefix, IEnumerable<IBigXmlAttribute> attributes)
        {
            // Unlike the three-argument overload, prefix and namespace come from the caller. This
            // is how schema uses its xmlns argument.
            BigXmlNode element = model.CreateElement(prefix, name, namespaceURI);
            foreach (IBigXmlAttribute attribute in attributes)
            {
                // The attribute loop is identical to the three-argument overload, so attribute
                // handling does not differ between the two.
                model.AddAttribute(element, attribute.Prefix, attribute.LocalName, attribute.NamespaceURI, attribute.Value);
            }

            return element;
        } 
        #endregion
    }
}
