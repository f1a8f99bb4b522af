namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 每日一题
    /// </summary>
    public class QuestionConfig
    {
		/// <summary>
		/// 题目ID
		/// </summary>
		public int sid; 
		/// <summary>
		/// 题目描述
		/// </summary>
		public string topic_dsec; 
		/// <summary>
		/// 答案
		/// </summary>
		public string answer_1; 
		/// <summary>
		/// 答案2
		/// </summary>
		public string answer_2; 
		/// <summary>
		/// 答案3
		/// </summary>
		public string answer_3; 
		/// <summary>
		/// 答案4
		/// </summary>
		public string answer_4; 
		/// <summary>
		/// 金币
		/// </summary>
		public int gold; 
		/// <summary>
		/// 钻石
		/// </summary>
		public int diamond; 
		/// <summary>
		/// 经验
		/// </summary>
		public int exp; 
    }

}
