// Stand-in for Spacepuppy's MatrixUtil (com.spacepuppy.Utils): reads the position and rotation
// out of a transform matrix.
using UnityEngine;

namespace com.spacepuppy.Utils
{
    public static class MatrixUtil
    {
        public static Vector3 GetTranslation(this Matrix4x4 m)
        {
            return new Vector3(m.m03, m.m13, m.m23);
        }

        /// <summary>
        /// The rotation that turns forward and up onto the matrix's third and second columns.
        /// </summary>
        public static Quaternion GetRotation(this Matrix4x4 m)
        {
            return Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
        }
    }
}
