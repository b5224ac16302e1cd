/*
 * Draws one store category tab from its cStoreType. Tabs with an empty name are hidden, and the
 * label is colored by whether the tab is the selected category.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;

public class StoreTypeSlot : UIItemSlot 
{
	public UILabel lblChapterNum;

	cStoreType st;
	protected override void OnReset()
	{
		base.OnReset();

		st = this.GetItemData<cStoreType>();
		if(st == null)
        {
            return;
        }

		if(st.strName.Length == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		if (st.isSelect)
		{
			// Each channel is divided by 255 to fit Color's 0 to 1 range.
			lblChapterNum.color = new Color (170.0f / 255, 55.0f / 255, 33.0f / 255);
		} 
		else
		{
			lblChapterNum.color = new Color (39.0f / 255, 31.0f / 255, 25.0f / 255);
		}

		lblChapterNum.text = st.strName;
	}
}

/// <summary>
/// Starts with an empty name, which StoreTypeSlot treats as a tab to hide.
/// </summary>
public class cStoreType : UIItemData
{
    public string strName;
    public bool isSelect;
    public cStoreType()
    {
        strName = string.Empty;
        isSelect = false;
    }
}
