/*
 * Draws one store entry and handles its Use and Buy buttons. OnReset reads the storeItem bound to
 * the slot and hides the slot when its item id is zero. For skins it loads the icon atlas and
 * chooses among the used marker, the Use button and the Buy button, based on the equipped skin and
 * the owned skins. Both button handlers save game data and mark the top form dirty.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;

public class StoreItemSlot : UIItemSlot 
{
	public UISprite sprIcon;

    public GameObject objUsed;

    public GameObject objBtnUse;

    public GameObject objBtnBuy;

	public UILabel  lblBtnOnlyText;

    public UISprite sprBtnWithText;

    public UILabel  lblBtnTextWithSpr;

	public UISprite sprBtnOnlySpr;


	[HideInInspector]
	public storeItem si;
	protected override void OnReset()
	{
		base.OnReset();

		si = this.GetItemData<storeItem>();
		if(si == null)
        {
            return;
        }

		// An item id of 0 marks an empty entry, so the slot is deactivated and nothing else is
		// drawn.
		if(si.info.dItemID == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		sprIcon.spriteName = si.info.strIconName;
        if(si.info.dItemType == (uint)eStoreType.eST_SKIN)
        {
            UIAtlas atlas = Resources.Load(si.info.strAtlasName, typeof(UIAtlas)) as UIAtlas;
            sprIcon.atlas = atlas;

            /*
             * 如果是你当前使用的使用了spr_Used隐藏btn_Use 
             * 如果不是你当前使用的n多种情况
             * 1.你没有这个
             * 2.你有这个
             */

            NGUITools.SetActive(objUsed, GameDataMgr.Instance.dPlayerSkin == si.info.dItemID);
            // First pass: the equipped skin shows only the used marker, and any other skin turns
            // on both buttons before the block below narrows them down.
            NGUITools.SetActive(objBtnUse, GameDataMgr.Instance.dPlayerSkin != si.info.dItemID);
            NGUITools.SetActive(objBtnBuy, GameDataMgr.Instance.dPlayerSkin != si.info.dItemID);

            if (GameDataMgr.Instance.dPlayerSkin != si.info.dItemID)
            {
                // An owned but unequipped skin keeps Use and drops Buy; an unowned skin drops Use
                // and shows Buy with its price.
                NGUITools.SetActive(objBtnUse, GameDataMgr.Instance.isHaveSkin(si.info.dItemID));
                if (GameDataMgr.Instance.isHaveSkin(si.info.dItemID))
                {
                    NGUITools.SetActive(objBtnBuy, false);
                }
                else
                {
                    NGUITools.SetActive(objBtnBuy, true);

                    NGUITools.SetActive(lblBtnOnlyText.gameObject, false);
                    // Gold and diamond prices show an icon with the count label; the RMB branch
                    // shows the icon-only sprite and no count.
                    if (si.info.dMoneyType == (uint)eMoneyType.eMT_Gold)
                    {
                        NGUITools.SetActive(sprBtnOnlySpr.gameObject, false);
                        NGUITools.SetActive(sprBtnWithText.gameObject, true);

                        sprBtnWithText.spriteName = "ui_jinbi";
                        lblBtnTextWithSpr.text = si.info.dMoneyCount.ToString();
                    }
                    else if (si.info.dMoneyType == (uint)eMoneyType.eMT_Diamond)
                    {
                        NGUITools.SetActive(sprBtnOnlySpr.gameObject, false);
                        NGUITools.SetActive(sprBtnWithText.gameObject, true);
                        sprBtnWithText.spriteName = "ui_jinbi";
                        lblBtnTextWithSpr.text = si.info.dMoneyCount.ToString();
                    }
                    else if (si.info.dMoneyType == (uint)eMoneyType.eMT_RMB)
                    {
                        NGUITools.SetActive(sprBtnOnlySpr.gameObject, true);
                        sprBtnOnlySpr.spriteName = "ui_jinbi";
                        NGUITools.SetActive(sprBtnWithText.gameObject, false);
                    }
                }
            }
        }

	}

    public void OnClickBtnUse()
    {
        if (GameDataMgr.Instance.isHaveSkin(si.info.dItemID))
        {
            GameDataMgr.Instance.dPlayerSkin = si.info.dItemID;
        }

        GameDataMgr.Instance.SaveGameData();
        GaldeLio.FormMgr.Instance.GetTopForm().Dirty(true);
    }
    public void OnClickBtnBuy()
    {
        // With too little money, a popup message opens and nothing is spent or saved; e.g. 80
        // against a price of 100 takes this branch.
        if(GameDataMgr.Instance.mMyMoney < si.info.dMoneyCount)
        {
            FormParamter fp = new FormParamter(Localization.Get("strMsgMonyNoEnough2Help"));
            FormMgr.Instance.pushPopForm("PopMsgForm",fp);
            return;
        }
        // The money is taken before the skin is added, and both changes are then saved together.
        GameDataMgr.Instance.mMyMoney -= si.info.dMoneyCount;
        GameDataMgr.Instance.addSkin(si.info.dItemID);

        GameDataMgr.Instance.SaveGameData();
        GaldeLio.FormMgr.Instance.GetTopForm().Dirty(true);
    }
}

/// <summary>
/// Wraps one store item's info as UIItemData, so the item grid can bind it to a StoreItemSlot.
/// </summary>
public class storeItem : UIItemData
{
	public GameDataMgr.cStoreItemInfo info;

}
