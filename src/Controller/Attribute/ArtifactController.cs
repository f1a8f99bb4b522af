/*
 * Drives the artifact advance page for the artifact kind chosen by Show(type). The kind decides
 * which user field gives the current artifact id and which progress value is read; the artifact
 * row then comes from the static table. Advancing checks item stock, posts the artifact's type to
 * the server, and applies the returned package, progress and user changes to the models. It opens
 * a dialog when the id changed, then refreshes the view. When items are short, the buy dialog
 * opens instead.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Controller.Attribute
{
    /// <summary>
    /// 神器（武器、翅膀、坐骑）进阶：消耗进阶道具积累进度，进度满后升阶
    /// </summary>
    public class ArtifactController : BasicSceneController<ArtifactView>
    {
        /// <summary>
        /// Created when the class is first used; every caller shares this one controller and its
        /// CurType.
        /// </summary>
        private static readonly ArtifactController mInstance = new ArtifactController();

        public static ArtifactController Instance
        {
            get { return mInstance; }
        }

        public ArtifactType CurType { get; private set; }

        /// <summary>
        /// 当前神器（静态表中的一阶）
        /// </summary>
        public ArtifactVO CurArtifact
        {
            get { return Singleton<StaticHttpData>.Instance.GetArtifact(CurArtifactId); }
        }

        private int CurArtifactId
        {
            get
            {
                // Any type other than eternal and mount, including user and godhead, falls back to
                // the likewise id.
                switch (CurType)
                {
                    case ArtifactType.eternal:
                        return Singleton<UserModel>.Instance.Eternal;
                    case ArtifactType.mount:
                        return Singleton<UserModel>.Instance.Mount;
                    default:
                        return Singleton<UserModel>.Instance.Likewise;
                }
            }
        }

        /// <summary>
        /// 当前阶的进阶进度（用户信息中的 advance）
        /// </summary>
        public int CurSchedule
        {
            get
            {
                ArtifactValues values = Singleton<UserModel>.Instance.ArtifactValues;
                // Before any advance values have been stored, progress reads as 0.
                if (values == null)
                {
                    return 0;
                }
                switch (CurType)
                {
                    case ArtifactType.eternal:
                        return values.eternalsch;
                    case ArtifactType.mount:
                        return values.mountsch;
                    default:
                        return values.likewisesch;
                }
            }
        }

        public void Show(ArtifactType type)
        {
            // CurType is set before Show and the refresh so that both read the chosen kind.
            CurType = type;
            Show();
            View.UpdateArtifact();
        }

        protected override void OnBind(ArtifactView view)
        {
            base.OnBind(view);
            view.Btn_Advance.onClick.AddListener(Advance);
            view.Btn_Buy.onClick.AddListener(BuyItem);
            view.Btn_Close.onClick.AddListener(Close);
        }

        /// <summary>
        /// 进阶一次
        /// </summary>
        private void Advance()
        {
            ArtifactVO artifact = CurArtifact;
            // With fewer items than one advance needs, no request is sent and the buy dialog opens
            // instead.
            if (Singleton<PackageModel>.Instance.GetItemNumById(artifact.item_id) < artifact.item_num)
            {
                BuyItem();
                return;
            }
            // The id is kept before the request so the callback can tell whether the server moved
            // the artifact to a new id.
            int oldId = CurArtifactId;
            WWWForm form = new WWWForm();
            form.AddField("type", artifact.type);
            HTTP.JsonAct("?act=User.advance", form, (GameResponse ret) =>
            {
                if (ret.data["packageChange"] != null)
                {
                    Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                }
                if (ret.data["advance"] != null)
                {
                    Singleton<UserModel>.Instance.SetArtifactValues(ret.data["advance"]);
                }
                if (ret.data["user"] != null)
                {
                    Singleton<UserModel>.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                }
                if (CurArtifactId != oldId)
                {
                    DialogSystem.Instance.ShowArtifactAdvanceDialog(CurArtifactId);
                }
                View.UpdateArtifact();
            });
        }

        /// <summary>
        /// 进阶道具不足时购买
        /// </summary>
        private void BuyItem()
        {
            ArtifactVO artifact = CurArtifact;
            int lack = artifact.item_num - Singleton<PackageModel>.Instance.GetItemNumById(artifact.item_id);
            // Offers exactly the missing amount, but at least one: with 3 needed and 5 held, lack
            // is -2, so 1 is offered.
            DialogSystem.Instance.ShowAttrBuyItemDialog(artifact.item_id, lack > 0 ? lack : 1, () => View.UpdateArtifact(false));
        }
    }
}
