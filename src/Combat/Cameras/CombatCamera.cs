using UnityEngine;

namespace Galletor.Hunter.Combat.Cameras
{
    /// <summary>
    /// 战斗相机的根节点标记：战斗 HUD 通过它找到子节点上的 Camera 换算屏幕坐标
    /// </summary>
    public class CombatCamera : MonoBehaviour
    {
    }
}
