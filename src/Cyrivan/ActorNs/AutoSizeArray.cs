namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An array that grows to take any index set on it; reading past its end gives the default.
    /// </summary>
    public class AutoSizeArray<T>
    {
        private T[] items;

        public AutoSizeArray(int capacity)
        {
            items = new T[capacity];
        }

        /// <summary>
        /// False for a negative index.
        /// </summary>
        public bool Set(int index, T value)
        {
            if (index < 0)
            {
                return false;
            }
            if (index >= items.Length)
            {
                System.Array.Resize(ref items, index + 1);
            }
            items[index] = value;
            return true;
        }

        public T Get(int index)
        {
            if (index < 0 || index >= items.Length)
            {
                return default(T);
            }
            return items[index];
        }
    }
}
