/*
 * Animates the reels and a swinging handle. StartWork turns every reel on and runs one Rotating
 * coroutine, which each frame while isWork spins each toggled reel about its local x axis at its
 * own speed and swings shakeHand within shakeMaxAngle. StopAScroll switches one reel off and
 * starts StopAScrollDelay, which eases it onto a symbol angle over StopDelayTime and then fires
 * that reel's stop event. Each symbol covers 360 / Length degrees. OnEnd halts all motion and
 * resets the handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    public class SlotMachineScroller : MonoBehaviour
    {
        [System.Serializable]
        private class scrollType
        {
            public Transform scroller;
            /// <summary>
            /// True while the reel spins freely; it is cleared once its stop is requested, and
            /// Rotating then leaves it to the stop coroutine.
            /// </summary>
            [HideInInspector] public bool Toggle;
            public float speed;
            public float StopDelayTime;  // 减速耗时
            public event System.Action onStopEvent;
            public void OnStop()
            {
                if (onStopEvent != null)
                {
                    onStopEvent();
                }
            }
        }

        private WaitForSeconds waitForSeconds;
        private bool isWork = false;
        [SerializeField] List<scrollType> scrolls;
        [SerializeField] Transform shakeHand;
        [SerializeField] float shakeSpeed;
        [SerializeField] float shakeMaxAngle;
        [SerializeField] int Length;
        private int shakeDir = 1;
        public void StartWork()
        {
            for (int i = 0; i < scrolls.Count; i++)
            {
                scrolls[i].Toggle = true;
            }
            waitForSeconds = new WaitForSeconds(0.1f);
            // Cancels any spin or stop coroutines left from an earlier round before restarting.
            StopAllCoroutines();
            isWork = true;
            StartCoroutine(Rotating());
        }
        private IEnumerator Rotating()
        {
            while (isWork)
            {
                for (int i = 0; i < scrolls.Count; i++)
                {
                    if (scrolls[i].Toggle)
                        scrolls[i].scroller.Rotate(Vector3.right, Time.deltaTime * scrolls[i].speed);
                }
                #region shakeHand
                // When the handle passes the limit, say 32 degrees against a maximum of 30, its
                // direction flips and it is rotated by the 2-degree overshoot in the new
                // direction.
                float Angle = Mathf.Abs(Vector3.Angle(Vector3.up, shakeHand.parent.InverseTransformDirection(shakeHand.up)));
                if (Angle > shakeMaxAngle)
                {
                    shakeDir *= -1;
                    shakeHand.Rotate(Vector3.right, (Angle - shakeMaxAngle) * shakeDir);
                }
                shakeHand.Rotate(Vector3.right, Time.deltaTime * shakeSpeed * shakeDir);
                #endregion
                yield return null;
            }
        }
        public void SetScrollStopEvent(int index, System.Action dynamicInvoke)
        {
            this.scrolls[index].onStopEvent += dynamicInvoke;
        }
        /// <summary>
        /// Removes the handler from every reel, so the caller need not remember which reel it was
        /// added to.
        /// </summary>
        public void RemoveScrollStopEvent(System.Action dynamicInvoke)
        {
            for (int i = 0; i < scrolls.Count; i++)
                this.scrolls[i].onStopEvent -= dynamicInvoke;
        }
        public int StopAScroll(int index, int Result)
        {
            scrollType tmp = scrolls[index];
            tmp.Toggle = false;

            float currentAlready = tmp.scroller.localEulerAngles.x;           //当前已经转动的角度
            float delaT = tmp.speed / tmp.StopDelayTime;                    // 求加速度  a = -v/t

            // passAngle is where the reel would end if it decelerated evenly from speed to 0 over
            // StopDelayTime: current + speed * T / 2. With current 20, speed 200 and T 1, it is
            // 120. For Length 10 and Result 3, endAngle is 108, angleCha is -12 and main is 108,
            // which gives accelerate = 2 * 88 / 1 = 176. The result is returned unchanged.
            float passAngle = 0.5f * delaT * Mathf.Pow(tmp.StopDelayTime, 2) + currentAlready;
            float endAngle = ((float)Result) / System.Convert.ToSingle(Length) * 360;
            float angleCha = endAngle - (passAngle % 360);
            float main = passAngle + angleCha;
            //位移公式1  s = 0.5at^2 + current      位移公式2  v =  at
            // 停止时间为T   化解可得  a  = 2 * (f - current) / T^2
            //带入1或者2  1 -> s = 2 * (f - current) / T^3 * 2      2-> v = 2 * (f - current) / T^2*T
            float accelerate = (main - currentAlready) * 2 / Mathf.Pow(tmp.StopDelayTime, 2);
            StartCoroutine(StopAScrollDelay(accelerate, tmp));
            return Result;
        }
        public int StopAScroll(int index)
        {
            scrollType tmp = scrolls[index];
            tmp.Toggle = false;

            float currentAlready = tmp.scroller.localEulerAngles.x;           //当前已经转动的角度
            float delaT = tmp.speed / tmp.StopDelayTime;                    // 求加速度  a = -v/t

            float passAngle = 0.5f * delaT * Mathf.Pow(tmp.StopDelayTime, 2) + currentAlready;
            float finalAAngle = 360f / (float)Length;
            // main is the next symbol boundary above passAngle. With passAngle 120 and Length 10,
            // the sector is 36, the remainder is 12 and angleCha is 24, so main is 144 and the
            // method returns 4. A remainder of 0 moves a whole sector further.
            float endAngle = passAngle % finalAAngle;
            float angleCha = finalAAngle - endAngle;
            float main = passAngle + angleCha;
            //位移公式1  s = 0.5at^2 + current      位移公式2  v =  at
            // 停止时间为T   化解可得  a  = 2 * (f - current) / T^2
            //带入1或者2  1 -> s = 2 * (f - current) / T^3 * 2      2-> v = 2 * (f - current) / T^2*T
            float accelerate = (main - currentAlready) * 2 / Mathf.Pow(tmp.StopDelayTime, 2);
            StartCoroutine(StopAScrollDelay(accelerate, tmp));
            Debug.Log(System.Convert.ToInt32(main % 360f / finalAAngle) + "::" + main % 360f / finalAAngle + "::");
            // Convert.ToInt32 rounds to the nearest integer rather than truncating, which absorbs
            // float error such as 3.9999 becoming 4.
            return System.Convert.ToInt32(main % 360f / finalAAngle);
        }


        private IEnumerator StopAScrollDelay(float accelerate, scrollType scroll)
        {
            // The starting speed aT falls to zero exactly at T, so the reel covers a * T^2 / 2,
            // which is main - current.
            float realSpeed = accelerate * scroll.StopDelayTime;               //目标速度
            float initAngle = scroll.scroller.localEulerAngles.x;         //起始角度
            float TimeCount = 0;
            while (TimeCount < scroll.StopDelayTime && isWork)
            {
                // Decelerating motion from initAngle that turns realSpeed * T / 2 further by T; it
                // sets the angle absolutely.
                float currentAngle = initAngle + realSpeed * TimeCount - 0.5f * accelerate * Mathf.Pow(TimeCount, 2);
                // The x angle is set absolutely and y and z are zeroed each frame.
                scroll.scroller.localEulerAngles = new Vector3(currentAngle, 0, 0);
                TimeCount += Time.deltaTime;
                yield return null;
            }
            scroll.OnStop();
        }
        public void OnEnd()
        {
            // Stopping coroutines here also stops any pending stop coroutine, so its stop event
            // does not fire.
            shakeHand.localEulerAngles = Vector3.zero;
            isWork = false;
            StopAllCoroutines();
        }
    }
}
