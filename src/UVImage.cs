/*
 * Shows one cell of a Row by Column texture grid on the sibling RawImage by setting its uvRect.
 * Cells are addressed either by a 1-based row and column or by a 1-based index that runs left to
 * right, top to bottom.
 */
using Galletor.Framework.Log;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class UVImage : MonoBehaviour
{
    public int Row;
    public int Column;
    public int ChildCount;
    private float _uvWidth;
    private float _uvHeight;
    private RawImage _rawImage;

    private void Awake()
    {
        Init();
    }
    
    public void SetConfig(int row, int column, int childCount = 0)
    {
        Row = row;
        Column = column;
        ChildCount = childCount;
        Init();
    }
    protected virtual void Init()
    {
        if (Row == 0 || Column == 0) return;
        ChildCount = ChildCount == 0 ? Row*Column : ChildCount;
        _rawImage = GetComponent<RawImage>();
        _uvWidth = 1.0f / Column;
        _uvHeight = 1.0f / Row;
        SetCur(1, 1);
    }

    public void SetCur(int row, int column)
    {
        if (row > Row || column > Column)
        {
            MLogger.LogWarning("UVImage, 设置错误, row: " + row + ", column: "+ column);
            row = column = 1;
        }

        // The UV origin is bottom-left, so row 1 is the top band: in a 4x4 grid, row 1 gives y =
        // 0.75 and column 2 gives x = 0.25.
        var y = 1 - _uvHeight * row;
        _rawImage.uvRect = new Rect((column - 1) * _uvWidth, y, _uvWidth, _uvHeight);
    }
    
    public void SetCur(int index)
    {
        // Indices wrap: with 16 cells and 4 columns, 17 becomes 1 (row 1, column 1), and 16
        // becomes 0 and then 16 (row 4, column 4).
        index %= ChildCount;
        if (index == 0) index = ChildCount;
        var row = (index - 1)/ Column + 1;
        var column = (index - 1) % Column + 1;
        SetCur(row,column);
    }
}
