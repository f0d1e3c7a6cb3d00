using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.Newsstand
{
    /// <summary>
    /// One article's place on a newspaper page: picture, title and body.
    /// </summary>
    public class NewsstandItemUI : MonoBehaviour
    {
        public Image headPic;
        public TextMeshProUGUI title;
        public TextMeshProUGUI body;
    }
}
