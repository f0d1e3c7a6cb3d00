/*
 * MonoBehaviour implementing ICmd; the class body adds no members.
 */
using UnityEngine;
using Commonder;

public class TestClick : MonoBehaviour, ICmd
{

}
