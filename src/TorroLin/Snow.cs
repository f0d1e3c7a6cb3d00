/*
 * Every frame, feeds the Strength value through a curve into the shader intensity of two snow
 * particle systems, halving it for the far one. It also sweeps rays upward around the main camera
 * to estimate how much of the sky is covered. Both systems are hidden while Executor.Underwater is
 * above zero, and emission rates are picked from Executor.WetCoef.
 */
using UnityEngine;

namespace TorroLin
{
    public class Snow : MonoBehaviour
    {
        [HideInInspector]
        public Executor Executor;

        public float WindTiltCoef = 0.15f;

        private float strength;
        public ParticleSystem snowDropsNear;
        public ParticleSystem snowDropsFar;

        public AnimationCurve RainDropsCountChange;

        private ParticleSystemRenderer nearRender;
        private ParticleSystemRenderer farRender;

        public float Strength
        {
            get { return this.strength; }
            set
            {
                // Changes of 0.01 or less are dropped, so setting 0.505 over 0.5 keeps 0.5.
                if (Mathf.Abs(this.strength - value) > 0.01f)
                    this.strength = value;
            }
        }

        private void UpdateStrength()
        {
            float rainySky = 1;
            float penetrateLevel = 0;
            float strenghcur = RainDropsCountChange.Evaluate(strength);

            // Renderers are looked up once and cached; setting values on sharedMaterial changes
            // every object that uses those materials.
            if (nearRender == null) nearRender = snowDropsNear.GetComponent<ParticleSystemRenderer>();
            if (farRender == null) farRender = snowDropsFar.GetComponent<ParticleSystemRenderer>();

            nearRender.sharedMaterial.SetFloat("_Intensity", strenghcur);
            farRender.sharedMaterial.SetFloat("_Intensity", strenghcur/2);

            if (Executor.Settings.MainCamera != null)
            {
                Vector3 headpos = Executor.Settings.MainCamera.transform.position;
                // Rings sit at elevations of 30, 45, 60 and 75 degrees, and the azimuth step gives
                // 16, 12, 12 and 8 rays per ring.
                for (float a = 30; a < 90; a += 15)
                {
                    float wdenominator;
                    if (a < 40) wdenominator = 22.5f;
                    else if (a < 70) wdenominator = 30;
                    else if (a < 80) wdenominator = 45;
                    else wdenominator = 360;

                    // The 0.1 margin stops float drift from adding a ray at 360, which would
                    // repeat the ray at 0.
                    for (float t = 0; t < 360 - 0.1f; t += wdenominator)
                    {
                        var upRay = new Ray(headpos, new Vector3(Mathf.Cos(t * Mathf.Deg2Rad) * Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad), Mathf.Sin(t * Mathf.Deg2Rad) * Mathf.Cos(a * Mathf.Deg2Rad)));
                        var downRay = new Ray(upRay.GetPoint(50), -upRay.direction.normalized);
                        RaycastHit hit;
                        if (Physics.Raycast(upRay, out hit, 50))
                        {
                            float hitDist = hit.distance;

                            // Each hit adds sin(elevation) times the ring fraction, so a fully
                            // blocked ring adds sin(elevation) in total.
                            penetrateLevel += Mathf.Sin(a * Mathf.Deg2Rad) * (wdenominator / 360);
                            if (a > 40 && Physics.Raycast(downRay, out hit, 50))
                            {
                                // Compares the down hit distance with the up hit distance, scaled
                                // over 15 units: up at 10 and down at 40 gives 30/15, clamped to
                                // 1.
                                float dLerp = Mathf.Clamp01((hit.distance - hitDist) / 15);
                                penetrateLevel += Mathf.Sin(a * Mathf.Deg2Rad) * (wdenominator / 360) * dLerp;
                            }
                        }
                    }
                }
                // A cover sum of 5 gives 0.6, leaving 0.4.
                rainySky -= Mathf.Clamp01(penetrateLevel * 0.12f);
            }

            snowDropsFar.gameObject.SetActive(Executor.Underwater<=0);
            snowDropsNear.gameObject.SetActive(Executor.Underwater <= 0);

            var farEmission = snowDropsFar.emission;
            var nearEmission = snowDropsNear.emission;
            // Below 0.75 wetness the lighter rates apply.
            if (Executor.WetCoef < 0.75f)
            {
                farEmission.rateOverTime = 200;
                nearEmission.rateOverTime = 75;
            }
            else
            {
                farEmission.rateOverTime = 400;
                nearEmission.rateOverTime = 200;
            }
        }

        private void Update()
        {
            this.UpdateStrength();
        }
    }
}
