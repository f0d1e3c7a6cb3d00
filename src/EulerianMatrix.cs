/*
 * Direction bits that combine with bitwise OR; for example, Left | Forward gives 10.
 */
using UnityEngine;
using Cyrivan.MathLib;

public enum EulerianMatrix
{
    None     = 0x0,
    Bottom   = 0x1,
    Left     = 0x2,
    Right    = 0x4,
    Forward  = 0x8,
    Backward = 0x10,

}
