/*
 * Three enumerations of XSD vocabulary: built-in data type names, schema element kinds and
 * constraining facets. IXsdModel returns XsdBuiltInDataType values and takes XsdElement values, so
 * both sit next to its factory and query members.
 */
namespace XmlStudio.DataLayer {
    public enum XsdBuiltInDataType {
        Entities, Entity, Id, IdRef, IdRefs, Language, Name, NCName, NMToken, NMTokens, NormalizedString, QName, String, Token, Date, DateTime, Duration, GDay, GMonth, GMonthDay, GYear, GYearMonth, Time, Byte, Decimal, Int, Integer, Long, NegativeInteger, NonNegativeInteger, NonPositiveInteger, PositiveInteger, Short, UnsignedLong, UnsignedInt, UnsignedShort, UnsignedByte, AnyUri, Base64Binary, Boolean, Double, Float, HexBinary, Notation
    }

    /// <summary>
    /// Besides the structural elements, this also lists the facets in PascalCase plus
    /// AnyWellFormedXml. It is the type of the nullable parent argument on IXsdModel's creation
    /// methods.
    /// </summary>
    public enum XsdElement { All, Annotation, Any, AnyAttribute, AppInfo, Attribute, AttributeGroup, Choice, ComplexContent, ComplexType, Documentation, Element, Extension, Field, Group, Import, Include, Key, KeyRef, List, Notation, Redefine, Restriction, Schema, Selector, Sequence, SimpleContent, SimpleType, Union, Unique, AnyWellFormedXml, Enumeration, FractionDigits, Length, MaxExclusive, MaxInclusive, MaxLength, MinExclusive, MinInclusive, MinLength, Pattern, TotalDigits, WhiteSpace }

    /// <summary>
    /// Unlike the other two enums, these members keep the lowercase spelling that facet elements
    /// have in XSD.
    /// </summary>
    public enum XsdFacet { enumeration, fractionDigits, length, maxExclusive, maxInclusive, maxLength, minExclusive, minInclusive, minLength, pattern, totalDigits, whiteSpace }
}
