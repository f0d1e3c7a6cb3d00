/*
 * Polls every child MultiArea once a second and fires when all of them report the player's
 * overlap. With no children, ok stays true and it fires every second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Cyrivan.GearSystem
{
    [Help(help = "多个伙伴处于指定区域，触发。")]
    public class MultiAreaTrigger : ConditionTrigger
    {
        public MultiArea[] _multiArea;

        protected override void Awake()
        {
            base.Awake();
            _multiArea = GetComponentsInChildren<MultiArea>();

            StartCoroutine(Check());
        }

        IEnumerator Check()
        {
            while (true)
            {
                bool ok = true;
                for (int i = 0; i < _multiArea.Length; i++)
                {
                    // HaveStack is evaluated before the &&, so every area is queried on each pass,
                    // and ok stays false once any area fails.
                    ok = _multiArea[i].HaveStack() && ok;
                }

                if (ok)
                {
                    OnTrigger();
                }

                yield return new WaitForSeconds(1);
            }
        }
    }
}
