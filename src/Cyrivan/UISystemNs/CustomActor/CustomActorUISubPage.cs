using System;
using System.Collections;
using Cyrivan.AppearNs;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs.CustomActor
{
    /// <summary>
    /// A page of the character creator choosing one part of the look (part): the arrows step its
    /// index through count choices, each step applied to the player at once and the mesh rebuilt.
    /// Showing and hiding take a frame; OnShow and OnEnd tell their end after it (the creator
    /// listens once it has asked).
    /// </summary>
    public class CustomActorUISubPage : MonoBehaviour
    {
        [SerializeField]
        AppearPartEnum part;
        [SerializeField]
        int count = 1;
        [SerializeField]
        TextMeshProUGUI indexText;

        public event Action NeedBuildMesh;
        public event Action OnShow;
        public event Action OnEnd;

        bool isMan;
        int index;

        public void Show(bool isMan, AppearData data)
        {
            RenewData(isMan, data);
            StartCoroutine(Ended(true));
        }

        public void Hide()
        {
            StartCoroutine(Ended(false));
        }

        IEnumerator Ended(bool shown)
        {
            yield return null;
            Action end = shown ? OnShow : OnEnd;
            if (end != null)
            {
                end();
            }
        }

        public void RenewData(bool isMan, AppearData data)
        {
            this.isMan = isMan;
            CorrectAttr();
        }

        /// <summary>
        /// Shows the choice made.
        /// </summary>
        public void CorrectAttr()
        {
            indexText.text = (index + 1) + "/" + count;
        }

        public void Default()
        {
            index = 0;
            CorrectAttr();
        }

        public void Step(bool next)
        {
            index = (index + (next ? 1 : count - 1)) % count;
            Module<CustomActorAppearArchiveModule>.Self.SetIndex(index, part, isMan);
            CorrectAttr();
            if (NeedBuildMesh != null)
            {
                NeedBuildMesh();
            }
        }
    }
}
