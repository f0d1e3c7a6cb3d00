/*
 * Archivable module that holds references to a bus root GameObject and a bus GameObject for other
 * code to set and read. Its Serialize and Deserialize write and read nothing, so neither reference
 * goes into the archive.
 */
using System.IO;
using UnityEngine;
using Cyrivan.ArchiveNs;

namespace Cyrivan.BusNs
{
    public class BusMgr : ArchivableModule<BusMgr>
    {
        private GameObject busRoot;
        private GameObject bus;
        
        public GameObject BusRoot
        {
            get { return busRoot; }
            set { busRoot = value; }
        }

        public GameObject Bus
        {
            get { return bus; }
            set { bus = value; }
        }
        
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void Deserialize(BinaryReader r)
        {
            
        }

        protected override void Serialize(BinaryWriter w)
        {
            
        }
    }
}
