using System;
using System.Collections.Generic;
using Cyrivan.Conversations;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The icons of the talk choices, by ChoiceType.
    /// </summary>
    [CreateAssetMenu(fileName = "CommunicateChoiceIconAsset", menuName = "Asset/CommunicateChoiceIconAsset")]
    public class CommunicateChoiceIconAsset : ScriptableObject
    {
        [Serializable]
        public class Icon
        {
            public ChoiceType type;
            public Sprite sprite;
        }

        public List<Icon> icons = new List<Icon>();

        /// <summary>
        /// Null for a choice without an icon.
        /// </summary>
        public Sprite GetSprite(ChoiceType type)
        {
            Icon icon = icons.Find(i => i.type == type);
            return icon == null ? null : icon.sprite;
        }
    }
}
