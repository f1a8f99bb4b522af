/*
 * Shows one title icon as a button. Init loads the sprite "Title/<title>" through ResourceManager,
 * or "Title/0" when info is null. It gives the icon a grey material when hasget is false and makes
 * a click pass the stored info to callback.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Common;

/// <summary>
/// 称号icon
/// </summary>
public class TitleDetail : MonoBehaviour
{
    private TitleVo _info;

    public void Init(TitleVo info, bool hasget, Action<TitleVo> callback)
    {
        this._info = info;
        if (info != null)
        {
            var path = ResourceManager.GetPath(false, true, "Title/" + _info.title);
            this.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        else
        {
            var path = ResourceManager.GetPath(false, true, "Title/" + "0");
            this.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        if (!hasget)
        {
            var path = Resources.Load<Material>("Materials/Grey Material");
            GetComponent<Image>().material = path;
        }
        // Each Init adds another listener, and each reads _info at click time, so after repeated
        // Init calls one click runs every callback with the latest info.
        GetComponent<Button>().onClick.AddListener(delegate () { callback(this._info); });
    }
}
}
