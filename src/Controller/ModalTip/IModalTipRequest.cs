using System;

namespace Galletor.Hunter.Controller.ModalTip
{
    /// <summary>
    /// 排队显示的模态提示：按 Priority 排序，Show 时传入关闭回调
    /// </summary>
    public interface IModalTipRequest
    {
        Priority Priority { get; }

        /// <summary>
        /// onClosed is the close callback from the summary. Call it once the tip is dismissed.
        /// </summary>
        void Show(Action onClosed);
    }
}
