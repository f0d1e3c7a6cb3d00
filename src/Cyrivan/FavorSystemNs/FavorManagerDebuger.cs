using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.FavorSystemNs
{
    /// <summary>
    /// The favor debugger: while on, it reports every villager's favor and tier at once and each
    /// change of favor as it happens.
    /// </summary>
    public class FavorManagerDebuger : MonoBehaviour
    {
        void OnEnable()
        {
            Module<FavorManager>.Self.OnFavorObjectValueChangeCB += OnValueChange;
            foreach (FavorObject favor in Module<FavorManager>.Self.GetAllFavorObjects())
            {
                Debug.Log("favor debug: " + favor.ID + " favor " + favor.FavorValue + " " + favor.Relationship);
            }
        }

        void OnDisable()
        {
            if (Module<FavorManager>.Self != null)
            {
                Module<FavorManager>.Self.OnFavorObjectValueChangeCB -= OnValueChange;
            }
        }

        private void OnValueChange(FavorObject favor, int behaviourType, int change)
        {
            Debug.Log("favor debug: " + favor.ID + " favor " + favor.FavorValue + " (" + change + ") " + favor.Relationship);
        }
    }
}
