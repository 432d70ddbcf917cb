/*
 * Wraps an equality delegate in a LambdaComparer<T> and returns it as an IEqualityComparer<T>.
 */
using System.Collections.Generic;

namespace Forward.Toolkit
{
    public static class LambdaComparer
    {
        public static IEqualityComparer<T> Create<T>(System.Func<T, T, bool> eqCheck)
        {
            return new LambdaComparer<T>(eqCheck);
        }

    }
}
