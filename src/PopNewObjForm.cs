/*
 * Introduces a new board object in a popup. SetupArg takes the icon name, a localization key for
 * the bottom label and a mission id. OnShow puts one mainGameItem, with its type matched from the
 * icon name, into an embedded grid. OnShowAfter hands the mission id to the demo panel. Update
 * pulses reset and trap objects at random intervals and then ticks the demo panel. Return clears
 * the demo player info and pops the form.
 */
using UnityEngine;
using System.Collections.Generic;
using GaldeLio;
using EvroNex;

public class PopNewObjForm : Form
{
    public GameObject mNewItemPanel;
    public UILabel m_lblBottom;
    public GameDemoPanel mDemo;

    string strNewObj;
    uint missionID;
    float animLastTime1;

    public override void SetupArg(FormParamter p)
    {
        base.SetupArg(p);
        strNewObj = (string)p.mArg0;
        // The second argument is a localization key, not display text.
        m_lblBottom.text = Localization.Get((string)p.mArg1, true);
        missionID = (uint)p.mArg2;
    }

    protected override void OnShow()
    {
        NGUITools.SetActive(mNewItemPanel, true);

        UIItemGrid ig = mNewItemPanel.GetComponent<UIItemGrid>();

        mainGameItem data = new mainGameItem();
        eObjectType eOT = eObjectType.eOT_NULL;
        if (strNewObj.Contains("mainGameObjStop"))
            eOT = eObjectType.eOT_STOP;
        else if (strNewObj.Contains("mainGameObjReset"))
            eOT = eObjectType.eOT_RESET;
        else if (strNewObj.Contains("mainGameObjTrap"))
            eOT = eObjectType.eOT_TRAP;
        else if (strNewObj.Contains("mainGameObjTransfer1"))
            eOT = eObjectType.eOT_TRANSFER1;
        else if (strNewObj.Contains("mainGameObjTurn"))
            eOT = eObjectType.eOT_TRUN_UP;
        else if (strNewObj.Contains("mainGameObjKey"))
            eOT = eObjectType.eOT_KEY;

        // Unlike the mission slot, every object type here gets grid index 1000.
        data.dGridIndex = 1000;
        data.mObjectType = eOT;
        List<UIItemData> list = new List<UIItemData>();
        list.Add(data);
        ig.DataProvider = list;

        if (eOT == eObjectType.eOT_STOP)
        {
            MainGameSlot mgs = ig.GetChildList()[0].GetComponent<MainGameSlot>();
            mgs.updateObjZZZAnim();
        }
    }

    protected override void OnShowAfter()
    {
        base.OnShow();
        mDemo.SetupArg(missionID);
        
    }

    protected override void Update()
    {
        base.Update();

        UIItemGrid ig = mNewItemPanel.GetComponent<UIItemGrid>();
        MainGameSlot mgs = ig.GetChildList()[0].GetComponent<MainGameSlot>();
        // Returning here also skips the demo panel tick at the end of Update.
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
                // Rolls come from GameDataMgr's shared randomer, and both reset and trap pulse by
                // 0.03. The wait is Next(100, 200) divided by 100, so a roll of 150 gives 1.5
                // seconds.
                int iRand = GameDataMgr.Instance.mRandomer.Next(1, 100);
                if (iRand > 50 && mgs.gameObject.activeInHierarchy)
                {
                    mgs.reachScale(0.03f);
                }
                animLastTime1 = GameDataMgr.Instance.mRandomer.Next(100, 200) / 100.0f;
            }
        }

        mDemo.Update();
    }

    public void OnClickReturn()
    {
        // The demo player info is cleared before the pop, as the drift bottle form also does when
        // it closes.
        GameDataMgr.Instance.m_DemoPlayerInfo.Clear();
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickReturn");
        FormMgr.Instance.PopForm();
    }
}
