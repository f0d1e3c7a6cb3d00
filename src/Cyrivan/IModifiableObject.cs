/*
 * Generic contract for objects that accept a new value of type T through Set.
 */
using UnityEngine;

namespace Cyrivan
{
    public interface IModifiableObject<T>
    {
        void Set(T t);
    }
}
