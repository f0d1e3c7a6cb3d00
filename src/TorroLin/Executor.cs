using UnityEngine;

namespace TorroLin
{
    /// <summary>
    /// The sky system: the sun's course over a day, how bright the stars are, wetness and
    /// whether the camera is under water, and the settings its parts (stars, snow) read. The
    /// weather controller sets the time of day and the weather; nothing is rendered here.
    /// </summary>
    public class Executor : MonoBehaviour
    {
        [System.Serializable]
        public class CrossStarPool
        {
            public GameObject prefab;

            /// <summary>
            /// A copy of the template, shown, and taken back when its flash has lived.
            /// </summary>
            public GameObject TakeOut()
            {
                GameObject star = prefab == null ? new GameObject("CrossStar") : Instantiate(prefab);
                star.SetActive(true);
                CrossStar flash = star.GetComponent<CrossStar>();
                if (flash != null)
                {
                    Destroy(star, flash.life);
                }
                return star;
            }
        }

        [System.Serializable]
        public class SettingsData
        {
            public float SkySize = 1000;
            public int starCount = 987;
            public float starFlashInterval = 2;
            public float starFlashIntensity = 1;
            public Camera MainCamera;
            public CrossStarPool starCrossPool = new CrossStarPool();
        }

        public class SunData
        {
            /// <summary>
            /// From the sky's centre toward the sun; y below 0 is night.
            /// </summary>
            public Vector3 Direction = Vector3.up;
        }

        public class OutputData
        {
            public float StarPower;
        }

        public SettingsData Settings = new SettingsData();
        public SunData Sun = new SunData();
        public OutputData Output = new OutputData();
        public Material StarSphereMat;
        public float Underwater;
        public float WetCoef;

        /// <summary>
        /// Builds the sky's star field, which reads its settings from here.
        /// </summary>
        void Start()
        {
            Utils.CreateGameObject<Star>(null, "Star", transform).Executor = this;
        }

        /// <summary>
        /// 0 midnight, 0.5 noon: the sun rises in the east at 0.25 and sets at 0.75; stars fade in
        /// as it goes below the horizon.
        /// </summary>
        public void SetTimeOfDay(float dayFraction)
        {
            float angle = (dayFraction - 0.25f) * 2 * Mathf.PI;
            Sun.Direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
            Output.StarPower = Mathf.Clamp01(-Sun.Direction.y * 4);
        }
    }
}
