using UnityEngine;

namespace Cyrivan.MapNs
{
    /// <summary>
    /// The mark the player sets on the map: a point of a scenario, shown with the mark icon.
    /// </summary>
    public class MarkIcon : IMap
    {
        private readonly Vector3 pos;
        private readonly string scenarioName;

        public MarkIcon(Vector3 pos, string scenarioName)
        {
            this.pos = pos;
            this.scenarioName = scenarioName;
        }

        public string GetScenarioName()
        {
            return scenarioName;
        }

        public Vector3 GetPos()
        {
            return pos;
        }

        public MapIcon GetIcon()
        {
            return MapIcon.MARKICON;
        }

        public float GetRadius()
        {
            return 0f;
        }

        public string GetHoverInfo()
        {
            return string.Empty;
        }

        public string GetDisplayInfo()
        {
            return string.Empty;
        }

        public float GetDisplayInfoEnableFactor()
        {
            return 0f;
        }
    }
}
