using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// The facial expressions by name, kept in one asset loaded from Resources once.
    /// </summary>
    public class ExpressionSetting : ScriptableObject
    {
        private static ExpressionSetting s_Instance;

        [SerializeField]
        private List<ExpressionBlendData> datas = new List<ExpressionBlendData>();

        public static ExpressionSetting instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = Resources.Load<ExpressionSetting>("ExpressionSetting");
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Null for a name no expression has.
        /// </summary>
        public ExpressionBlendData GetDataByName(string name)
        {
            return datas.Find(d => d.Name == name);
        }
    }
}
