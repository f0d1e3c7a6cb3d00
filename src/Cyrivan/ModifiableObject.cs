/*
 * Holds a raw value and a derived value, Data. Data is rebuilt from a copy of raw with every
 * modifier applied in the order it was added. The rebuild runs on SetRaw and on every successful
 * add or remove. For adds and removes, the observer receives a copy of Data taken before the
 * change; SetRaw does not notify it.
 */
using System;
using System.Collections.Generic;

namespace Cyrivan
{
    public class ModifiableObject<T> where T : class ,IModifiableObject<T>, new ()
    {
        public interface IObserver<TT>
        {
            void OnChanged(TT old);
        }

        private T raw;
        private T modified;
        /// <summary>
        /// The list order is the order in which modifiers are applied.
        /// </summary>
        private List<IModifier<T>> mModifierList = new List<IModifier<T>>(5);

        public ModifiableObject<T>.IObserver<T> observer { get; set; }

        public T RawData
        {
            get
            {
                return raw;
            }
        }

        public T Data
        {
            get
            {
                return modified;
            }
        }

        public void AddModifier(IModifier<T> m)
        {
            // The snapshot is taken before the rebuild, because ApplyModifier replaces the
            // modified object.
            T oldData = new T();
            oldData.Set(Data);          
            mModifierList.Add(m);
            ApplyModifier();
            if (observer != null)
            {
                observer.OnChanged(oldData);
            }
        }

        public bool RemoveModifier(IModifier<T> m)
        {
            // If the modifier is not in the list, the method returns false with no rebuild and no
            // notification.
            if (mModifierList.Remove(m))
            {
                T oldData = new T();
                oldData.Set(Data);
                ApplyModifier();
                if (observer != null)
                {
                    observer.OnChanged(oldData);
                }
                return true;
            }

            return false;
        }

        public void SetRaw(T raw)
        {
            this.raw = raw;
            ApplyModifier();
        }

        private void ApplyModifier()
        {
            // Each rebuild creates a new object, so references to Data taken earlier keep the old
            // values.
            modified = new T();
            modified.Set(raw);
            foreach(var m in mModifierList)
            {
                // Every modifier receives both the working copy and the untouched raw value.
                m.Apply(modified, raw);
            }
        }
    }

}
