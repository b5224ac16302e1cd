/*
 * Shows the store as a row of category tabs above a grid of items. Both grids are rebuilt from
 * GameDataMgr store data by OnReset, which runs on each show. OnShow selects the skin category,
 * and selecting a tab parses its label into eStoreType before resetting again. Only the skin
 * category fills the item grid; any other category gives an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeLio;
using EvroNex;

public class StoreForm : EvroNex.Form
{
	public UILabel m_lblMyGold;
	public UIItemGrid m_storeTypeGrid;
	public UIItemGrid m_storeItemGrid;

    eStoreType mStoreType;
	protected override void Awake()
	{
		base.Awake();
		// Subscribed once in Awake, so the handler stays attached across every show of the form.
		m_storeTypeGrid._OnSelectChange += SelectStoreItem;
	}
	
	protected override void OnShow () 
	{
		base.OnShow();

		m_storeTypeGrid.InitPos(false);
		m_storeItemGrid.InitPos(false);

        mStoreType = eStoreType.eST_SKIN;
		OnReset();
	}
	protected override void OnReset()
	{
		m_lblMyGold.text = GameDataMgr.Instance.mMyMoney.ToString();

		updateStoreTypeGrid();
		updateStoreItemGrid();
	}

    //Grid
    void updateStoreItemGrid()
    {
        List<UIItemData> dataList = new List<UIItemData>();
        dataList.Clear();

        if(mStoreType == eStoreType.eST_SKIN)
        {
            foreach(GameDataMgr.cStoreItemInfo item in GameDataMgr.Instance.jsonStoreData.mListStoreSkins)
            {
                storeItem sntItem = new storeItem();
                sntItem.info = item;

                dataList.Add(sntItem);
            }
        }
        m_storeItemGrid.DataProvider = dataList;
    }
    void updateStoreTypeGrid()
    {
		List<UIItemData> dataList = new List<UIItemData>();
		dataList.Clear ();
        // A tab appears only when its list has entries, in the order SKIN, TRAIL, COIN, GIFT.
        // isSelect marks the tab that matches the current type so its slot can color it.
        if (GameDataMgr.Instance.jsonStoreData.mListStoreSkins.Count > 0)
        {
            cStoreType st = new cStoreType();
            st.strName = "SKIN";
            st.isSelect = mStoreType == eStoreType.eST_SKIN;
            dataList.Add(st);
        }

		if(GameDataMgr.Instance.jsonStoreData.mListStoreTrails.Count > 0)
		{
			cStoreType st = new cStoreType();
			st.strName = "TRAIL";
			st.isSelect = mStoreType == eStoreType.eST_TRAIL;
			dataList.Add(st);
		}

		if(GameDataMgr.Instance.jsonStoreData.mListStoreCoins.Count > 0)
		{
			cStoreType st = new cStoreType();
			st.strName = "COIN";
			st.isSelect = mStoreType == eStoreType.eST_COIN;
			dataList.Add(st);
		}

		if(GameDataMgr.Instance.jsonStoreData.mListStoreGifts.Count > 0)
		{
			cStoreType st = new cStoreType();
			st.strName = "GIFT";
			st.isSelect = mStoreType == eStoreType.eST_GIFT;
			dataList.Add(st);
		}
		m_storeTypeGrid.DataProvider = dataList;
    }

	public void OnClickReturn()
	{
		GameSoundMgr.Instance.PlaySound("SoundClick_MissionSelector_OnClickReturn");

		// If LoginForm is still on the stack, pushForm pops every form above it rather than
		// opening a new one.
		FormMgr.Instance.pushForm("LoginForm");
	}
	private void SelectStoreItem(UIItemSlot selectItem,UIItemSlot unSelectedItem)
	{
		GameSoundMgr.Instance.PlaySound("SoundClick_MissionSelector_SelectMission");
        // The click sound plays before this check, so even a null selection makes a sound.
        if (selectItem == null)
        {
            return;
        }
		// A tab's name is its store type's: SKIN is eST_SKIN, and so on; the store redraws for it.
		cStoreType st = selectItem.GetItemData<cStoreType>();
		mStoreType = (eStoreType)System.Enum.Parse(typeof(eStoreType), "eST_" + st.strName);
		OnReset();
	}
}
