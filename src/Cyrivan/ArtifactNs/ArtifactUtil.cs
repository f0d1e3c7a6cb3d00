/*
 * Loads artifact grids from .art files in a VoxelArtifact folder under Config.CccDataPath and
 * stamps them into the terrain at a world position. Load returns null on any failure, and Create
 * then does nothing.
 */
using UnityEngine;
using System.IO;

namespace Cyrivan.ArtifactNs
{
    public class ArtifactUtil
    {
        private static string GetFullPath(string fileNameWithoutExtension)
        {
            string dir = Path.Combine(Config.CccDataPath, "VoxelArtifact");
            // The separator and the .art extension are added here, so callers pass the name
            // without an extension.
            return dir + "/" + fileNameWithoutExtension + ".art";
        }

        public static Artifact Load(string fileNameWithoutExtension)
        {
            string fullPath = GetFullPath(fileNameWithoutExtension);

            try
            {
                VArtifactData varData = new VArtifactData();

                using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
                {
                    byte[] rawData = new byte[fs.Length];
                    // The whole file is read into one buffer and handed to VArtifactData. The
                    // result of Import decides between returning an Artifact and returning null.
                    fs.Read(rawData, 0, (int)fs.Length);

                    if (varData.Import(rawData) == true)
                    {
                        return new Artifact(varData.FetchVoxels());
                    }
                }
            }
            catch (System.Exception e)
            {
                // A missing file or any exception during reading or import is logged here and ends
                // in the null return below.
                Debug.LogError(e);
            } 

            return null;
        }

        public static void Create(string filenameWithoutExtension, Vector3 worldPos, byte type = 1)
        {
            Artifact af = Load(filenameWithoutExtension);

            if (af == null)
            {
                return;
            }

            af.Write(worldPos, type);
        }
    }
}
