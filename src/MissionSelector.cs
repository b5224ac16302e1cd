/*
 * Shows one chapter's missions as a selectable grid and starts the chosen one. OnShow takes the
 * chapter from GameDataMgr.mAchieveChapterID, sets the two digit counters, then OnReset fills the
 * grid with one missionItem per mission and counts the passed ones. OnShowAfter runs once the grid
 * holds its slots and uses that count to pick and scroll to a slot. The grid's selection event,
 * hooked in Awake, routes taps: unlocked missions open GameForm, and locked ones with a new-item
 * icon open a preview popup.
 */
using UnityEngine;
using System.Collections.Generic;
using GaldeLio;
using EvroNex;

public class MissionSelector : Form
{
    public UISprite sprLeft100;
    public UISprite sprLeft10;
    public UISprite sprLeft1;
    public UISprite sprRight100;
    public UISprite sprRight10;
    public UISprite sprRight1;
    public GameObject mSprBG;

    public UIItemGrid m_missionGrid;
    public UIScrollView m_ScrollView;

    private uint m_selectChapterID = 1;
    [HideInInspector]
    static private MissionSelector m_Instance;

    /// <summary>
    /// Holds the number of passed missions in the chapter and is used as the slot index to focus.
    /// With the first 3 of 10 missions passed it is 3, the fourth slot. It is zeroed only in
    /// OnShow.
    /// </summary>
    int newMissionIndex;

    protected override void Awake()
    {
        base.Awake();

        m_Instance = this;
        m_missionGrid._OnSelectChange += SelectMission;
    }


    protected override void OnShow()
    {
        base.OnShow();
        newMissionIndex = 0;
        m_selectChapterID = GameDataMgr.Instance.mAchieveChapterID;
        parseMissionTitle2Spr();
        this.OnReset();
    }

    protected override void OnShowAfter()
    {
        updateGridPos();
    }

    public void parseMissionTitle2Spr()
    {
        if (!GameDataMgr.Instance.dicChapter.ContainsKey(m_selectChapterID))
        {
            return;
        }
        GameDataMgr.chapterIfo tInfo = GameDataMgr.Instance.dicChapter[m_selectChapterID];

        // Each value is split into hundreds, tens and ones digit sprites, so 27 missions gives 0,
        // 2 and 7. Only values below 1000 keep the hundreds sprite to a single digit.
        int iR = tInfo.listMission.Count;
        sprRight100.spriteName = "ui_xuanguan_" + (iR / 100).ToString();
        sprRight10.spriteName = "ui_xuanguan_" + ((iR % 100) / 10).ToString();
        sprRight1.spriteName = "ui_xuanguan_" + (iR % 10).ToString();

        // The left counter shows the id of the last completed mission in this chapter, split into
        // digits the same way.
        uint dMissionID = GameDataMgr.Instance.getLastCompleteMission(m_selectChapterID);
        sprLeft100.spriteName = "ui_xuanguan_" + (dMissionID / 100).ToString();
        sprLeft10.spriteName = "ui_xuanguan_" + ((dMissionID % 100) / 10).ToString();
        sprLeft1.spriteName = "ui_xuanguan_" + (dMissionID % 10).ToString();

    }

    protected override void OnReset()
    {
        if (!GameDataMgr.Instance.dicChapter.ContainsKey(m_selectChapterID))
        {
            return;
        }
        updateMissionGrid();
    }

    private void updateMissionGrid()
    {
        List<UIItemData> list = new List<UIItemData>();
        list.Clear();
        if (!GameDataMgr.Instance.dicChapter.ContainsKey(m_selectChapterID))
        {
            return;
        }
        GameDataMgr.chapterIfo tInfo = GameDataMgr.Instance.dicChapter[m_selectChapterID];

        foreach (GameDataMgr.missionInfo item in tInfo.listMission)
        {
            missionItem lItem = new missionItem();
            lItem.dChapterID = item.mOverview.ChapterID;
            lItem.dMissionID = item.mOverview.StageID;
            lItem.NewItemIcon = item.mOverview.NewItemIcon;

            // A mission whose prerequisite chapter and stage are both zero starts unlocked. Any
            // other mission unlocks only once that prerequisite mission is complete.
            if (item.mOverview.PreChapterID == 0 && item.mOverview.PreStageID == 0)
                lItem.bIsLock = false;
            else
            {
                if (GameDataMgr.Instance.isMissionComplete(item.mOverview.PreChapterID, item.mOverview.PreStageID))
                    lItem.bIsLock = false;
                else
                    lItem.bIsLock = true;
            }

            // Stars are read only for completed missions. Otherwise dPassStar keeps its
            // constructor value of zero.
            if (GameDataMgr.Instance.isMissionComplete(item.mOverview.ChapterID, item.mOverview.StageID))
            {
                lItem.bIsPass = true;
                lItem.dPassStar = GameDataMgr.Instance.getMissionCompleteStar(item.mOverview.ChapterID, item.mOverview.StageID);
            }
            else
                lItem.bIsPass = false;
            list.Add(lItem);

            if (lItem.bIsPass)
                newMissionIndex++;

        }

        m_missionGrid.DataProvider = list;
    }

    public void updateGridPos()
    {
        List<Transform> lChildList = m_missionGrid.GetChildList();
        // If every mission is passed, the index points one past the end and is pulled back to the
        // last slot: 10 of 10 passed gives 9.
        if (newMissionIndex >= lChildList.Count)
            newMissionIndex = lChildList.Count - 1;
        // A chapter without missions leaves nothing to select.
        if (newMissionIndex < 0)
            return;
        UIItemSlot slot = lChildList[newMissionIndex].GetComponent<UIItemSlot>();
        m_missionGrid.SelectItem = slot;
        m_missionGrid.TargetSelectPos();
    }

    public void OnClickReturn()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_MissionSelector_OnClickReturn");
        FormMgr.Instance.pushForm("LoginForm", null);
    }

    private void SelectMission(UIItemSlot selectItem, UIItemSlot unSelectedItem)
    {
        // The click sound plays before the null check, so it sounds on every selection change.
        GameSoundMgr.Instance.PlaySound("SoundClick_MissionSelector_SelectMission");
        if (selectItem == null)
            return;
        // The grid's slots are expected to be MissionSelectorSlot instances that carry the
        // missionItem they display.
        missionItem mi = ((MissionSelectorSlot)selectItem).mi;
        if (mi.bIsLock)
        {

            // A locked mission opens the new-object popup only when its icon name is longer than
            // four characters. Otherwise the tap does nothing beyond the sound.
            if (mi.NewItemIcon.Length > 4)
            {
                GameDataMgr.missionInfo missionInfo = GameDataMgr.Instance.getMission(mi.dChapterID, mi.dMissionID);
                if (missionInfo != null)
                {
                    FormParamter p = new FormParamter(missionInfo.mOverview.NewItemIcon, missionInfo.mOverview.NewItemDesc, mi.dMissionID);
                    FormMgr.Instance.pushPopForm("PopNewObjForm", p);
                }
            }
        }
        else
        {
            FormParamter p = new FormParamter(mi.dChapterID, mi.dMissionID, true);
            FormMgr.Instance.pushForm("GameForm", p);
        }
    }
}
