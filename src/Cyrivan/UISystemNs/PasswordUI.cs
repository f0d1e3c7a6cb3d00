/*
 * Panel for a nine-position code of 0s and 1s. Each WritePin call flips one position and shows it
 * in its Pin label. Confirm passes the joined string to the PasswordDoorMgr door check. On a match
 * the panel closes and the manager is triggered. On a mismatch the label turns red with an error
 * text and the panel closes 1.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Cyrivan.UISystemNs
{
    public class PasswordUI : MonoBehaviour
    {
        /// <summary>
        /// All nine positions start at '0'; Confirm turns the array into a nine-character string
        /// such as "010000000".
        /// </summary>
        char[] password = new char[9] { '0', '0', '0', '0', '0', '0', '0', '0','0' };

        /// <summary>
        /// index must be 0 to 8. The Pin labels are numbered from 1, so index 0 updates Pin1.
        /// </summary>
        public void WritePin(int index)
        {
            if (password[index] == '0')
            {
                password[index] = '1';
            }
            else
            {
                password[index] = '0';
            }
            var pin = transform.Find("Image/Pin" + (index + 1)).GetComponent<TextMeshProUGUI>();
            pin.text = password[index].ToString();
        }
        public void Confirm()
        {
            
            if (!Module<PasswordDoorMgr>.Self.paaswordDoor.Check(new string(password)))
            {
                var label = transform.Find("Image/Label").GetComponent<TextMeshProUGUI>();
                label.color = Color.red;
                label.text = TextMgr.GetStr(103016);
                // Closing is delayed so the red error text stays visible for 1.5 s; the door
                // manager is not triggered on this path.
                StartCoroutine(ExctDelay());
                return; 
            }
          
            Exct();
            Module<PasswordDoorMgr>.Self.Trigger();
        }

        IEnumerator ExctDelay()
        {
            yield return new WaitForSeconds(1.5f);
            Exct();
        }

        public void Exct()
        {
            UIStateMgr.Instance.PopState(false);
        }

        void Start()
        {
            var label = transform.Find("Image/Label").GetComponent<TextMeshProUGUI>();
            label.text = TextMgr.GetStr(103015); 
        }
    }
}
