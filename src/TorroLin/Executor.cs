using UnityEngine;

namespace TorroLin
{
    /// <summary>
    /// The sky system: the sun's course over a day, how bright the stars are, wetness, snow, the
    /// background clouds, thunder and whether the camera is under water, and the settings its parts
    /// (stars, snow, clouds) read. The weather controller sets the time of day and the weather;
    /// nothing is rendered here.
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
            /// <summary>
            /// Templates of the sky's snow (Snow with its particles) and background clouds
            /// (BGCloud with its renderer), copied under the sky at start.
            /// </summary>
            public GameObject snowPrefab;
            public GameObject cloudPrefab;
            /// <summary>
            /// The strikes thunder picks from, one every thunderInterval seconds.
            /// </summary>
            public ThunderPrototype[] thunders = new ThunderPrototype[0];
            public float thunderInterval = 15;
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
            /// <summary>
            /// A strike's flash: its light curve until its sound comes, else 0.
            /// </summary>
            public float ThunderLight;
        }

        public SettingsData Settings = new SettingsData();
        public SunData Sun = new SunData();
        public OutputData Output = new OutputData();
        public Material StarSphereMat;
        public float Underwater;
        public float WetCoef;
        /// <summary>
        /// How hard it snows (0: no snow).
        /// </summary>
        public float SnowStrength;
        /// <summary>
        /// The cloud layer the background clouds blend to.
        /// </summary>
        public int CloudIndex;
        /// <summary>
        /// Whether thunder strikes.
        /// </summary>
        public bool Thunder;

        /// <summary>
        /// The sky's look, run each frame; the only theme there is, a cave's, sets nothing.
        /// </summary>
        [System.NonSerialized]
        public Theme Theme = new CaveTheme();

        Snow snow;
        BGCloud cloud;
        ThunderPrototype strike;
        float strikeTime;
        float nextStrike;

        /// <summary>
        /// Builds the sky's star field, snow and clouds, which read their settings from here.
        /// </summary>
        void Start()
        {
            Utils.CreateGameObject<Star>(null, "Star", transform).Executor = this;
            snow = Utils.CreateGameObject<Snow>(Settings.snowPrefab, "Snow", transform);
            snow.Executor = this;
            cloud = Utils.CreateGameObject<BGCloud>(Settings.cloudPrefab, "BGCloud", transform);
            cloud.gameObject.SetActive(true);
        }

        /// <summary>
        /// Snow shows while it snows; a strike's sound comes its Delay after the flash began.
        /// </summary>
        void Update()
        {
            snow.Strength = SnowStrength;
            snow.gameObject.SetActive(SnowStrength > 0);
            cloud.cloudIndex = CloudIndex;
            Theme.Execute(this);

            if (strike != null)
            {
                strikeTime += Time.deltaTime;
                Output.ThunderLight = strike.LightIntensityChange.Evaluate(strikeTime);
                if (strikeTime >= strike.Delay)
                {
                    AudioSource.PlayClipAtPoint(strike.Sound, transform.position);
                    Output.ThunderLight = 0;
                    strike = null;
                }
            }
            else if (Thunder && Settings.thunders.Length > 0 && (nextStrike -= Time.deltaTime) <= 0)
            {
                strike = Settings.thunders[Random.Range(0, Settings.thunders.Length)];
                strikeTime = 0;
                nextStrike = Settings.thunderInterval;
            }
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
