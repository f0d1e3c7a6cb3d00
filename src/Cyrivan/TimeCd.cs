namespace Cyrivan
{
    /// <summary>
    /// A cool-down that counts down by the time it is given: Reset(-1) (or Reset()) starts it over
    /// at its full length, and it has timed out once the count reaches zero. A new one starts timed
    /// out.
    /// </summary>
    public class TimeCd
    {
        public float cdTime;
        public float curTime;

        public TimeCd(float cdTime)
        {
            this.cdTime = cdTime;
        }

        /// <summary>
        /// A negative time starts the full cool-down; any other is the time left.
        /// </summary>
        public void Reset(float time = -1f)
        {
            curTime = time < 0f ? cdTime : time;
        }

        public void Update(float deltaTime)
        {
            if (curTime > 0f)
            {
                curTime -= deltaTime;
            }
        }

        public bool IsTimeOut()
        {
            return curTime <= 0f;
        }
    }
}
