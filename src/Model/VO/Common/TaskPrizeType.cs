namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 任务状态(服务器的 status): 1进行中 2可领取 3已领取
    /// </summary>
    public enum TaskPrizeType
    {
        /// <summary>
        /// Numeric values are the server's status codes; keep them unchanged.
        /// </summary>
        To_Do = 1,
        Can_Receive = 2,
        Receive_end = 3
    }
}
