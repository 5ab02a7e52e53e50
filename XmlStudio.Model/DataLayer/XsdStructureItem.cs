using System;
using System.Collections.Generic;
using System.Linq;

namespace XmlStudio.DataLayer
{
    /// <summary>
    /// Class represents simple structure item.
    /// </summary>
    public class XsdStructureItem
    {
        public XsdElement ElementType { get; set; }

        public Multiplicity Multiplicity { get; set; }

        /// <summary>
        /// Both ElementType and Multiplicity must be set, or comparing throws
        /// NullReferenceException.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is XsdStructureItem)) return false;
            if (obj == null) return false;

            XsdStructureItem target = (XsdStructureItem)obj;
            return (this.ElementType.Equals(target.ElementType) &&
                this.Multiplicity.Equals(target.Multiplicity));
        }
        /// <summary>
        /// XOR of the parts matches Equals, so equal items hash alike.
        /// </summary>
        public override int GetHashCode() {
            return this.ElementType.GetHashCode() ^
                this.Multiplicity.GetHashCode();
        }
    }

    /// <summary>
    /// Class represents group of structure items with group operator and group multiplicity.
    /// </summary>
    public class XsdStructureGroup : XsdStructureItem
    {
        private ICollection<XsdStructureItem> items = new List<XsdStructureItem>();
        public ICollection<XsdStructureItem> Items {
            get { return items; }
        }

        public GroupOperator Operator { get; set; }

        /// <summary>
        /// A group equals only another group with the same items in the same order.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is XsdStructureGroup)) return false;
            if (obj == null) return false;

            XsdStructureGroup target = (XsdStructureGroup)obj;
            return (this.ElementType.Equals(target.ElementType) &&
                this.Multiplicity.Equals(target.Multiplicity) &&
                this.Operator.Equals(target.Operator) &&
                this.Items.SequenceEqual(target.Items));
        }
        /// <summary>
        /// Items hash by their contents in order, as Equals compares them, so equal groups hash
        /// alike.
        /// </summary>
        public override int GetHashCode() {
            return this.ElementType.GetHashCode() ^
                this.Multiplicity.GetHashCode() ^
                this.Operator.GetHashCode() ^
                this.Items.Aggregate(0, (hash, item) => hash * 31 + item.GetHashCode());
        }
    } // class
} // namespace
