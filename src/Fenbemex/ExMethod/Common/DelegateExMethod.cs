/*
 * Calls each delegate of a multicast Func in invocation-list order and returns the first result
 * the predicate accepts. The second overload passes the same argument to every delegate.
 */
using System;

using LinqTools;

namespace Fenbemex.ExMethod.Common
{
    public static class DelegateExMethod
    {
        public static TResult CombineInvoke<TResult>(this Func<TResult> dg, Func<TResult, bool> predicate)
        {
            return dg.GetInvocationList()
                .Where(m => m != null).Select(m => (m as Func<TResult>)()).FirstOrDefault(predicate);
        }

        public static TResult CombineInvoke<T, TResult>(this Func<T, TResult> dg, T arg, Func<TResult, bool> predicate)
        {
            return dg.GetInvocationList()
                .Where(m => m != null).Select(m => (m as Func<T, TResult>)(arg)).FirstOrDefault(predicate);
        }
    }
}
