/*
 * Draws one mission slot from a missionItem and animates its new-object preview. OnReset sets the
 * background, pass mark, lock, number label and one star per earned star. For a locked mission
 * with a new-item icon, it hides the lock and number and fills an embedded UIItemGrid with one
 * mainGameItem whose type is matched from the icon name. Update then pulses reset or trap previews
 * at random intervals. missionItem is the data the mission selector builds for each slot.
 */
using UnityEngine;
using System.Collections.Generic;
using EvroNex;


public class MissionSelectorSlot : UIItemSlot
{
    public UISprite sprBG;
    public UISprite sprPass;
    public UISprite sprLock;
    public UILabel lblmissionNum;
    public UISprite[] sprListStarBg;
    public UISprite[] sprListStar;

    public GameObject mNewItemPanel;

    [HideInInspector]
    public missionItem mi;
    /// <summary>
    /// Holds the seconds until the next random pulse. Update counts it down and refills it.
    /// </summary>
    float animLastTime1;


    protected override void OnReset()  
    {
        base.OnReset();
        mi = GetItemData<missionItem>();
        if (mi == null)
            return;
        // The constructor sets both ids to zero, so an item whose ids were never filled hides the
        // whole slot.
        if (mi.dChapterID == 0 || mi.dMissionID == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // The background is overridden first for passed missions and then for locked ones, so a
        // locked mission shows the locked background even if it is passed.
        sprBG.spriteName = "missionItemBG";
        NGUITools.SetActive(sprPass.gameObject, mi.bIsPass);
        if (mi.bIsPass)
            sprBG.spriteName = "missionItemBGPass";

        foreach (UISprite iter in sprListStarBg)
        {
            NGUITools.SetActive(iter.gameObject, mi.bIsPass);
        }

        NGUITools.SetActive(sprLock.gameObject, mi.bIsLock);
        if (mi.bIsLock)
        {
            {
                NGUITools.SetActive(lblmissionNum.gameObject, false);
                sprBG.spriteName = "missionItemBGlock";
            }
        }
        else
        {
            {
                NGUITools.SetActive(lblmissionNum.gameObject, true);
                lblmissionNum.text = mi.dMissionID.ToString();
            }
        }

        // iCount is the 1-based star position. With dPassStar 2 and three star sprites, the first
        // two are shown and the third is hidden.
        uint iCount = 1;
        foreach (UISprite iter in sprListStar)
        {
            NGUITools.SetActive(iter.gameObject, (iCount <= mi.dPassStar));
            ++iCount;
        }


        
       
        NGUITools.SetActive(mNewItemPanel, false);
        if (mi.bIsLock && mi.NewItemIcon.Length > 4)
        {
            NGUITools.SetActive(sprLock.gameObject, false);
            NGUITools.SetActive(sprPass.gameObject, false);
            NGUITools.SetActive(lblmissionNum.gameObject, false);

            NGUITools.SetActive(mNewItemPanel, true);

            UIItemGrid ig = mNewItemPanel.GetComponent<UIItemGrid>();

            uint dGridIndex = 0;
            eObjectType eOT = eObjectType.eOT_NULL;
            // The first matching substring decides the object type, and an icon that matches none
            // leaves eOT_NULL. Reset and trap items also get grid index 1000 or 2000.
            if (mi.NewItemIcon.Contains("mainGameObjStop"))
                eOT = eObjectType.eOT_STOP;
            else if (mi.NewItemIcon.Contains("mainGameObjReset"))
            {
                eOT = eObjectType.eOT_RESET;
                dGridIndex = 1000;
            }
            else if (mi.NewItemIcon.Contains("mainGameObjTrap"))
            {
                eOT = eObjectType.eOT_TRAP;
                dGridIndex = 2000;

            }
            else if (mi.NewItemIcon.Contains("mainGameObjTransfer1"))
                eOT = eObjectType.eOT_TRANSFER1;
            else if (mi.NewItemIcon.Contains("mainGameObjTurn"))
                eOT = eObjectType.eOT_TRUN_UP;
            else if (mi.NewItemIcon.Contains("mainGameObjKey"))
                eOT = eObjectType.eOT_KEY;

            mainGameItem data = new mainGameItem();
            data.dGridIndex = dGridIndex;
            data.mObjectType = eOT;
            List<UIItemData> list = new List<UIItemData>();
            list.Add(data);
            ig.DataProvider = list;

            // The stop animation is started on the child slot the grid creates from its single
            // data item.
            if (eOT == eObjectType.eOT_STOP)
            {
                MainGameSlot mgs = ig.GetChildList()[0].GetComponent<MainGameSlot>();
                mgs.updateObjZZZAnim();
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        UIItemGrid ig = mNewItemPanel.GetComponent<UIItemGrid>();
        // Update reads the first child of the preview grid every frame. If that child has no data
        // yet, it returns.
        MainGameSlot mgs = ig.GetChildList()[0].GetComponent<MainGameSlot>();
        if (mgs.mgi == null)
            return;

        if (mgs.mgi.mObjectType == eObjectType.eOT_RESET || mgs.mgi.mObjectType == eObjectType.eOT_TRAP)
        {
            if (animLastTime1 > 0)
            {
                animLastTime1 -= Time.deltaTime;
                if (animLastTime1 <= 0)
                    animLastTime1 = 0;
            }
            else
            {
                // The randomer is created on first use with a fixed seed, 1000 for reset and 2000
                // for trap, so each newly made one repeats the same sequence of rolls.
                if (mgs.mRandomer == null)
                {
                    if (mgs.mgi.mObjectType == eObjectType.eOT_RESET)
                        mgs.mRandomer = new System.Random(1000);
                    else if (mgs.mgi.mObjectType == eObjectType.eOT_TRAP)
                        mgs.mRandomer = new System.Random(2000);
                }
                // A roll from 1 to 99 above 50 (49 of the 99 values) pulses the object, but only
                // while it is active in the hierarchy. Reset scales by 0.03 and trap by 0.01.
                int iRand = mgs.mRandomer.Next(1, 100);
                if (iRand > 50 && mgs.gameObject.activeInHierarchy)
                {
                    if (mgs.mgi.mObjectType == eObjectType.eOT_RESET)
                        mgs.reachScale(0.03f);
                    else if (mgs.mgi.mObjectType == eObjectType.eOT_TRAP)
                        mgs.reachScale(0.01f);
                }
                // The next wait is 250 to 349 hundredths of a second, that is 2.50 to 3.49
                // seconds.
                animLastTime1 = mgs.mRandomer.Next(250, 350) / 100.0f;
            }
        }
    }
}

public class missionItem : UIItemData
{
    public uint dChapterID;
    public uint dMissionID;
    public string NewItemIcon;
    public bool bIsLock;
    public bool bIsPass;
    public uint dPassStar;

    public missionItem()
    {
        dChapterID = 0;
        dMissionID = 0;
        NewItemIcon = string.Empty;
        bIsLock = false;
        bIsPass = false;
        dPassStar = 0;
    }
}
