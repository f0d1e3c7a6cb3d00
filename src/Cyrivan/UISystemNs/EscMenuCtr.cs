using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The escape panel. After death it keeps only what a dead player can do (load a save,
    /// leave): the entries only for the living are hidden.
    /// </summary>
    public class EscMenuCtr : MonoBehaviour
    {
        [SerializeField]
        GameObject[] aliveOnly;

        public void SetToDeadMode()
        {
            foreach (GameObject entry in aliveOnly)
            {
                entry.SetActive(false);
            }
        }
    }
}
