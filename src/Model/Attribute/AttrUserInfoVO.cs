/*
 * Bundles a user's profile, equipped items and god-head info as deserialized data. Equips holds
 * the ten equipment slots and adds a total of the reforge counts across them.
 */
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Model.Attribute
{
    public class AttrUserInfoVO
    {
        public UserVO user;
        public Equips equip;
        public GodHeadVO godHoodInfo;
    }

    public class Equips
    {
        public PackageInfoVO helmet;
        public PackageInfoVO clothe;
        public PackageInfoVO pant;
        public PackageInfoVO shoe;
        public PackageInfoVO belt;
        public PackageInfoVO necklace;
        public PackageInfoVO ring1;
        public PackageInfoVO ring2;
        public PackageInfoVO jade;
        public PackageInfoVO weapon;

        /// <summary>
        /// Empty slots add nothing, so a user with no equipment gives 0. With helmet reforge 2,
        /// weapon reforge 3 and all other slots empty, the total is 5. Both rings count separately.
        /// </summary>
        public int reforgeNum
        {
            get
            {
                int num = 0;
                if (helmet != null)
                {
                    num += helmet.reforge;
                }
                if (clothe != null)
                {
                    num += clothe.reforge;
                }
                if (pant != null)
                {
                    num += pant.reforge;
                }
                if (shoe != null)
                {
                    num += shoe.reforge;
                }
                if (belt != null)
                {
                    num += belt.reforge;
                }
                if (necklace != null)
                {
                    num += necklace.reforge;
                }
                if (ring1 != null)
                {
                    num += ring1.reforge;
                }
                if (ring2 != null)
                {
                    num += ring2.reforge;
                }
                if (jade != null)
                {
                    num += jade.reforge;
                }
                if (weapon != null)
                {
                    num += weapon.reforge;
                }
                return num;
            }
        }
    }
}
