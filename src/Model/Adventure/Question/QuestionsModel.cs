/*
 * Holds today's questions and progress, raising QuestionsChanged after Init or after RequestMain
 * has replaced the data from the server.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 每日答题数据
    /// </summary>
    public class QuestionsModel : Singleton<QuestionsModel>, IModel
    {
        /// <summary>
        /// 答题数据改变
        /// </summary>
        public event Action QuestionsChanged;

        /// <summary>
        /// 今日题目与答题进度
        /// </summary>
        public QuestionsVO QuestionsVO { get; set; }

        /// <summary>
        /// 登录时 initGame 带来题目数据后调用
        /// </summary>
        public void Init()
        {
            Changed();
        }

        /// <summary>
        /// 重新取今日题目
        /// </summary>
        public void RequestMain()
        {
            // Error replies are left to the request filters, so this callback runs for replies
            // that reach it.
            HTTP.JsonAct("?act=Questions.main", null, ret =>
            {
                // Replaces the whole object rather than merging, and then notifies listeners.
                QuestionsVO = ret.data.GetType<QuestionsVO>();
                Changed();
            }, true, false);
        }

        private void Changed()
        {
            // With no subscribers, nothing happens.
            if (QuestionsChanged != null)
            {
                QuestionsChanged();
            }
        }
    }
}
