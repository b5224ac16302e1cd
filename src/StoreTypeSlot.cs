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

		// An empty name marks an unused tab, and its slot is hidden.
		if(st.strName.Length == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		// Selected tabs use the reddish color, others the dark brown one.
		if (st.isSelect)
		{
			lblChapterNum.color = new Color (0.6666667f, 0.21568628f, 0.12941177f);
		} 
		else
		{
			lblChapterNum.color = new Color (0.15294118f,0.12156863f,0.09803922f);;
		}

		lblChapterNum.text = st.strName;
	}
}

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
