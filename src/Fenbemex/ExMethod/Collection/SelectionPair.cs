/*
 * Pairs a source sequence with a selector that maps each T1 element to a T2.
 */
using System;
using System.Collections.Generic;

namespace Fenbemex.ExMethod.Collection
{
    public struct SelectionPair<T1, T2>
    {
        public IEnumerable<T1> Source;
        public Func<T1, T2> Selection;
    }
}
