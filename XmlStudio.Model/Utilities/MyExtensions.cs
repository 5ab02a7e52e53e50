using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using XmlStudio.DataLayer;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Microsoft.XmlDiffPatch;

namespace XmlStudio.Utilities
{
    /// <summary>
    /// This class contains my extension methods for easier use of this library
    /// </summary>
    public static class MyExtensions
    {
        /// <summary>
        /// Parse indexes from input string.
        /// </summary>
        /// <param name="rangeString">String with indexes or ranges in format "2,3-5".</param>
        /// <returns>Indexes from string.</returns>
        public static IEnumerable<int> ParseRange(this string rangeString) {
            // Returns a sorted list of distinct positive indexes; "5,2-4,3" gives 2, 3, 4, 5.
            var numberList = new List<int>();
            if (string.IsNullOrEmpty(rangeString)) {
                return numberList;
            }

            // Each comma-separated part is either a single number or a "min-max" range; spaces
            // around a dash make int.TryParse fail and the part is rejected.
            foreach (var range in rangeString.Split(',')) {
                int number;
                if (int.TryParse(range, out number)) {
                    if (number > 0) {
                        numberList.Add(number);
                    } else {
                        throw new ArgumentException("Wrong input string, only positive numbers are allowed.");
                    }
                } else {
                    int min, max;
                    var rangeParts = range.Split('-');
                    min = 0;
                    max = 0;
                    // Only the first two dash-separated parts are read, so "1-3-9" is taken as
                    // 1-3; a reversed range like "5-2" fails max > min and falls to the error
                    // below.
                    if (rangeParts.Length > 1 && int.TryParse(rangeParts[0], out min) && int.TryParse(rangeParts[1], out max) && max > min) {
                        if (min <= 0 || max <= 0) {
                            throw new ArgumentException("Wrong input string, only positive numbers are allowed.");
                        }
                        // Inclusive on both ends: "3-5" adds 3, 4 and 5.
                        numberList.AddRange(Enumerable.Range(min, max - min + 1));
                    } else {
                        // A range like "4-4" reaches here with min and max both 4 and adds just 4;
                        // a single zero or negative number was already rejected above.
                        if (max == min && max > 0) {
                            numberList.Add(min);
                        } else {
                            throw new ArgumentException("Wrong input string.");
                        }
                    }
                }
            }
            // Sorting before Distinct keeps the output ascending even when parts overlap or come
            // out of order.
            numberList.Sort();

            return numberList.Distinct();
        }

        /// <summary>
        /// Gets the equivalent <see cref="XElement"/> from the <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        public static XElement GetXElement(this XmlNode node) {
            // Writing the node into an empty XDocument makes it the root; a node that is not an
            // element leaves Root null.
            XDocument xDoc = new XDocument();
            using (XmlWriter xmlWriter = xDoc.CreateWriter()) node.WriteTo(xmlWriter);
            return xDoc.Root;
        }

        /// <summary>
        /// Gets the equivalent <see cref="XmlNode"/> from the <see cref="XElement"/>.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static XmlNode GetXmlNode(this XElement element) {
            // The result is a whole XmlDocument holding the element, not the element node itself.
            using (var xmlReader = element.CreateReader()) {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlReader);
                return xmlDocument;
            }
        }

        /// <summary>
        /// Insert the specified <see cref="BigXmlNode"/> after the specified reference entry.
        /// </summary>
        /// <param name="list">The <see cref="IList{BigXmlNode}"/> where to insert.</param>
        /// <param name="node">The <see cref="BigXmlNode"/> being inserted.</param>
        /// <param name="refNode">The reference <see cref="BigXmlNode"/> on whose position to insert.</param>
        /// <remarks>
        /// If the refNode was not found, the method will trow and <see cref="InvalidOperationException"/>.
        /// </remarks>
        public static void InsertAfter(this IList<BigXmlNode> list, BigXmlNode node, BigXmlNode refNode) {
            // IndexOf uses the list's equality, so the first node equal to refNode is the anchor.
            int refIndex = list.IndexOf(refNode);
            if (refIndex >= 0) {
                list.Insert(++refIndex, node);
            } else {
                throw new InvalidOperationException("refNode is not present in the collection");
            }
        }

        /// <summary>
        /// Deep clones the specified object.
        /// </summary>
        /// <typeparam name="T">The type of the cloned object</typeparam>
        /// <param name="a">The object to clone.</param>
        /// <returns>The cloned object.</returns>
        public static T DeepClone<T>(this T a) {
            // Every object in the graph must be serializable or Serialize throws; the stream is
            // rewound so Deserialize reads from the start.
            using (MemoryStream stream = new MemoryStream()) {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, a);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Compares the specified XML using XmlDiff library.
        /// </summary>
        /// <param name="file1">The path to first file.</param>
        /// <param name="file2">The path to second file.</param>
        /// <returns>
        /// True if files are same.
        /// </returns>
        /// <remarks>
        /// This method uses XmlDiff library from xmldiffpatch.codeplex.com with options:
        /// <list type="Bullet">
        /// <item><description>IgnoreComments</description></item>
        /// <item><description>IgnoreWhitespace</description></item>
        /// <item><description>IgnoreXmlDecl</description></item>
        /// </list>
        /// and method of compare: <see cref="XmlDiffAlgorithm.Auto"/>
        /// </remarks>
        public static bool XmlCompare(this string file1, string file2)
        {
            // Defaults: comments, whitespace and the XML declaration do not count as differences.
            XmlDiffOptions diffOptions = XmlDiffOptions.None;
            diffOptions |= XmlDiffOptions.IgnoreComments;               //ignore comments
            diffOptions |= XmlDiffOptions.IgnoreWhitespace;             //ignore whitespace
            diffOptions |= XmlDiffOptions.IgnoreXmlDecl;                //ignore xml declaration
            
            return XmlCompare(file1, file2, diffOptions, XmlDiffAlgorithm.Auto);
        }
        /// <summary>
        /// Compares the specified XML using XmlDiff library with given <see cref="XmlDiffOptions"/>.
        /// </summary>
        /// <param name="file1">The path to first file.</param>
        /// <param name="file2">The path to second file.</param>
        /// <param name="diffOptions">The <see cref="XmlDiffOptions"/>.</param>
        /// <returns>
        /// True if files are same.
        /// </returns>
        /// <remarks>
        /// This method uses XmlDiff library from xmldiffpatch.codeplex.com with given options and method of compare: <see cref="XmlDiffAlgorithm.Auto"/>.
        /// </remarks>
        public static bool XmlCompare(this string file1, string file2, XmlDiffOptions diffOptions) {
            //XmlDiffOptions: IgnoreChildOrder, IgnoreNamespaces, IgnorePrefixes, IgnoreXmlDecl, IgnorePI, IgnoreWhitespace, IgnoreComments
            return XmlCompare(file1, file2, diffOptions, XmlDiffAlgorithm.Auto);
        }

        /// <summary>
        /// Compares the specified XML using <see cref="XmlDiff"/> library with given <see cref="XmlDiffOptions"/> and <see cref="XmlDiffAlgorithm"/>.
        /// </summary>
        /// <param name="file1">The path to first file.</param>
        /// <param name="file2">The path to second file.</param>
        /// <param name="diffOptions">The <see cref="XmlDiffOptions"/>.</param>
        /// <param name="algorithm">The <see cref="XmlDiffAlgorithm"/>.</param>
        /// <returns>
        /// True if files are same.
        /// </returns>
        public static bool XmlCompare(this string file1, string file2, XmlDiffOptions diffOptions, XmlDiffAlgorithm algorithm) {
            // The Compare call below takes both arguments as file paths, not XML text.
            XmlDiff diff = new XmlDiff();
            diff.Algorithm = algorithm;

            //XmlDiffOptions: IgnoreChildOrder, IgnoreNamespaces, IgnorePrefixes, IgnoreXmlDecl, IgnorePI, IgnoreWhitespace, IgnoreComments
            diff.Options = diffOptions;

            return diff.Compare(file1, file2, false);
        }

        /// <summary>
        /// The most basic file compare function in existence.
        /// </summary>
        /// <param name="file1">The file1.</param>
        /// <param name="file2">The file2.</param>
        /// <returns></returns>
        public static bool FileCompare(this string file1, string file2) {
            // Byte-by-byte check after a length check; equal paths return true without opening
            // either file.
            int file1Byte, file2Byte;

            // Determine if the same file was referenced two times.
            if (file1 == file2) {
                // Return true to indicate that the files are the same.
                return true;
            }

            // Open the two files.
            using (FileStream fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read))
            using (FileStream fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read)) {
                // Check the file sizes. If they are not the same, the files 
                // are not the same.
                if (fs1.Length != fs2.Length) {
                    // Close the file
                    fs1.Close();
                    // The using blocks would also close the streams; closing twice is harmless.
                    fs2.Close();

                    // Return false to indicate files are different
                    return false;
                }

                // Read and compare a byte from each file until either a
                // non-matching set of bytes is found or until the end of
                // file1 is reached.
                do {
                    // Read one byte from each file.
                    file1Byte = fs1.ReadByte();
                    // Both streams return -1 together at the end, since lengths are equal, which
                    // ends the loop with a match.
                    file2Byte = fs2.ReadByte();
                }
                while ((file1Byte == file2Byte) && (file1Byte != -1));

                // Close the files.
                fs1.Close();
                fs2.Close();
            }
            // Return the success of the comparison. "file1byte" is 
            // equal to "file2byte" at this point only if the files are 
            // the same.
            return ((file1Byte - file2Byte) == 0);
        }
    }
}
