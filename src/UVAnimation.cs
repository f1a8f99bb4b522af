/*
 * Steps a UVImage through its frames at FrameRate while IsPlayer is set, restarting from frame 1
 * whenever Init runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVAnimation : UVImage
{
    private float _frameSecends;
    private float _lastTime;
    public int _curIndex;
    
    //帧率
    public int FrameRate = 30;
    public bool IsPlayer = true;
    

    public void SetConfig(int row, int column, int childCount = 0,int frameRate = 30, bool isPlayer = true)
    {
        Row = row;
        Column = column;
        ChildCount = childCount;
        FrameRate = frameRate;
        IsPlayer = isPlayer;
    }
    protected override void Init()
    {
        base.Init();
        _curIndex = 1;
        _lastTime = _frameSecends = 1f/FrameRate;
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if(!IsPlayer) return;
        _lastTime -= Time.deltaTime;
        if(_lastTime > 0) return;

        SetCur(_curIndex++);
        // Adding the period to the leftover time instead of resetting it keeps long-run timing
        // steady; at 15 fps each frame lasts about 0.067 s.
        _lastTime += _frameSecends;
    }

}
