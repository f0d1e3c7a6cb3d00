using System.IO;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A piece the player placed in the home (machine, planting box, chest). FarmModule makes it
    /// from an item, inits a new one once, ticks it every frame, saves it with the farm and
    /// terminates it when it is taken away; a loaded unit is rebuilt by its OnDeserialize.
    /// </summary>
    public abstract class Unit
    {
        /// <summary>
        /// The item it was placed from; taking it away gives that item back.
        /// </summary>
        public int ItemId { get; internal set; }

        /// <summary>
        /// Its row in its own system's table (the item's SystemID).
        /// </summary>
        public int SystemId { get; internal set; }

        public void Init()
        {
            OnInit();
        }

        public void Update()
        {
            OnUpdate();
        }

        public void Terminate()
        {
            OnTerminate();
        }

        public void Serialize(BinaryWriter w)
        {
            OnSerialize(w);
        }

        public void Deserialize(BinaryReader r)
        {
            OnDeserialize(r);
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnTerminate()
        {
        }

        protected virtual void OnSerialize(BinaryWriter w)
        {
        }

        protected virtual void OnDeserialize(BinaryReader r)
        {
        }
    }
}
