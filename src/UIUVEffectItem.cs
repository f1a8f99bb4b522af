/*
 * Builds a RawImage child that plays a sprite-sheet animation through UVAnimation, sized to one
 * frame of the texture and scaled by Scale. SetConfig or Start queues Show for the next frame.
 * OnEnable also shows or hides at once according to the global effect image switch, and it follows
 * that switch's EffectChange event while enabled. With showOneTime set, Update destroys the effect
 * once the animation counter completes a cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Util;

public class UIUVEffectItem : MonoBehaviour
{
    public Texture2D Texture_Res;
    public int Row;
    public int Column;
    //总帧数
    public int ChildCount;
    //帧率
    public int FrameRate = 30;

    private GameObject _effect;
    private RawImage _rawImage;
    public Vector3 Scale = new Vector3(1, 1, 1);
    public bool IsStartShow = true;
    private UVAnimation _uvAnim;

    private bool _showOneTime = false;
    private bool _isDestoryed = false;

    /// <summary>
    /// Assigning the texture again lets Show work after DestoryEffect cleared it; with isStartShow
    /// true, a Show is queued for the next frame.
    /// </summary>
    public void SetConfig(Texture2D textureRes, int row, int column, Vector3 scale, int childCount = 0, int frameRate = 30, bool isStartShow = true, bool showOneTime = false)
    {
        Row = row;
        Column = column;
        Scale = scale;
        ChildCount = childCount;
        FrameRate = frameRate;
        IsStartShow = isStartShow;
        _showOneTime = showOneTime;

        Texture_Res = textureRes;
        if (IsStartShow)
            DelayShow();
    }

    public void DelayShow()
    {
        M6Main.Instance.ExecuteAtNextFrame(Show);
    }

    public void Show()
    {
        // _isDestoryed stops a Show queued by DelayShow from running after this component is gone;
        // a null texture, as DestoryEffect leaves it, also blocks it.
        if (_isDestoryed || Texture_Res == null) return;
        if (_effect == null)
        {
            _effect = new GameObject("UIEffect");
            _rawImage = _effect.AddComponent<RawImage>();
            _rawImage.texture = Texture_Res;
            // Integer division gives one cell: a 512x512 texture with 4 rows and 4 columns makes a
            // 128x128 frame.
            _effect.GetComponent<RectTransform>().sizeDelta = new Vector2(Texture_Res.width / Column, Texture_Res.height / Row);
            
            _uvAnim = _effect.AddComponent<UVAnimation>();
            // UVAnimation applies these in its own Start, because its Awake already ran inside
            // AddComponent while Row and Column were still 0.
            _uvAnim.SetConfig(Row, Column, ChildCount, FrameRate, IsStartShow);
            _effect.AddComponent<CanvasGroup>().blocksRaycasts = false;
        }
        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.transform.localScale = Scale;
            _effect.SetActive(true);
        }
        if (!SystemSettingModel.Instance.effectImgSwitch)
        {
            Hide();
        }
    }
    
    public void Hide()
    {
        if (_effect)
            _effect.SetActive(false);
    }
    public void DestoryEffect()
    {
        if (_effect)
        {
            _effect.SetActive(false);
            Destroy(_effect);
            _effect = null;
            Texture_Res = null;
        }
    }
    private void EffectSettingChange()
    {
        if (SystemSettingModel.Instance.effectImgSwitch)
            Show();
        else
            Hide();
    }
    private void Start()
    {
        if (!IsStartShow)
            return;
        DelayShow();
    }

    private void OnEnable()
    {
        SystemSettingModel.Instance.EffectChange += EffectSettingChange;
        EffectSettingChange();
    }
    private void OnDisable()
    {
        SystemSettingModel.Instance.EffectChange -= EffectSettingChange;
    }

    private void Update()
    {
        if(!_showOneTime || _uvAnim == null)return;
        // ChildCount 0 defers to the animation's count, which UVImage fills with Row * Column; for
        // a 16-frame sheet the effect is destroyed when _curIndex reaches 16.
        var totalCount = ChildCount == 0 ? _uvAnim.ChildCount : ChildCount;
        if (totalCount != 0 && _uvAnim._curIndex != 0 &&  _uvAnim._curIndex % totalCount == 0)
        {
            DestoryEffect();
        }
    }

    private void OnDestroy()
    {
        _isDestoryed = true;
    }
}
