/*
 * An empty MonoBehaviour in the hot-area namespace.
 */
using UnityEngine;

namespace Cyrivan.HotAreaNs
{
    public class HotAreaTest : MonoBehaviour
    {

    } 
}
