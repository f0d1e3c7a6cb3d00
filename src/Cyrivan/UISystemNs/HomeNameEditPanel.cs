using Cyrivan.HomeNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The home's name field ("HomeNameEditPanel"): confirm names the home with the text typed;
    /// either way the panel closes and tells so ("HomeNameEditUIClose").
    /// </summary>
    public class HomeNameEditPanel : MonoBehaviour
    {
        [SerializeField]
        TMP_InputField nameInput;

        public void Exit(bool confirmed)
        {
            if (confirmed)
            {
                Module<HomeModule>.Self.HomeName = nameInput.text;
            }
            MessageManager.Instance.Dispatch("HomeNameEditUIClose");
            Destroy(gameObject);
        }
    }
}
