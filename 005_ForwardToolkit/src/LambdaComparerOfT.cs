using System;
using System.Collections.Generic;

namespace Forward.Toolkit
{
    /// <summary>An equality comparer built from a lambda.</summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _eqCheck;

        public LambdaComparer(Func<T, T, bool> eqCheck)
        {
            _eqCheck = eqCheck;
        }

        public bool Equals(T x, T y)
        {
            return _eqCheck(x, y);
        }

        /// <summary>The lambda says nothing about hashes, so all items share one and Equals decides.</summary>
        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
