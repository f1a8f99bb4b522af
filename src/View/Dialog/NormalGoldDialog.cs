/*
 * Declares GetGoldDialog, a DialogBase with no members, bound by RequirePrefab to the
 * GetItemDialog prefab.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/GetItemDialog")]
    public class GetGoldDialog : DialogBase
    {

    }
}
