using System.IO;
using UnityEngine;

namespace Cyrivan.AppearNs
{
    /// <summary>
    /// A character's face and colours as the creator sets them: a value from 0 to 1 for each
    /// adjustable part (AppearPart) and a colour and its light tone for each coloured part
    /// (AppearColor).
    /// </summary>
    public class AppearData
    {
        private const int ColorCount = (int)AppearColor.NotUse * (int)ColorPart.Max;

        private float[] parts = new float[(int)AppearPart.Max];
        private Color[] colors = new Color[ColorCount];

        public AppearData()
        {
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = 0.5f;
            }
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }
        }

        /// <summary>
        /// Every part and colour drawn at random.
        /// </summary>
        public void Random()
        {
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = UnityEngine.Random.value;
            }
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
            }
        }

        /// <summary>
        /// Counts first, so a save made with fewer parts reads back into the first ones.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                w.Write(parts[i]);
            }
            w.Write(colors.Length);
            for (int i = 0; i < colors.Length; i++)
            {
                w.Write(colors[i].r);
                w.Write(colors[i].g);
                w.Write(colors[i].b);
                w.Write(colors[i].a);
            }
        }

        public void Deserialize(BinaryReader r)
        {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                float value = r.ReadSingle();
                if (i < parts.Length)
                {
                    parts[i] = value;
                }
            }
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Color color = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                if (i < colors.Length)
                {
                    colors[i] = color;
                }
            }
        }
    }
}
