namespace EvroNex
{
using UnityEngine;

/// <summary>
/// One cell of a UIItemGrid: holds the data bound to it and redraws from it in OnReset.
/// </summary>
public class UIItemSlot : DirtyNode
{
    private UIItemData mItemData;

    /// <summary>
    /// The bound data as T, or null when none is bound or it is another type.
    /// </summary>
    public T GetItemData<T>() where T : UIItemData
    {
        return mItemData as T;
    }

    public void SetItemData(UIItemData data)
    {
        mItemData = data;
        Dirty(true);
    }

    /// <summary>
    /// NGUI's click message: the grid selects this slot and reports the change.
    /// </summary>
    public void OnClick()
    {
        UIItemGrid grid = transform.parent != null ? transform.parent.GetComponent<UIItemGrid>() : null;
        if (grid != null)
        {
            grid.OnSlotClick(this);
        }
    }
}

}
