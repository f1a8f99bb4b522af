/*
 * Turns the SelectItem children of this object into a single-choice bar. Init gathers the items
 * and hooks each one's Button, and a click becomes a SelectedIndex assignment. An accepted change
 * refreshes every item's selected flag, moves one shared highlight under the chosen item and
 * raises SelectedChanged. ValidateAction can veto a new index before any state changes, and Start
 * runs Init only if nothing called it earlier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Util;

public class SelectBar : MonoBehaviour
{
    public event Action SelectedChanged;
    public GameObject Prefab_SelectedBg;
    public bool IsInited { get { return _isInited; } }

    private GameObject _selectedBg;
    private List<SelectItem> _items;
    private bool _isInited;

    /// <summary>
    /// -1 means nothing is selected yet; other values index _items in the order
    /// GetComponentsInChildren returned them.
    /// </summary>
    private int _selectedIndex = -1;
    private void Start()
    {
        if (!_isInited)
            Init();
    }
    public void Init()
    {
        var items = GetComponentsInChildren<SelectItem>();
        if (_items == null)
            _items = new List<SelectItem>(items.Length);
        else
            _items.Clear();
        foreach (var item in items)
        {
            _items.Add(item);
            // Removing listeners first lets Init run again without stacking duplicate click
            // handlers, though it also drops any other listener on that Button.
            item.GetComponent<Button>().onClick.RemoveAllListeners();
            item.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The clicked object is read from the EventSystem at click time rather than
                // captured from the loop variable.
                OnItemClick(EventSystem.current.currentSelectedGameObject);
            });
        }
        _isInited = true;
    }
    public event Func<int,bool> ValidateAction;
    /// <summary>
    /// Unlike the SelectedIndex setter, this re-applies the index and fires SelectedChanged even
    /// when the index is unchanged.
    /// </summary>
    public void SetSelectIndex(int index)
    {
        if (ValidateAction != null)
            if (!ValidateAction(index))
                return;
        _selectedIndex = index;
        UpdateItems();
        if (SelectedChanged != null)
            SelectedChanged();
    }
    public int SelectedIndex
    {
        get{return _selectedIndex;}
        set
        {
            if (_selectedIndex == value)
                return;

            if (ValidateAction != null)
                if (!ValidateAction(value))
                    return;
            _selectedIndex = value;
            UpdateItems();
            if (SelectedChanged != null)
                SelectedChanged();
        }
    }
    private void UpdateItems()
    {
        for (var i = 0; i < _items.Count; i++)
            _items[i].SetSelected(_selectedIndex == i);

        if (Prefab_SelectedBg != null && _items[_selectedIndex] != null)
        {
            // The highlight is instantiated once and afterwards only reparented, so a single
            // instance follows the selection; SetAsFirstSibling puts it first under the item so it
            // draws behind the item's other children.
            if (_selectedBg == null)
                _selectedBg = Instantiate(Prefab_SelectedBg);
            Debug.Log("_selectedIndex=" + _selectedIndex);
            DisplayUtils.SetParentTo(_selectedBg.transform, _items[_selectedIndex].transform);
            _selectedBg.transform.SetAsFirstSibling();
        }
    }
    private void OnItemClick(GameObject go)
    {
        var i = _items.IndexOf(go.GetComponent<SelectItem>());
        SelectedIndex = i;
    }
}
public class SelectItem : MonoBehaviour
{
    public virtual void SetSelected(bool flag)
    {
    }
}
