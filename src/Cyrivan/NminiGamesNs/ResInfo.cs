/*
 * Serializable pairing of an animal type, a resource path and a sprite, editable in the Unity
 * inspector.
 */
using UnityEngine;
using System;

namespace Cyrivan.NminiGamesNs
{
    [Serializable]
    public class ResInfo
    {

        [SerializeField]
        public AninmalType Type;
        [SerializeField]
        public string AnimalResPath;
        [SerializeField]
        public Sprite AnimalSprite;
    }
}
