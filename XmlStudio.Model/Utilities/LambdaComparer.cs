/*
 * Adapts two delegates to IEqualityComparer; Equals and GetHashCode forward to them unchanged.
 */
using System;
using System.Collections.Generic;

namespace XmlStudio.Utilities {
    public class LambdaComparer<T> : IEqualityComparer<T> {
        private readonly Func<T, T, bool> _lambdaComparer;
        private readonly Func<T, int> _lambdaHash;

        /// <summary>
        /// Uses each item's own GetHashCode, so items the lambda calls equal must also hash alike
        /// or hash-based lookups miss matches; a null item throws there.
        /// </summary>
        public LambdaComparer(Func<T, T, bool> lambdaComparer) :
            this(lambdaComparer, o => o.GetHashCode()) {
        }

        public LambdaComparer(Func<T, T, bool> lambdaComparer, Func<T, int> lambdaHash) {
            // Both delegates are checked here, so later calls never meet a null delegate.
            if (lambdaComparer == null)
                throw new ArgumentNullException("lambdaComparer");
            if (lambdaHash == null)
                throw new ArgumentNullException("lambdaHash");

            _lambdaComparer = lambdaComparer;
            _lambdaHash = lambdaHash;
        }

        public bool Equals(T x, T y) {
            return _lambdaComparer(x, y);
        }

        public int GetHashCode(T obj) {
            return _lambdaHash(obj);
        }
    }
}
