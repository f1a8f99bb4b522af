namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// 今日题目(Questions.main, 登录时 initGame 的 questions)
    /// </summary>
    public class QuestionsVO
    {
        /// <summary>题目配置ID</summary>
        public int sid;
    }
}
