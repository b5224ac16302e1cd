namespace EvroNex
{
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out one slot per data item in rows of maxPerLine cells, centred on the grid's origin, index
/// 0 at the top left. The grid's first child is the cell template (kept inactive); slots are cloned
/// from it and reused.
/// </summary>
public class UIItemGrid : MonoBehaviour
{
    public delegate void OnSelectChange(UIItemSlot select, UIItemSlot unSelect);

    public int maxPerLine;
    public int cellWidth = 100;
    public int cellHeight = 100;
    public OnSelectChange _OnSelectChange;

    private Transform mTemplate;
    private List<Transform> mSlots = new List<Transform>();
    private List<UIItemData> mDataProvider = new List<UIItemData>();
    private bool mIsBound;
    private UIItemSlot mSelectItem;
    private Vector3 mStartPos;
    private bool mHasStartPos;

    /// <summary>
    /// Setting it binds item i to slot i at once: each bound slot is activated, named by its index,
    /// placed and reset before the setter returns; slots beyond the data are deactivated.
    /// </summary>
    public List<UIItemData> DataProvider
    {
        get
        {
            return mDataProvider;
        }
        set
        {
            mDataProvider = value;
            mIsBound = true;
            StartPos();
            for (int i = 0; i < mDataProvider.Count; i++)
            {
                if (i >= mSlots.Count)
                {
                    GameObject slot = Object.Instantiate(Template().gameObject);
                    slot.transform.parent = transform;
                    mSlots.Add(slot.transform);
                }
                Transform slotTransform = mSlots[i];
                slotTransform.name = i.ToString();
                slotTransform.localPosition = CellPosition(i);
                slotTransform.gameObject.SetActive(true);
                UIItemSlot itemSlot = slotTransform.GetComponent<UIItemSlot>();
                if (itemSlot != null)
                {
                    itemSlot.SetItemData(mDataProvider[i]);
                }
            }
            for (int i = mDataProvider.Count; i < mSlots.Count; i++)
            {
                mSlots[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set from code it marks the slot selected and reports nothing; only a click reports.
    /// </summary>
    public UIItemSlot SelectItem
    {
        get
        {
            return mSelectItem;
        }
        set
        {
            mSelectItem = value;
        }
    }

    /// <summary>
    /// The slots bound to the current data, in data order; before any data, the template alone.
    /// </summary>
    public List<Transform> GetChildList()
    {
        if (!mIsBound)
        {
            return new List<Transform> { Template() };
        }
        return mSlots.GetRange(0, mDataProvider.Count);
    }

    /// <summary>
    /// Scrolls the grid so the selected slot's row comes first.
    /// </summary>
    public void TargetSelectPos()
    {
        int index = mSelectItem != null ? mSlots.IndexOf(mSelectItem.transform) : -1;
        if (index < 0)
        {
            return;
        }
        transform.localPosition = StartPos() + new Vector3(0, index / PerLine() * cellHeight, 0);
    }

    /// <summary>
    /// Puts the grid back at its start position; the selection goes unless it is kept.
    /// </summary>
    public void InitPos(bool keepSelect)
    {
        transform.localPosition = StartPos();
        if (!keepSelect)
        {
            mSelectItem = null;
        }
    }

    public void OnSlotClick(UIItemSlot slot)
    {
        UIItemSlot unSelect = mSelectItem;
        mSelectItem = slot;
        if (_OnSelectChange != null)
        {
            _OnSelectChange(slot, unSelect);
        }
    }

    private Transform Template()
    {
        if (mTemplate == null)
        {
            mTemplate = transform.GetChild(0);
        }
        return mTemplate;
    }

    private Vector3 StartPos()
    {
        if (!mHasStartPos)
        {
            mStartPos = transform.localPosition;
            mHasStartPos = true;
        }
        return mStartPos;
    }

    private int PerLine()
    {
        return maxPerLine > 0 ? maxPerLine : Mathf.Max(1, mDataProvider.Count);
    }

    private Vector3 CellPosition(int index)
    {
        int perLine = PerLine();
        int columns = Mathf.Min(mDataProvider.Count, perLine);
        int rows = (mDataProvider.Count + perLine - 1) / perLine;
        float x = (index % perLine - (columns - 1) / 2f) * cellWidth;
        float y = ((rows - 1) / 2f - index / perLine) * cellHeight;
        return new Vector3(x, y, 0);
    }
}

}
