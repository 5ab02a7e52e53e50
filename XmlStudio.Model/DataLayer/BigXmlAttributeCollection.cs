using System.Collections.Generic;
using System.Collections.ObjectModel;
using XmlStudio.Interfaces;

namespace XmlStudio.DataLayer
{

    /// <summary>
    /// Represents a read only collection of <see cref="IBigXmlAttribute"/>.
    /// </summary>
    public class BigXmlAttributeCollection : ReadOnlyDictionary<string, IBigXmlAttribute>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="BigXmlAttributeCollection"/> class.
        /// </summary>
        /// <param name="source">The source <see cref="IDictionary{TKey, TValue}"/> which will be wrapped.</param>
        public BigXmlAttributeCollection(IDictionary<string, IBigXmlAttribute> source)
            : base(source)
        {
        }
    }
}
