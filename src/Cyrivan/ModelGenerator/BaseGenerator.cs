/*
 * Abstract MonoBehaviour base for components that build and return a GameObject.
 */
using UnityEngine;

namespace Cyrivan.ModelGenerator
{
    public abstract class BaseGenerator : MonoBehaviour
    {
        public abstract GameObject Generate();
    }
}
