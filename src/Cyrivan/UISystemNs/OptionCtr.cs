using System;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The options panel; in game the language cannot be changed. Cancel closes it.
    /// </summary>
    public class OptionCtr : MonoBehaviour
    {
        [SerializeField]
        GameObject language;

        public event Action cancelCallBack;

        public void DisableLanguage()
        {
            language.SetActive(false);
        }

        public void Cancel()
        {
            Destroy(gameObject);
            if (cancelCallBack != null)
            {
                cancelCallBack();
            }
        }
    }
}
