using UnityEngine;

namespace Cyrivan.UISystemNs.CustomActor
{
    /// <summary>
    /// The character creator's sex switch: the man or the woman icon lit.
    /// </summary>
    public class CustomActorUIIconSexSwitch : MonoBehaviour
    {
        [SerializeField]
        GameObject man;
        [SerializeField]
        GameObject woman;

        public void SetSex(bool isMan)
        {
            man.SetActive(isMan);
            woman.SetActive(!isMan);
        }
    }
}
