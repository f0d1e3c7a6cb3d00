using System.Collections.Generic;
using System.Text;
using Cyrivan.MapNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The box next to the map cursor: the hover text of every icon under it, one a line; hidden
    /// when there is none.
    /// </summary>
    public class MapHoverDetail : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI text;

        public void Fresh(List<IMap> maps)
        {
            StringBuilder lines = new StringBuilder();
            foreach (IMap map in maps)
            {
                string info = map.GetHoverInfo();
                if (!string.IsNullOrEmpty(info))
                {
                    if (lines.Length > 0)
                    {
                        lines.Append('\n');
                    }
                    lines.Append(info);
                }
            }
            text.text = lines.ToString();
            gameObject.SetActive(lines.Length > 0);
        }
    }
}
