namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 弹窗的控制器：界面按 [RequirePrefab] 创建，Show 交给 DialogSystem 显示在弹窗层
    /// </summary>
    public class DialogBaseController<T> : MonoViewController<T> where T : DialogBase
    {
        public override void Show()
        {
            DialogSystem.Instance.Show(this.View);
        }
    }
}
