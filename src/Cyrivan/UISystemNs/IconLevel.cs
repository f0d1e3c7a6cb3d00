/*
 * Keeps the level number and writes it into the serialized text whenever Level is set; reading
 * Level returns the stored number, not the text.
 */
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The level shown over an actor.
    /// </summary>
    public class IconLevel : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI text;

        int level;

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
                text.text = value.ToString();
            }
        }
    }
}
