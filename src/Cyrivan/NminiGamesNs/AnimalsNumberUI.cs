using TMPro;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The catch-cow HUD's count of animals caught, one text per AninmalType.
    /// </summary>
    public class AnimalsNumberUI : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI[] numbers;

        public void ActiveAnimals(bool active)
        {
            gameObject.SetActive(active);
        }

        public void ShowAnimalNum(int[] nums)
        {
            for (int i = 0; i < numbers.Length && i < nums.Length; i++)
            {
                numbers[i].text = nums[i].ToString();
            }
        }
    }
}
