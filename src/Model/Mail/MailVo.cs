using LitJson;

namespace Galletor.Hunter.Model.Mail
{
    /// <summary>
    /// 一封邮件(Mail.main 的 mailList)
    /// </summary>
    public class MailVo
    {
        public int id;
        /// <summary>类型: 1系统 2PVP 3活动</summary>
        public int type;
        public string title;
        public string content;
        /// <summary>发送时间(秒)</summary>
        public long ct;
        /// <summary>附件: 空数组表示没有附件</summary>
        public JsonData award;
    }
}
