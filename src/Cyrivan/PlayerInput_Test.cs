using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// 点击Play界面一开始就挂载的脚本
    /// 以前不挂载的一些组件可以在这边挂载
    /// </summary>
    public class PlayerInput_Test : MonoBehaviour
    {

    }
}
