/*
 * Reward row tying an artifact id and level to a name and an item id string.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ArtifactRewardVO
    {
        public int sid;
        public int type;
        public int artifact_id;
        public int level;
        public string name;
        public string item_id;
    }
}
