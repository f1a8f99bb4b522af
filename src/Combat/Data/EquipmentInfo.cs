/*
 * Pairs an artifact value object with a weapon quality number; both public fields are set by the
 * constructor.
 */
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Data
{
    public class EquipmentInfo
    {
        public ArtifactVO ArtifactVO;
        public int WeaponQuality;

        public EquipmentInfo(ArtifactVO artifactVO, int weaponQuality)
        {
            ArtifactVO = artifactVO;
            WeaponQuality = weaponQuality;
        }
    }
}
