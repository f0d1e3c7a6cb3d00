/*
 * Grid layout settings: origin, spacing, the count along the other side, an axis choice and a
 * spacing callback for each pair.
 */
using System;
using UnityEngine;

namespace Fenbemex.ExMethod.Common
{
    public struct GridSortOperation<T>
    {
        public Vector2 oriPos;
        public Vector2 spacing;
        public int otherSideNum;
        public int hOrVAxis;
        public Func<T, T, Vector2> otherSpacingCond;
    }
}
