using UnityEngine.UI;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Martial
{
    /// <summary>
    /// 武功界面：底部的武功、图腾、经脉、悟道页签，内容在 bottom 下切换
    /// </summary>
    [RequirePrefab("GUI/Martial/MartialView")]
    public class MartialView : SceneBase
    {
        //武功
        public Button martialBtn;
        //图腾
        public Button TotemBtn;
        //经脉
        public Button RegulatingBtn;
        //悟道（神祭）
        public Button UnderstandBtn;
    }
}
