using System;
using UnityEngine;

namespace Cyrivan.Spawn
{
    /// <summary>
    /// A picked-up plant in the world: interacting with it (its PlayerTarget) picks it, tells
    /// pickItem listeners which drop it was, and removes it.
    /// </summary>
    public class PlantInteraction : MonoBehaviour
    {
        public static event Action<int> pickItem;

        private int dropId;
        private Action onPick;

        public void AddDrop(int dropId, Action onPick)
        {
            this.dropId = dropId;
            this.onPick = onPick;
            PlayerTarget target = GetComponent<PlayerTarget>();
            if (target == null)
            {
                target = gameObject.AddComponent<PlayerTarget>();
            }
            target.SetDescId(TextConst.PlantInteraction);
            target.eventor += arg => Pick();
        }

        private void Pick()
        {
            if (pickItem != null)
            {
                pickItem(dropId);
            }
            if (onPick != null)
            {
                onPick();
            }
            Destroy(gameObject);
        }
    }
}
