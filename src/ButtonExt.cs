/*
 * Forwards each click of this button to onClickExt with the button's own GameObject, through a
 * listener added in Start; onClickExt must be set before any click.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// button扩展。
/// 启动的时候抓取button事件，转换为本扩展onClickExt
/// </summary>
public class ButtonExt : Button
{
    //被点击的事件
    public UnityAction<GameObject> onClickExt;

    protected override void Start()
    {
        base.Start();
        onClick.AddListener(() => onClickExt(gameObject));
    }
}
