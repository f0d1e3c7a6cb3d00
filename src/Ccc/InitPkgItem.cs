/*
 * Serializable pair of an integer template id and a count, both fields marked for Unity
 * serialization.
 */
namespace Ccc
{
    [System.Serializable]
    public struct InitPkgItem
    {
        // template.id 模板id
        [UnityEngine.SerializeField]
        public int id;

        // item.amount 数量
        [UnityEngine.SerializeField]
        public int number;
    }
}
