/*
 * Daily question panel that mirrors QuestionsModel. It listens to QuestionsChanged only while
 * enabled, and UpdateView looks up the current question's config by sid to fill the topic, answers
 * and reward. Enabling the panel does not fill it by itself; the content changes only when the
 * event fires or UpdateView is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// 冒险-每日一题：当前题目、四个答案和答题奖励
    /// </summary>
    public class QuestionsView : MonoBehaviour
    {
        public Text Txt_Topic;
        public Text[] Txt_Answers;
        public Text Txt_Reward;

        void OnEnable()
        {
            Singleton<QuestionsModel>.Instance.QuestionsChanged += UpdateView;
        }

        void OnDisable()
        {
            Singleton<QuestionsModel>.Instance.QuestionsChanged -= UpdateView;
        }

        public void UpdateView()
        {
            QuestionsVO vo = Singleton<QuestionsModel>.Instance.QuestionsVO;
            QuestionConfig question = vo == null ? null : Singleton<StaticHttpData>.Instance.GetQuestion(vo.sid);
            // With no current question or no matching config, every text is cleared so the
            // previous question does not stay on screen.
            if (question == null)
            {
                Txt_Topic.text = string.Empty;
                Txt_Reward.text = string.Empty;
                foreach (Text answer in Txt_Answers)
                {
                    answer.text = string.Empty;
                }
                return;
            }
            Txt_Topic.text = question.topic_dsec;
            string[] answers = { question.answer_1, question.answer_2, question.answer_3, question.answer_4 };
            for (int i = 0; i < Txt_Answers.Length; i++)
            {
                // There are four answers: extra Text slots are blanked, and with fewer slots the
                // later answers are not shown.
                Txt_Answers[i].text = i < answers.Length ? answers[i] : string.Empty;
            }
            // Example: exp 10, gold 5, diamond 0 shows "<exp> +10  <coin> +5  <diamond> +0" with
            // localized labels.
            Txt_Reward.text = string.Format("{0} +{1}  {2} +{3}  {4} +{5}",
                LanguageSystem.Instance.getText("common", "exp"), question.exp,
                LanguageSystem.Instance.getText("common", "coin"), question.gold,
                LanguageSystem.Instance.getText("common", "diamond"), question.diamond);
        }
    }
}
