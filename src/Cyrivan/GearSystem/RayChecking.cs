/*
 * Draws one line from this object to each target and shows the lines one at a time in rotation.
 * Whenever a linecast toward the current target hits an Actor of the chosen kind, it invokes
 * _OnCheckSuccess. Start builds a child object holding the line for each target and hides all of
 * them except the first. Update lets the active ray run for _showTime, then hides it and advances
 * _index with wrap-around. It then pauses casting for _disappearTime and shows the new ray again
 * through DelayActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    public class RayChecking : MonoBehaviour
    {
        public Transform[] _target;

        public enum CheckTarget
        {
            Player,
            Monster,
            All
        }
        public CheckTarget _checkTarget = CheckTarget.All;

        public LayerMask _layer;
        public Color _color = new Color(1, 0, 0, 1);

        public float _showTime = 2;
        public float _disappearTime = 2;

        public UnityEvent _OnCheckSuccess;

        private Transform[] _rayList;
        private int _index;
        private float _nextTime;
        private float _nextAppearTime;

        void Start()
        {
            _rayList = new Transform[_target.Length];
            for (int i = 0; i < _target.Length; i++)
            {
                // Ray objects are numbered from 1 and sit at this object's position, so each line
                // starts here.
                GameObject rayRoot = new GameObject("Ray_" + (i+1));
                rayRoot.transform.SetParent(transform);
                rayRoot.transform.localPosition = Vector3.zero;

                CccGl.Ultility.CreateLine(rayRoot, _color).SetTarget(_target[i]);
                _rayList[i] = rayRoot.transform;
            }
            // Only ray 0 starts visible, and _index starts at 0 to match it.
            _nextTime = _showTime;
            for (int i = 1; i < _rayList.Length; i++)
            {
                _rayList[i].gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // _nextAppearTime starts at 0, so casting begins on the first frame. While it is
            // positive, nothing is cast.
            _nextAppearTime -= Time.deltaTime;
            if (_nextAppearTime > 0)
            {
                return;
            }
            _nextTime -= Time.deltaTime;
            // Example: with _showTime 2 and _disappearTime 2, ray 0 is cast for 2 s, casting
            // pauses for 2 s, then ray 1 appears and is cast for 2 s. The frame that switches rays
            // still casts once toward the new target before the pause begins.
            if (_nextTime < 0)
            {
                _nextAppearTime = _disappearTime;
                _rayList[_index].gameObject.SetActive(false);
                _nextTime = _showTime;
                _index++;
                if (_index >= _target.Length)
                {
                    _index = 0;
                }
                StartCoroutine(DelayActive(_disappearTime));
            }
            RaycastHit hitInfo;
            // Only the first collider on _layer along the segment is reported, so an Actor behind
            // another collider on that layer is not found. A hit is handled on every frame, so
            // listeners can be invoked many times in a row.
            if (Physics.Linecast(transform.position, _target[_index].position, out hitInfo, _layer))
            {
                Actor actor = hitInfo.transform.GetComponent<Actor>();
                if (actor == null)
                {
                    return;
                }
                // All accepts any Actor, with no further test.
                if (_checkTarget == CheckTarget.All)
                {
                    Checked();
                    return;
                }
                switch (_checkTarget)
                {
                    case CheckTarget.Player:
                        if (actor == Cyrivan.ModuleNs.Module<Player>.Self.actor)
                        {
                            Checked();
                        }
                        break;
                    case CheckTarget.Monster:
                        if (actor.isMonster)
                        {
                            Checked();
                        }
                        break;
                }
            }
        }

        IEnumerator DelayActive(float time)
        {
            yield return new WaitForSeconds(time);
            // _index is read when the wait ends, which matches the index set when the coroutine
            // started unless another switch has happened in the meantime.
            _rayList[_index].gameObject.SetActive(true);
        }

        void Checked()
        {
            if (_OnCheckSuccess != null)
            {
                _OnCheckSuccess.Invoke();
            }
        }
    }
}
