/*
 * Describes, for each kind of XSD element, which child elements may appear inside it, as a small
 * tree built fresh on every call to GetContent. Leaves are XsdStructureItem entries that pair a
 * child ElementType with a Multiplicity. XsdStructureGroup nodes are added to the same lists, so a
 * group counts as an item; each group holds its own Items, an Operator and a Multiplicity. Items
 * only name a child kind and never inline that child's content, so a caller walking deeper calls
 * GetContent again for the named kind. Restriction is the one kind whose answer depends on the
 * parent argument, and kinds with no case return null.
 */
using System;
using System.Collections.Generic;

namespace XmlStudio.DataLayer {
	public static class XsdStructure {
		/// <summary>
		/// Builds and returns a new list on every call, so a caller may change it without affecting
		/// later calls. The parent argument is read only in the Restriction case and ignored by
		/// every other case. Null comes back for any kind without a case below, for example the
		/// facets such as Pattern or MinExclusive and AnyWellFormedXml. It also comes back for a
		/// Restriction whose parent is not SimpleType, SimpleContent or ComplexContent, so callers
		/// must check for null before enumerating.
		/// </summary>
		public static IEnumerable<XsdStructureItem> GetContent(XsdElement element, XsdElement? parent = null) {
			switch (element) {
				// A flat list with no group: at most one annotation, then any number of Element
				// children, zero included.
				case XsdElement.All:
                    return new List<XsdStructureItem> {
                        new XsdStructureItem{ ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						new XsdStructureItem{ ElementType = XsdElement.Element, Multiplicity = Multiplicity.ZeroOrMore },
				    };
				// Each alternative is marked One and the Or group itself is ZeroOrMore, so
				// repetition comes from the group. For example, the children appinfo,
				// documentation, appinfo are three picks of this group, and an empty annotation is
				// zero picks.
				case XsdElement.Annotation:
					var annotationGroup = new XsdStructureGroup();
					annotationGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.AppInfo, Multiplicity = Multiplicity.One } );
					annotationGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Documentation, Multiplicity = Multiplicity.One } );
					annotationGroup.Operator = GroupOperator.Or;
					annotationGroup.Multiplicity = Multiplicity.ZeroOrMore;
				    return new List<XsdStructureItem> { annotationGroup };
				// Like AnyAttribute, Field, Import, Include, Notation and Selector below, the only
				// allowed child is one optional annotation.
				case XsdElement.Any:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				case XsdElement.AnyAttribute:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// Content is not limited to schema kinds; AnyWellFormedXml stands for arbitrary
				// markup in any amount. Documentation below returns the same shape.
				case XsdElement.AppInfo:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.AnyWellFormedXml, Multiplicity = Multiplicity.ZeroOrMore },
				    };
				// Allows an optional annotation and at most one inline SimpleType.
				case XsdElement.Attribute:
					return new List<XsdStructureItem> {
						new XsdStructureItem{ ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						new XsdStructureItem{ ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.ZeroOrOne }
				    };
				// Attribute and AttributeGroup entries may mix in any order and count through the
				// repeated Or group. A nested AttributeGroup is one of the alternatives, and at
				// most one AnyAttribute may appear after the group in the list.
				case XsdElement.AttributeGroup:
					var attributeGroupGroup = new XsdStructureGroup();
					attributeGroupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
					attributeGroupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
					attributeGroupGroup.Operator = GroupOperator.Or;
					attributeGroupGroup.Multiplicity = Multiplicity.ZeroOrMore;
					return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						attributeGroupGroup,
						new XsdStructureItem { ElementType = XsdElement.AnyAttribute, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// Choice and Sequence appear as alternatives of their own kind, so the description
				// is recursive. Nesting stays finite only because each nested entry is just a kind
				// name that the caller resolves with a further GetContent call.
				case XsdElement.Choice:
					var choiceGroup = new XsdStructureGroup();
					choiceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Element, Multiplicity = Multiplicity.One } );
					choiceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					choiceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
					choiceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
					choiceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Any, Multiplicity = Multiplicity.One } );
					choiceGroup.Multiplicity = Multiplicity.ZeroOrMore;
					choiceGroup.Operator = GroupOperator.Or;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						choiceGroup,
				    };
				// Exactly one of Restriction or Extension is allowed. A caller that goes on to
				// describe that Restriction must pass ComplexContent as parent, or the Restriction
				// case throws.
				case XsdElement.ComplexContent:
					var complexContentGroup = new XsdStructureGroup();
					complexContentGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Restriction, Multiplicity = Multiplicity.One } );
					complexContentGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Extension, Multiplicity = Multiplicity.One } );
					complexContentGroup.Operator = GroupOperator.Or;
					complexContentGroup.Multiplicity = Multiplicity.One;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						complexContentGroup,
				    };
				// The tree is finalGroup (Or, One) over SimpleContent, ComplexContent and
				// mainGroup; mainGroup (And) holds an optional model group plus the attribute
				// block. For example, a complexType with a sequence and two attributes selects
				// mainGroup: groupGroup is used once for Sequence, attributesGroup is picked twice
				// and AnyAttribute zero times.
				case XsdElement.ComplexType:
					var groupGroup = new XsdStructureGroup();
					groupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					groupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.All, Multiplicity = Multiplicity.One } );
					groupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
					groupGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
					groupGroup.Operator = GroupOperator.Or;
					groupGroup.Multiplicity = Multiplicity.ZeroOrOne;
					var attributesGroup = new XsdStructureGroup();
					attributesGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
					attributesGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
					attributesGroup.Multiplicity = Multiplicity.ZeroOrMore;
					attributesGroup.Operator = GroupOperator.Or;
					// Wrapping the repeated attributes and the optional AnyAttribute in one And
					// group lets them act as a single unit inside mainGroup, next to the optional
					// model group.
					var attributesWithAnyAttributeGroup = new XsdStructureGroup();
					attributesWithAnyAttributeGroup.Items.Add( attributesGroup );
					attributesWithAnyAttributeGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.AnyAttribute, Multiplicity = Multiplicity.ZeroOrOne } );
					attributesWithAnyAttributeGroup.Multiplicity = Multiplicity.One;
					attributesWithAnyAttributeGroup.Operator = GroupOperator.And;
					var mainGroup = new XsdStructureGroup();
					mainGroup.Items.Add( groupGroup );
					mainGroup.Items.Add( attributesWithAnyAttributeGroup );
					mainGroup.Multiplicity = Multiplicity.One;
					mainGroup.Operator = GroupOperator.And;
					// Exactly one of simpleContent, complexContent or the model group part.
					var finalGroup = new XsdStructureGroup();
					finalGroup.Operator = GroupOperator.Or;
					finalGroup.Multiplicity = Multiplicity.One;
					finalGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleContent, Multiplicity = Multiplicity.One } );
					finalGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.ComplexContent, Multiplicity = Multiplicity.One } );
					finalGroup.Items.Add( mainGroup );
					return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						finalGroup
				    };
				case XsdElement.Documentation:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.AnyWellFormedXml, Multiplicity = Multiplicity.ZeroOrMore },
				    };
				// The inline type is optional and may be simple or complex but not both, because
				// the Or group is ZeroOrOne. It is followed by any number of Unique, Key or KeyRef
				// constraints in any mix.
				case XsdElement.Element:
					var elementGroup = new XsdStructureGroup();
					elementGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.One } );
					elementGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.ComplexType, Multiplicity = Multiplicity.One } );
					elementGroup.Multiplicity = Multiplicity.ZeroOrOne;
					elementGroup.Operator = GroupOperator.Or;
					var identitiesGroup = new XsdStructureGroup();
					identitiesGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Unique, Multiplicity = Multiplicity.One } );
					identitiesGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Key, Multiplicity = Multiplicity.One } );
					identitiesGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.KeyRef, Multiplicity = Multiplicity.One } );
					identitiesGroup.Multiplicity = Multiplicity.ZeroOrMore;
					identitiesGroup.Operator = GroupOperator.Or;
					// The And group keeps the inline type and the identity constraints together as
					// one required unit after the annotation.
					var group = new XsdStructureGroup();
					group.Items.Add( elementGroup );
					group.Items.Add( identitiesGroup );
					group.Multiplicity = Multiplicity.One;
					group.Operator = GroupOperator.And;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						group,
				    };
				// Allows an optional model group, then repeated attributes or attribute groups,
				// then an optional AnyAttribute, all inside group2.
				case XsdElement.Extension:
					var innerGroup = new XsdStructureGroup();
					innerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					innerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.All, Multiplicity = Multiplicity.One } );
					innerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
					innerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
					innerGroup.Multiplicity = Multiplicity.ZeroOrOne;
					innerGroup.Operator = GroupOperator.Or;
					var innerGroup2 = new XsdStructureGroup();
					innerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
					innerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
					innerGroup2.Multiplicity = Multiplicity.ZeroOrMore;
					innerGroup2.Operator = GroupOperator.Or;
					// No Operator or Multiplicity is set on group2, so it keeps whatever defaults
					// XsdStructureGroup gives. The ComplexType case instead sets And and One
					// explicitly on its equivalent group.
					var group2 = new XsdStructureGroup();
					group2.Items.Add( innerGroup );
					group2.Items.Add( innerGroup2 );
					group2.Items.Add( new XsdStructureItem { ElementType = XsdElement.AnyAttribute, Multiplicity = Multiplicity.ZeroOrOne } );
					return new List<XsdStructureItem>{
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						group2,
				    };
				case XsdElement.Field:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// Allows at most one of All, Choice or Sequence. Group and Element are not among
				// the alternatives, unlike the Choice and Sequence cases.
				case XsdElement.Group:
					var innerGroup3 = new XsdStructureGroup();
					innerGroup3.Items.Add( new XsdStructureItem { ElementType = XsdElement.All, Multiplicity = Multiplicity.One } );
					innerGroup3.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
					innerGroup3.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
					innerGroup3.Multiplicity = Multiplicity.ZeroOrOne;
					innerGroup3.Operator = GroupOperator.Or;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						innerGroup3,
				    };
				case XsdElement.Import:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				case XsdElement.Include:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// Selector is required exactly once and Field is OneOrMore, so a key needs at
				// least one field. KeyRef below has the same shape.
				case XsdElement.Key:
					var innerGroup4 = new XsdStructureGroup();
					innerGroup4.Items.Add( new XsdStructureItem { ElementType = XsdElement.Selector, Multiplicity = Multiplicity.One } );
					innerGroup4.Items.Add( new XsdStructureItem { ElementType = XsdElement.Field, Multiplicity = Multiplicity.OneOrMore } );
					innerGroup4.Multiplicity = Multiplicity.One;
					innerGroup4.Operator = GroupOperator.And;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						innerGroup4,
				    };
				case XsdElement.KeyRef:
					var innerGroup5 = new XsdStructureGroup();
					innerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.Selector, Multiplicity = Multiplicity.One } );
					innerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.Field, Multiplicity = Multiplicity.OneOrMore } );
					innerGroup5.Multiplicity = Multiplicity.One;
					innerGroup5.Operator = GroupOperator.And;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						innerGroup5,
				    };
				// Allows at most one inline SimpleType after the optional annotation.
				case XsdElement.List:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				case XsdElement.Notation:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// There is no separate leading annotation; Annotation is one alternative of the
				// repeated Or group, so annotations can be interleaved with redefinitions. For
				// example, annotation, simpleType, complexType counts as three picks of
				// innerGroup6, where the second and third go through innerInnerGroup.
				case XsdElement.Redefine:
					var innerInnerGroup = new XsdStructureGroup();
					innerInnerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.One } );
					innerInnerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.ComplexType, Multiplicity = Multiplicity.One } );
					innerInnerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					innerInnerGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
					innerInnerGroup.Multiplicity = Multiplicity.One;
					innerInnerGroup.Operator = GroupOperator.Or;
					var innerGroup6 = new XsdStructureGroup();
					innerGroup6.Items.Add( new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.One } );
					innerGroup6.Items.Add( innerInnerGroup );
					innerGroup6.Multiplicity = Multiplicity.ZeroOrMore;
					innerGroup6.Operator = GroupOperator.Or;
				    return new List<XsdStructureItem> {
						innerGroup6
				    };
				case XsdElement.Restriction:
					// Without a parent the content cannot be chosen, so the method throws with the
					// parameter name "parent" rather than returning null.
					if ( !parent.HasValue ) {
						throw new ArgumentNullException(
							"parent"
						);
					}
					// A parent outside the three cases below reaches the break and then the final
					// return of null, for example when parent is Element.
					switch ( parent.Value ) {
						// Under a simple type, the content is an optional base SimpleType followed
						// by any number of facets in any order. For example, minInclusive,
						// maxInclusive, pattern are three picks of the facet group.
						case XsdElement.SimpleType:
							var innerInnerGroup1 = new XsdStructureGroup();
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinExclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinInclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxExclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxInclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.TotalDigits, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.FractionDigits, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.Length, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinLength, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxLength, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.Enumeration, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.WhiteSpace, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Items.Add( new XsdStructureItem { ElementType = XsdElement.Pattern, Multiplicity = Multiplicity.One } );
							innerInnerGroup1.Multiplicity = Multiplicity.ZeroOrMore;
							innerInnerGroup1.Operator = GroupOperator.Or;
							// The And group with multiplicity One ties the optional base type and
							// the facet list together as the single required unit after the
							// annotation.
							var innerGroup7 = new XsdStructureGroup();
							innerGroup7.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.ZeroOrOne } );
							innerGroup7.Items.Add( innerInnerGroup1 );
							innerGroup7.Multiplicity = Multiplicity.One;
							innerGroup7.Operator = GroupOperator.And;
						    return new List<XsdStructureItem> {
								new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
								innerGroup7,
						    };
						// Uses the same facet set as the SimpleType parent, but the whole
						// base-type-plus-facets block is ZeroOrOne, and attributes plus an
						// optional AnyAttribute follow it.
						case XsdElement.SimpleContent:
							var innerInnerGroup2 = new XsdStructureGroup();
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinExclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinInclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxExclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxInclusive, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.TotalDigits, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.FractionDigits, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.Length, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MinLength, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.MaxLength, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.Enumeration, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.WhiteSpace, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Items.Add( new XsdStructureItem { ElementType = XsdElement.Pattern, Multiplicity = Multiplicity.One } );
							innerInnerGroup2.Multiplicity = Multiplicity.ZeroOrMore;
							innerInnerGroup2.Operator = GroupOperator.Or;
							var innerInnerGroup3 = new XsdStructureGroup();
							innerInnerGroup3.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.ZeroOrOne } );
							innerInnerGroup3.Items.Add( innerInnerGroup2 );
							innerInnerGroup3.Multiplicity = Multiplicity.ZeroOrOne;
							innerInnerGroup3.Operator = GroupOperator.And;
							var innerInnerGroup4 = new XsdStructureGroup();
							innerInnerGroup4.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
							innerInnerGroup4.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
							innerInnerGroup4.Multiplicity = Multiplicity.ZeroOrMore;
							innerInnerGroup4.Operator = GroupOperator.Or;
							// innerGroup8 has no Operator or Multiplicity assigned, so it keeps
							// the defaults of XsdStructureGroup.
							var innerGroup8 = new XsdStructureGroup();
							innerGroup8.Items.Add( innerInnerGroup4 );
							innerGroup8.Items.Add( new XsdStructureItem { ElementType = XsdElement.AnyAttribute, Multiplicity = Multiplicity.ZeroOrOne } );
						    return new List<XsdStructureItem> {
								new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
								innerInnerGroup3,
								innerGroup8,
						    };
						// Under complex content there are no facets. An optional model group,
						// repeated attributes and an optional AnyAttribute sit directly in the
						// returned list instead of being wrapped as in the ComplexType case.
						case XsdElement.ComplexContent:
							var innerInnerGroup5 = new XsdStructureGroup();
							innerInnerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
							innerInnerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.All, Multiplicity = Multiplicity.One } );
							innerInnerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
							innerInnerGroup5.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
							innerInnerGroup5.Multiplicity = Multiplicity.ZeroOrOne;
							innerInnerGroup5.Operator = GroupOperator.Or;
							var innerInnerGroup6 = new XsdStructureGroup();
							innerInnerGroup6.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
							innerInnerGroup6.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
							innerInnerGroup6.Multiplicity = Multiplicity.ZeroOrMore;
							innerInnerGroup6.Operator = GroupOperator.Or;
						    return new List<XsdStructureItem> {
								new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
								innerInnerGroup5,
								innerInnerGroup6,
								new XsdStructureItem { ElementType = XsdElement.AnyAttribute, Multiplicity = Multiplicity.ZeroOrOne },
						    };
					}
					break;
				case XsdElement.Selector:
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
				    };
				// Has the same alternatives and repetition as the Choice case: Element, Group,
				// Choice, Sequence and Any, mixed in any number.
				case XsdElement.Sequence:
					var innerGroup9 = new XsdStructureGroup();
					innerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Element, Multiplicity = Multiplicity.One } );
					innerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					innerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Choice, Multiplicity = Multiplicity.One } );
					innerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Sequence, Multiplicity = Multiplicity.One } );
					innerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Any, Multiplicity = Multiplicity.One } );
					innerGroup9.Multiplicity = Multiplicity.ZeroOrMore;
					innerGroup9.Operator = GroupOperator.Or;
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						innerGroup9,
				    };
				// Has no single leading annotation. innerInnerGroup7 covers the repeated Include,
				// Import, Redefine and Annotation entries, and innerInnerGroup10 covers the
				// repeated definitions that follow.
				case XsdElement.Schema:
					var innerInnerGroup7 = new XsdStructureGroup();
					innerInnerGroup7.Items.Add( new XsdStructureItem { ElementType = XsdElement.Include, Multiplicity = Multiplicity.One } );
					innerInnerGroup7.Items.Add( new XsdStructureItem { ElementType = XsdElement.Import, Multiplicity = Multiplicity.One } );
					innerInnerGroup7.Items.Add( new XsdStructureItem { ElementType = XsdElement.Redefine, Multiplicity = Multiplicity.One } );
					innerInnerGroup7.Items.Add( new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.One } );
					innerInnerGroup7.Multiplicity = Multiplicity.ZeroOrMore;
					innerInnerGroup7.Operator = GroupOperator.Or;
					var innerInnerGroup8 = new XsdStructureGroup();
					innerInnerGroup8.Items.Add( new XsdStructureItem { ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.One } );
					innerInnerGroup8.Items.Add( new XsdStructureItem { ElementType = XsdElement.ComplexType, Multiplicity = Multiplicity.One } );
					innerInnerGroup8.Items.Add( new XsdStructureItem { ElementType = XsdElement.Group, Multiplicity = Multiplicity.One } );
					innerInnerGroup8.Items.Add( new XsdStructureItem { ElementType = XsdElement.AttributeGroup, Multiplicity = Multiplicity.One } );
					innerInnerGroup8.Multiplicity = Multiplicity.One;
					innerInnerGroup8.Operator = GroupOperator.Or;
					// Nesting innerInnerGroup8 as one alternative means each pick is exactly one
					// of eight top-level kinds: SimpleType, ComplexType, Group, AttributeGroup,
					// Element, Attribute or Notation.
					var innerInnerGroup9 = new XsdStructureGroup();
					innerInnerGroup9.Items.Add( innerInnerGroup8 );
					innerInnerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Element, Multiplicity = Multiplicity.One } );
					innerInnerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Attribute, Multiplicity = Multiplicity.One } );
					innerInnerGroup9.Items.Add( new XsdStructureItem { ElementType = XsdElement.Notation, Multiplicity = Multiplicity.One } );
					innerInnerGroup9.Multiplicity = Multiplicity.One;
					innerInnerGroup9.Operator = GroupOperator.Or;
					// Each repetition is one definition followed by any number of annotations. For
					// example, import, element, annotation, complexType gives one pick of
					// innerInnerGroup7, then two picks of this group: element with one annotation,
					// and complexType with none.
					var innerInnerGroup10 = new XsdStructureGroup();
					innerInnerGroup10.Items.Add( innerInnerGroup9 );
					innerInnerGroup10.Items.Add( new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrMore } );
					innerInnerGroup10.Multiplicity = Multiplicity.ZeroOrMore;
					innerInnerGroup10.Operator = GroupOperator.And;
				    return new List<XsdStructureItem>{
						innerInnerGroup7,
						innerInnerGroup10
				    };
				// Exactly one of restriction or extension.
				case XsdElement.SimpleContent:
					var innerGroup10 = new XsdStructureGroup();
					innerGroup10.Operator = GroupOperator.Or;
					innerGroup10.Multiplicity = Multiplicity.One;
					innerGroup10.Items.Add( new XsdStructureItem { ElementType = XsdElement.Restriction, Multiplicity = Multiplicity.One } );
					innerGroup10.Items.Add( new XsdStructureItem { ElementType = XsdElement.Extension, Multiplicity = Multiplicity.One } );
				    // The Restriction offered here has to be described by calling GetContent with
				    // SimpleContent as parent.
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						innerGroup10
				    };
				// Exactly one of Restriction, List or Union is allowed. Describing that
				// Restriction needs SimpleType as the parent argument.
				case XsdElement.SimpleType:
					var innerGroup11 = new XsdStructureGroup();
					innerGroup11.Items.Add( new XsdStructureItem { ElementType = XsdElement.Restriction, Multiplicity = Multiplicity.One } );
					innerGroup11.Items.Add( new XsdStructureItem { ElementType = XsdElement.List, Multiplicity = Multiplicity.One } );
					innerGroup11.Items.Add( new XsdStructureItem { ElementType = XsdElement.Union, Multiplicity = Multiplicity.One } );
					innerGroup11.Multiplicity = Multiplicity.One;
					innerGroup11.Operator = GroupOperator.Or;
				    return new List<XsdStructureItem> {
						new XsdStructureItem {ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne},
						innerGroup11
				    };
				// Any number of inline member types are allowed, zero included.
				case XsdElement.Union:
				    return new List<XsdStructureItem> {
						new XsdStructureItem {ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne},
						new XsdStructureItem {ElementType = XsdElement.SimpleType, Multiplicity = Multiplicity.ZeroOrMore},
				    };
				// Has the same children as Key, but sequenceGroup gets no Operator or
				// Multiplicity, so it keeps the XsdStructureGroup defaults.
				case XsdElement.Unique:
					var sequenceGroup = new XsdStructureGroup();
					sequenceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Selector, Multiplicity = Multiplicity.One } );
					sequenceGroup.Items.Add( new XsdStructureItem { ElementType = XsdElement.Field, Multiplicity = Multiplicity.OneOrMore } );
				    return new List<XsdStructureItem> {
						new XsdStructureItem { ElementType = XsdElement.Annotation, Multiplicity = Multiplicity.ZeroOrOne },
						sequenceGroup
				    };
			}
			// This line is reached for kinds with no case and for a Restriction whose parent
			// matched none of the three inner cases.
			return null;
		}
	}
}
