using System;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The guide panel of the escape menu (how to play); cancel closes it.
    /// </summary>
    public class GuideContent : MonoBehaviour
    {
        public event Action cancelCallBack;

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
