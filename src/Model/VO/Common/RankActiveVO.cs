/*
 * Ranking activity row holding three ranking ranges, each paired with an item string, plus an
 * open_server_day value.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 全服排行活动
    /// </summary>
    public class RankActiveVO
    {
		public int sid; 
		public int type; 
		public string ranking_1; 
		public string item_1; 
		public string ranking_2; 
		public string item_2; 
		public string ranking_3; 
		public string item_3; 
		public int open_server_day;
    }

}
