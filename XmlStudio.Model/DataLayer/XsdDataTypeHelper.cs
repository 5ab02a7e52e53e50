/*
 * Maps between the XsdBuiltInDataType enum and the schema spellings of the built-in types, in both
 * directions. Two static lists hold the enum members and their spellings in the same order. The
 * listing methods return those lists directly, or paired by position through Zip.
 * GetTypeFromString and GetTypeName do the same mapping with their own switch statements rather
 * than the lists, so a new type must be added to both lists and both switches before every member
 * knows it. The class keeps no per-instance state, and all of its members are static.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace XmlStudio.DataLayer
{
    /// <summary>
    /// This class provides help with <see cref="XsdBuiltInDataType"/>
    /// </summary>
    public class XsdDataTypeHelper
    {

        /// <summary>
        /// Order matters: ListBuiltInXsdTypesTuple pairs this list with builtInXsdTypesString by
        /// position, so both lists must keep the same order and length.
        /// </summary>
        static private List<XsdBuiltInDataType> builtInXsdTypes = new List<XsdBuiltInDataType>() {
            XsdBuiltInDataType.AnyUri,
            XsdBuiltInDataType.Base64Binary,
            XsdBuiltInDataType.Boolean,
            XsdBuiltInDataType.Byte,
            XsdBuiltInDataType.Date,
            XsdBuiltInDataType.DateTime,
            XsdBuiltInDataType.Decimal,
            XsdBuiltInDataType.Double,
            XsdBuiltInDataType.Duration,
            XsdBuiltInDataType.Entities,
            XsdBuiltInDataType.Entity,
            XsdBuiltInDataType.Float,
            XsdBuiltInDataType.GDay,
            XsdBuiltInDataType.GMonth,
            XsdBuiltInDataType.GMonthDay,
            XsdBuiltInDataType.GYear,
            XsdBuiltInDataType.GYearMonth,
            XsdBuiltInDataType.HexBinary,
            XsdBuiltInDataType.Id,
            XsdBuiltInDataType.IdRef,
            XsdBuiltInDataType.IdRefs,
            XsdBuiltInDataType.Int,
            XsdBuiltInDataType.Integer,
            XsdBuiltInDataType.Language,
            XsdBuiltInDataType.Long,
            XsdBuiltInDataType.Name,
            XsdBuiltInDataType.NCName,
            XsdBuiltInDataType.NegativeInteger,
            XsdBuiltInDataType.NMToken,
            XsdBuiltInDataType.NMTokens,
            XsdBuiltInDataType.NonNegativeInteger,
            XsdBuiltInDataType.NonPositiveInteger,
            XsdBuiltInDataType.NormalizedString,
            XsdBuiltInDataType.Notation,
            XsdBuiltInDataType.PositiveInteger,
            XsdBuiltInDataType.QName,
            XsdBuiltInDataType.Short,
            XsdBuiltInDataType.String,
            XsdBuiltInDataType.Time,
            XsdBuiltInDataType.Token,
            XsdBuiltInDataType.UnsignedByte,
            XsdBuiltInDataType.UnsignedInt,
            XsdBuiltInDataType.UnsignedLong,
            XsdBuiltInDataType.UnsignedShort
        };

        /// <summary>
        /// Schema spellings in the same order as builtInXsdTypes; index 0 pairs AnyUri with
        /// "anyURI", index 18 Id with "ID".
        /// </summary>
        static private List<string> builtInXsdTypesString
            = new List<string>() {
            "anyURI",
            "base64Binary",
            "boolean",
            "byte",
            "date",
            "dateTime",
            "decimal",
            "double",
            "duration",
            "ENTITIES",
            "ENTITY",
            "float",
            "gDay",
            "gMonth",
            "gMonthDay",
            "gYear",
            "gYearMonth",
            "hexBinary",
            "ID",
            "IDREF",
            "IDREFS",
            "int",
            "integer",
            "language",
            "long",
            "Name",
            "NCName",
            "negativeInteger",
            "NMTOKEN",
            "NMTOKENS",
            "nonNegativeInteger",
            "nonPositiveInteger",
            "normalizedString",
            "NOTATION",
            "positiveInteger",
            "QName",
            "short",
            "string",
            "time",
            "token",
            "unsignedByte",
            "unsignedInt",
            "unsignedLong",
            "unsignedShort"
        };

        /// <summary>
        /// Load all available <see cref="XsdBuiltInDataType"/>
        /// </summary>
        /// <returns>All available <see cref="XsdBuiltInDataType"/></returns>
        public static IEnumerable<XsdBuiltInDataType> ListBuiltInXsdTypes() {
            // Returns the shared list itself, so a caller that casts it back to List can change it
            // for every later caller.
            return builtInXsdTypes;
        }

        /// <summary>
        /// Returns the shared spelling list itself, not a copy. Each entry equals GetTypeName of
        /// the enum at the same index in builtInXsdTypes; for example, index 5 pairs DateTime with
        /// "dateTime", which is also what GetTypeName(DateTime) returns.
        /// </summary>
        public static IEnumerable<string> ListBuiltInXsdTypesString() {
            // The spellings keep their schema casing here, such as "ENTITIES" or "NCName", unlike
            // the lower-cased labels GetTypeFromString matches against.
            return builtInXsdTypesString;
        }

        /// <summary>
        /// Zip stops at the shorter list, so a type added to only one list silently drops from the
        /// pairs.
        /// </summary>
        public static IEnumerable<Tuple<XsdBuiltInDataType, string>> ListBuiltInXsdTypesTuple() {
            // Zip is deferred, so the pairs are built when the caller enumerates, from whatever
            // the two lists hold at that moment. Each enumeration creates new Tuple objects, so
            // pairs from two enumerations are equal by value but are not the same references.
            return builtInXsdTypes.Zip(builtInXsdTypesString, (x, y) => new Tuple<XsdBuiltInDataType, string>(x, y));
        }

        /// <summary>
        /// Find Xml Schema type by its friendly string representation.
        /// </summary>
        /// <param name="type">Friendly representation of Xml Schema type.</param>
        /// <returns>Xml Schema data type.</returns>
        public static XsdBuiltInDataType? GetTypeFromString(string type) {
            // Matching is case-insensitive in any culture, so "DATETIME" and "dateTime" both give
            // DateTime; a null argument throws before the switch.
            switch (type.ToLowerInvariant())
            {
                // Labels are the lower-cased form of the schema spellings, because the input was
                // passed through ToLowerInvariant first; "anyURI" becomes "anyuri" and lands here.
                case "anyuri":
                    return XsdBuiltInDataType.AnyUri;
                case "base64binary":
                    return XsdBuiltInDataType.Base64Binary;
                case "boolean":
                    return XsdBuiltInDataType.Boolean;
                case "byte":
                    return XsdBuiltInDataType.Byte;
                case "date":
                    return XsdBuiltInDataType.Date;
                // The camel-case spelling "dateTime" from GetTypeName lowers to "datetime" and
                // matches this label, which is what makes the round trip work.
                case "datetime":
                    return XsdBuiltInDataType.DateTime;
                case "decimal":
                    return XsdBuiltInDataType.Decimal;
                case "double":
                    return XsdBuiltInDataType.Double;
                case "duration":
                    return XsdBuiltInDataType.Duration;
                // Spellings written in capitals in the schema lists, such as "ENTITIES", reach
                // this switch as "entities" after lowering.
                case "entities":
                    return XsdBuiltInDataType.Entities;
                case "entity":
                    return XsdBuiltInDataType.Entity;
                case "float":
                    return XsdBuiltInDataType.Float;
                case "gday":
                    return XsdBuiltInDataType.GDay;
                case "gmonth":
                    return XsdBuiltInDataType.GMonth;
                case "gmonthday":
                    return XsdBuiltInDataType.GMonthDay;
                case "gyear":
                    return XsdBuiltInDataType.GYear;
                case "gyearmonth":
                    return XsdBuiltInDataType.GYearMonth;
                case "hexbinary":
                    return XsdBuiltInDataType.HexBinary;
                // "ID", "Id" and "id" all lower to "id", so any casing returns
                // XsdBuiltInDataType.Id.
                case "id":
                    return XsdBuiltInDataType.Id;
                case "idref":
                    return XsdBuiltInDataType.IdRef;
                case "idrefs":
                    return XsdBuiltInDataType.IdRefs;
                case "int":
                    return XsdBuiltInDataType.Int;
                case "integer":
                    return XsdBuiltInDataType.Integer;
                case "language":
                    return XsdBuiltInDataType.Language;
                case "long":
                    return XsdBuiltInDataType.Long;
                // "Name" and "NCName" lower to different strings, "name" and "ncname", so they map
                // to separate enum members.
                case "name":
                    return XsdBuiltInDataType.Name;
                case "ncname":
                    return XsdBuiltInDataType.NCName;
                case "negativeinteger":
                    return XsdBuiltInDataType.NegativeInteger;
                // "NMTOKEN" matches this label only after lowering; note that "nmtoken" and
                // "nmtokens" are separate labels, so the plural is not treated as the singular.
                case "nmtoken":
                    return XsdBuiltInDataType.NMToken;
                case "nmtokens":
                    return XsdBuiltInDataType.NMTokens;
                case "nonnegativeinteger":
                    return XsdBuiltInDataType.NonNegativeInteger;
                case "nonpositiveinteger":
                    return XsdBuiltInDataType.NonPositiveInteger;
                case "normalizedstring":
                    return XsdBuiltInDataType.NormalizedString;
                case "notation":
                    return XsdBuiltInDataType.Notation;
                case "positiveinteger":
                    return XsdBuiltInDataType.PositiveInteger;
                case "qname":
                    return XsdBuiltInDataType.QName;
                case "short":
                    return XsdBuiltInDataType.Short;
                case "string":
                    return XsdBuiltInDataType.String;
                case "time":
                    return XsdBuiltInDataType.Time;
                case "token":
                    return XsdBuiltInDataType.Token;
                case "unsignedbyte":
                    return XsdBuiltInDataType.UnsignedByte;
                case "unsignedint":
                    return XsdBuiltInDataType.UnsignedInt;
                case "unsignedlong":
                    return XsdBuiltInDataType.UnsignedLong;
                case "unsignedshort":
                    return XsdBuiltInDataType.UnsignedShort;
                // Unknown names give null instead of throwing, so callers must check the result.
                default:
                    // An empty string also reaches this default and gives null. Input is not
                    // trimmed, so " int" with a leading space is not matched either and returns
                    // null.
                    return null;
            }
        }

        /// <summary>
        /// Returns the Xml Schema type name.
        /// </summary>
        /// <param name="type">Xml Schema<see cref="XsdBuiltInDataType"/> as enumerator</param>
        /// <returns>Xml Schema Type name.</returns>
        public static string GetTypeName(XsdBuiltInDataType type) {
            // Inverse of GetTypeFromString; feeding this result back into it always returns the
            // same enum value.
            switch (type) {
                // Each name returned here has the exact schema casing, matching the entry at the
                // same position in builtInXsdTypesString.
                case XsdBuiltInDataType.AnyUri:
                    return "anyURI";
                case XsdBuiltInDataType.Base64Binary:
                    return "base64Binary";
                case XsdBuiltInDataType.Boolean:
                    return "boolean";
                case XsdBuiltInDataType.Byte:
                    return "byte";
                case XsdBuiltInDataType.Date:
                    return "date";
                case XsdBuiltInDataType.DateTime:
                    return "dateTime";
                case XsdBuiltInDataType.Decimal:
                    return "decimal";
                case XsdBuiltInDataType.Double:
                    return "double";
                case XsdBuiltInDataType.Duration:
                    return "duration";
                case XsdBuiltInDataType.Entities:
                    // Some names are all capitals as the schema spells them; GetTypeFromString
                    // still accepts them because it lowers its input before matching.
                    return "ENTITIES";
                case XsdBuiltInDataType.Entity:
                    return "ENTITY";
                case XsdBuiltInDataType.Float:
                    return "float";
                case XsdBuiltInDataType.GDay:
                    return "gDay";
                case XsdBuiltInDataType.GMonth:
                    return "gMonth";
                case XsdBuiltInDataType.GMonthDay:
                    return "gMonthDay";
                case XsdBuiltInDataType.GYear:
                    return "gYear";
                case XsdBuiltInDataType.GYearMonth:
                    return "gYearMonth";
                case XsdBuiltInDataType.HexBinary:
                    return "hexBinary";
                case XsdBuiltInDataType.Id:
                    // Returns "ID" in capitals; the enum member uses different casing, Id, so the
                    // enum name itself cannot stand in for the schema name.
                    return "ID";
                case XsdBuiltInDataType.IdRef:
                    return "IDREF";
                case XsdBuiltInDataType.IdRefs:
                    return "IDREFS";
                case XsdBuiltInDataType.Int:
                    return "int";
                case XsdBuiltInDataType.Integer:
                    return "integer";
                case XsdBuiltInDataType.Language:
                    return "language";
                case XsdBuiltInDataType.Long:
                    return "long";
                case XsdBuiltInDataType.Name:
                    // "Name" starts with a capital letter while most other names start lower-case,
                    // so callers that compare these strings must not change their case.
                    return "Name";
                case XsdBuiltInDataType.NCName:
                    return "NCName";
                case XsdBuiltInDataType.NegativeInteger:
                    return "negativeInteger";
                case XsdBuiltInDataType.NMToken:
                    // NMToken maps to "NMTOKEN" in capitals, which differs from the casing of the
                    // enum member name.
                    return "NMTOKEN";
                case XsdBuiltInDataType.NMTokens:
                    return "NMTOKENS";
                case XsdBuiltInDataType.NonNegativeInteger:
                    return "nonNegativeInteger";
                case XsdBuiltInDataType.NonPositiveInteger:
                    return "nonPositiveInteger";
                case XsdBuiltInDataType.NormalizedString:
                    return "normalizedString";
                case XsdBuiltInDataType.Notation:
                    return "NOTATION";
                case XsdBuiltInDataType.PositiveInteger:
                    return "positiveInteger";
                case XsdBuiltInDataType.QName:
                    // "QName" keeps its leading capital. Lowered to "qname", it matches the QName
                    // label in GetTypeFromString.
                    return "QName";
                case XsdBuiltInDataType.Short:
                    return "short";
                case XsdBuiltInDataType.String:
                    return "string";
                case XsdBuiltInDataType.Time:
                    return "time";
                case XsdBuiltInDataType.Token:
                    return "token";
                case XsdBuiltInDataType.UnsignedByte:
                    return "unsignedByte";
                case XsdBuiltInDataType.UnsignedInt:
                    return "unsignedInt";
                case XsdBuiltInDataType.UnsignedLong:
                    return "unsignedLong";
                case XsdBuiltInDataType.UnsignedShort:
                    return "unsignedShort";
                // Values not covered above give an empty string instead of throwing.
                default:
                    // A value cast from an integer that matches none of the cases above ends here.
                    // Passing the resulting empty string to GetTypeFromString hits its default and
                    // gives null, so such a value fails the round trip without throwing.
                    return string.Empty;
            }
        }
    }
}
