namespace Cyrivan.BuffNs
{
    /// <summary>
    /// A rate that depends on a maximum: a * x + b, so a = 0.01 gives one percent of the maximum
    /// and b a flat amount.
    /// </summary>
    public struct AxPlusB
    {
        public float a;
        public float b;

        public float Evaluate(float x)
        {
            return a * x + b;
        }
    }
}
