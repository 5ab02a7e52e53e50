/*
 * Stores a node's position as a list of integers and renders it as text, writing every number
 * followed by a single space.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace XmlStudio.DataLayer
{
    internal class Address : Collection<int>
    {
        public Address()
        {
        }

        public Address(IList<int> list)
            : base(list)
        {
        }

        private string Text
        {
            get
            {
                return ToString();
            }
        }

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            // For the address 1, 2, 3 this yields "1 2 3 " with a trailing space; an empty address
            // yields an empty string.
            return new string(
                Enumerable.Range(0, Count)
                    .Select(i => this[i] + " ")
                    .SelectMany(x => x)
                    .ToArray()
            );
        }
    }
}
