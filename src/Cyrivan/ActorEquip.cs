using System.Collections.Generic;
using Cyrivan.AppearNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// An actor's look: for each part of the body (AppearPartEnum) the bare unit and the unit of
    /// the equipment worn there, built into the model's mesh by AppearBuilder (equipment over the
    /// bare unit; the hat over the hair only while hats show), and the face the creator set.
    /// Units are "prefab path:model name".
    /// </summary>
    public class ActorEquip : MonoBehaviour
    {
        public enum EEquipSlot
        {
            Head,
            Body,
            Foot,
            Accessory1,
            Accessory2,
            Accessory3,
            Max
        }

        private string[] nudeUnits = new string[(int)AppearPartEnum.Max];
        private string[] equipUnits = new string[(int)AppearPartEnum.Max];
        private bool showHat = true;
        private AppearData appearData = new AppearData();

        public AppearData CurApearData
        {
            get { return appearData; }
        }

        /// <summary>
        /// The slot whose equipment is worn on the part: the hat covers the hair, clothes the body,
        /// shoes the feet; nothing is worn on the face (Max).
        /// </summary>
        public static EEquipSlot AppaerPartEnumToEEquipSlot(AppearPartEnum part)
        {
            switch (part)
            {
                case AppearPartEnum.Hair:
                    return EEquipSlot.Head;
                case AppearPartEnum.Body:
                    return EEquipSlot.Body;
                case AppearPartEnum.Foot:
                    return EEquipSlot.Foot;
                default:
                    return EEquipSlot.Max;
            }
        }

        public void SetNudeAppearUnit(AppearPartEnum part, string unit)
        {
            nudeUnits[(int)part] = unit;
        }

        /// <summary>
        /// The equipment worn, one unit per part (null for none), put on at once.
        /// </summary>
        public void SetEquipAppearUnits(string[] units)
        {
            for (int i = 0; i < equipUnits.Length; i++)
            {
                equipUnits[i] = units != null && i < units.Length ? units[i] : null;
            }
            ApplyCloth(null, showHat);
        }

        /// <summary>
        /// Builds the look into target's mesh (null: this actor's model).
        /// </summary>
        public void ApplyCloth(GameObject target, bool showHat)
        {
            this.showHat = showHat;
            Build(target != null ? target : ModelRoot);
        }

        /// <summary>
        /// Puts this actor's look on another model.
        /// </summary>
        public void CloneAppear(GameObject target)
        {
            Build(target);
        }

        public void SetAppearData(AppearData data)
        {
            appearData = data;
        }

        /// <summary>
        /// Back to the creator's first look: the default face and no equipment shown.
        /// </summary>
        public void ResetToDefault()
        {
            appearData = new AppearData();
            SetEquipAppearUnits(null);
        }

        private GameObject ModelRoot
        {
            get
            {
                Animator animator = GetComponentInChildren<Animator>();
                return animator != null ? animator.gameObject : gameObject;
            }
        }

        private void Build(GameObject model)
        {
            List<string> units = new List<string>((int)AppearPartEnum.Max);
            for (int i = 0; i < (int)AppearPartEnum.Max; i++)
            {
                string unit = equipUnits[i];
                if (string.IsNullOrEmpty(unit) || (i == (int)AppearPartEnum.Hair && !showHat))
                {
                    unit = nudeUnits[i];
                }
                if (!string.IsNullOrEmpty(unit))
                {
                    units.Add(unit);
                }
            }
            AppearBuilder.Instance.SetRoot(model);
            AppearBuilder.Instance.Build(units);
        }
    }
}
