/*
 * Checks the extension methods and helpers of the utilities layer: range parsing, conversion
 * between XmlNode and XElement, list insertion, deep cloning, XML and byte comparison of files,
 * and the name checks. Every test shares one TestFiles folder, created with the test class
 * instance and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.XmlDiffPatch;
using Xunit;
using XmlStudio.DataLayer;
using XmlStudio.Utilities;

namespace XmlStudio.Tests
{
    public class UtilitiesTests : IDisposable
    {
        private readonly TestFiles files = new TestFiles();

        public void Dispose()
        {
            files.Dispose();
        }

        [Fact]
        public void ParseRangeReadsNumbersAndRanges()
        {
            // The result is sorted and has no duplicates: "5,2-4,3" gives 5, then 2, 3, 4, then 3
            // again, which collapse to 2, 3, 4, 5.
            Assert.Equal(new[] { 2, 3, 4, 5 }, "5,2-4,3".ParseRange());
            Assert.Equal(new[] { 4 }, "4-4".ParseRange());
            Assert.Empty("".ParseRange());
            // ToList reads the whole result, so an error raised while the sequence is enumerated
            // still surfaces inside the lambda. Numbers start at 1, a range must not run
            // downwards, and text that is not a number is rejected.
            Assert.Throws<ArgumentException>(() => "0".ParseRange().ToList());
            Assert.Throws<ArgumentException>(() => "-3".ParseRange().ToList());
            Assert.Throws<ArgumentException>(() => "0-3".ParseRange().ToList());
            Assert.Throws<ArgumentException>(() => "5-2".ParseRange().ToList());
            Assert.Throws<ArgumentException>(() => "a".ParseRange().ToList());
        }

        [Fact]
        public void ConvertsBetweenXmlNodeAndXElement()
        {
            var document = new XmlDocument();
            document.LoadXml("<a x=\"1\"><b /></a>");

            XElement element = document.DocumentElement.GetXElement();
            Assert.Equal("1", (string)element.Attribute("x"));
            Assert.Equal("<a x=\"1\"><b /></a>", element.GetXmlNode().OuterXml);
        }

        [Fact]
        public void InsertAfterPlacesTheNodeBehindItsReference()
        {
            // Each node is created from its address alone, which is enough for a list that only
            // compares references.
            BigXmlNode a = BigXmlNodeInternal.Create(new int[] { 1 });
            BigXmlNode b = BigXmlNodeInternal.Create(new int[] { 2 });
            BigXmlNode c = BigXmlNodeInternal.Create(new int[] { 3 });
            var list = new List<BigXmlNode> { a, b };

            list.InsertAfter(c, a);

            Assert.Equal(new[] { a, c, b }, list);
            // A reference node that is not in the list is an error, not an append at the end.
            Assert.Throws<InvalidOperationException>(() => list.InsertAfter(c, BigXmlNodeInternal.Create(new int[] { 4 })));
        }

        [Fact]
        public void DeepCloneCopiesTheWholeGraph()
        {
            var source = new List<int[]> { new[] { 1, 2 } };
            var clone = source.DeepClone();
            // Changing the clone's inner array leaves the source alone, so the arrays were
            // duplicated too, not only the list.
            clone[0][0] = 9;
            Assert.Equal(1, source[0][0]);
        }

        [Fact]
        public void XmlCompareHonoursItsOptions()
        {
            string plain = files.Write("a.xml", "<?xml version=\"1.0\"?><r><a x=\"1\" y=\"2\" /><b>t</b></r>");
            // Against plain this file differs only in an extra comment, whitespace around the
            // text, attribute order and the missing declaration; the default comparison ignores
            // all of these.
            string spaced = files.Write("b.xml", "<r>\n  <!-- c -->\n  <a y=\"2\" x=\"1\" />\n  <b> t </b>\n</r>");
            string reordered = files.Write("c.xml", "<r><b>t</b><a x=\"1\" y=\"2\" /></r>");
            string prefixed = files.Write("d.xml", "<?xml version=\"1.0\"?><p:r xmlns:p=\"urn:p\"><p:a x=\"1\" y=\"2\" /><p:b>t</p:b></p:r>");
            string other = files.Write("e.xml", "<r><a x=\"1\" y=\"3\" /><b>t</b></r>");

            Assert.True(plain.XmlCompare(spaced));
            Assert.False(plain.XmlCompare(other));
            // By default child order counts, so swapping a and b makes the documents differ.
            Assert.False(plain.XmlCompare(reordered));
            // With no options every difference in spacing, comments and attribute order counts
            // again.
            Assert.False(plain.XmlCompare(spaced, XmlDiffOptions.None));
            Assert.True(plain.XmlCompare(reordered, XmlDiffOptions.IgnoreChildOrder | XmlDiffOptions.IgnoreXmlDecl));
            // Ignoring prefixes alone is not enough, because the prefixed elements are also in a
            // namespace; only ignoring both makes them equal.
            Assert.False(plain.XmlCompare(prefixed, XmlDiffOptions.IgnorePrefixes));
            Assert.True(plain.XmlCompare(prefixed, XmlDiffOptions.IgnorePrefixes | XmlDiffOptions.IgnoreNamespaces, XmlDiffAlgorithm.Auto));
        }

        [Fact]
        public void FileCompareComparesBytes()
        {
            string a = files.Write("a.txt", "abc");
            string b = files.Write("b.txt", "abc");
            string c = files.Write("c.txt", "abd");
            string d = files.Write("d.txt", "abcd");

            // A file equals itself. Files are equal only with identical bytes: one changed byte or
            // an extra byte makes them differ.
            Assert.True(a.FileCompare(a));
            Assert.True(a.FileCompare(b));
            Assert.False(a.FileCompare(c));
            Assert.False(a.FileCompare(d));
        }

        [Fact]
        public void XmlCheckerGivesTheParsersMessage()
        {
            // Each check returns an empty string for a valid part and a non-empty message
            // otherwise; an empty element or attribute name is invalid, while an empty namespace
            // URI is accepted.
            Assert.Equal(string.Empty, XmlChecker.CheckElementName("a.b-c"));
            Assert.NotEmpty(XmlChecker.CheckElementName("1a"));
            Assert.NotEmpty(XmlChecker.CheckElementName(""));
            Assert.Equal(string.Empty, XmlChecker.CheckElementPrefix("p"));
            Assert.NotEmpty(XmlChecker.CheckElementPrefix("p q"));
            Assert.Equal(string.Empty, XmlChecker.CheckElementNamespaceUri(""));
            Assert.Equal(string.Empty, XmlChecker.CheckElementNamespaceUri("urn:x"));
            Assert.Equal(string.Empty, XmlChecker.CheckAttributeName("a"));
            Assert.NotEmpty(XmlChecker.CheckAttributeName("a b"));
            Assert.NotEmpty(XmlChecker.CheckAttributeName(""));
            // Characters that must be escaped in markup are still accepted as an attribute value.
            Assert.Equal(string.Empty, XmlChecker.CheckAttributeValue("<&\""));
        }
    }
}
