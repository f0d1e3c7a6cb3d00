/*
 * Lets callers run at most one unique action per update: RunUniqueAction raises a flag and tells
 * subscribers the id string, CheckCanRunUniqueAction reports false while the flag is up, and
 * Update lowers it. Only a version number is saved.
 */
using System.IO;
using Cyrivan.ArchiveNs;

namespace RensaTia
{
    public class CCScriptAssistantConstants
    {
        public const int Version = 201801180;
        public const int CurVersion = 201801180;
    }

    public class CCScriptAssistantMgr : ArchivableUpdatableModule<CCScriptAssistantMgr>
    {
        public event System.Action<string> onExecute;

        // 帮助剧情脚本使得同时只有的一个单位或者效果被触发
        bool isUniqueRunning = false;

        /// <summary>
        /// -1 until Deserialize reads the stored version; OnInit resets it.
        /// </summary>
        int recordVersion = -1;

        public bool CheckCanRunUniqueAction()
        {
            return !isUniqueRunning;
        }

        public void RunUniqueAction(string idStr)
        {
            // Sets the flag without checking it, so callers are expected to call
            // CheckCanRunUniqueAction first.
            isUniqueRunning = true;
            if (onExecute != null)
            {
                onExecute(idStr);
            }
        }

        public void Subscribe(System.Action<string> act)
        {
            onExecute += act;
        }

        public void Unsubscribe(System.Action<string> act)
        {
            onExecute -= act;
        }

        protected override void Update()
        {
            if (isUniqueRunning)
            {
                isUniqueRunning = false;
            }
        }

        protected override void  OnInit()
        {
            base.OnInit();
            isUniqueRunning = false;
            recordVersion = -1;
        }

        //序列化
        protected override void Serialize(BinaryWriter w)
        {
            // Writes only the constant, which Deserialize reads back into recordVersion.
            w.Write(CCScriptAssistantConstants.Version);
        }

        protected override void Deserialize(BinaryReader r)
        {
            this.recordVersion = r.ReadInt32();
        }
    }
}
