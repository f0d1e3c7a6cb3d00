/*
 * Sort settings made of a base weight, a direction flag and a sub-weight callback for each item.
 */
using System;

namespace Fenbemex.ExMethod.Common
{
    public struct WeightSortOperation<T>
    {
        public int weight;
        public bool DescendingOrDefaultSort;
        public Func<T, int> subWeightCalc;
    }
}
