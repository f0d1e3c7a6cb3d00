using System;
using System.IO;

namespace Cyrivan.ArchiveNs
{
    /// <summary>
    /// One save on disk as the save lists show it: its file and when it was written.
    /// </summary>
    public class ArchiveSummary
    {
        public readonly string path;
        public readonly DateTime time;

        public ArchiveSummary(string path)
        {
            this.path = path;
            time = File.GetLastWriteTime(path);
        }
    }
}
