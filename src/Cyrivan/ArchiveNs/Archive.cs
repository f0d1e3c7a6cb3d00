using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cyrivan.ArchiveNs
{
    /// <summary>
    /// The player's save: one file under Config.CccArchivePath holding the archive version and,
    /// for every archivable module, its type name and the bytes it wrote. Loading hands each
    /// module its own part; a module without a part keeps its new-game state.
    /// </summary>
    public class Archive : Singleton<Archive>
    {
        /// <summary>
        /// The version written by this build; Player and Actor read older layouts below it.
        /// </summary>
        public const int CurVersion = 11;

        private const string FileName = "CurPlayer.archive";

        private List<ISerializable> modules = new List<ISerializable>();

        /// <summary>
        /// The version of the archive being read, else of this build.
        /// </summary>
        public int Version { get; private set; }

        public Archive()
        {
            Version = CurVersion;
        }

        public static string CurPlayerPath
        {
            get { return Path.Combine(Config.CccArchivePath, FileName); }
        }

        public void Register(ISerializable module)
        {
            modules.Add(module);
        }

        public void Unregister(ISerializable module)
        {
            modules.Remove(module);
        }

        /// <summary>
        /// Locks a save so that it is kept as it is: saving over it is refused.
        /// </summary>
        public static void LockArchive(ArchiveSummary summary)
        {
            File.SetAttributes(summary.path, File.GetAttributes(summary.path) | FileAttributes.ReadOnly);
        }

        public void SaveCurPlayer()
        {
            if (File.Exists(CurPlayerPath) && (File.GetAttributes(CurPlayerPath) & FileAttributes.ReadOnly) != 0)
            {
                Debug.LogWarning("archive locked, not saved: " + CurPlayerPath);
                return;
            }
            Version = CurVersion;
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            w.Write(Version);
            w.Write(modules.Count);
            foreach (ISerializable module in modules)
            {
                MemoryStream part = new MemoryStream();
                module.Serialize(new BinaryWriter(part));
                w.Write(module.GetType().FullName);
                w.Write((int)part.Length);
                w.Write(part.GetBuffer(), 0, (int)part.Length);
            }
            Directory.CreateDirectory(Config.CccArchivePath);
            File.WriteAllBytes(CurPlayerPath, file.ToArray());
            Debug.Log("archive saved: " + CurPlayerPath);
        }

        /// <summary>
        /// False when there is no save to load.
        /// </summary>
        public bool LoadCurPlayer()
        {
            if (!File.Exists(CurPlayerPath))
                return false;

            BinaryReader r = new BinaryReader(new MemoryStream(File.ReadAllBytes(CurPlayerPath)));
            Version = r.ReadInt32();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = r.ReadString();
                byte[] part = r.ReadBytes(r.ReadInt32());
                ISerializable module = modules.Find(m => m.GetType().FullName == name);
                if (module == null)
                {
                    Debug.LogWarning("archive part of a module not loaded: " + name);
                    continue;
                }
                module.Deserialize(new BinaryReader(new MemoryStream(part)));
            }
            return true;
        }
    }
}
