/*
 * Runs the level-complete screen. SetupArg stores the chapter, mission and star count. OnShow
 * restarts the side tweens, hides every star, picks a title sprite by star count, loads the
 * equipped skin's atlas and hides the buttons. TweenCallBack then shows the buttons and the first
 * star, and StarTweenCallBack1 and StarTweenCallBack2 each add one more star when the count allows
 * it. The next button goes to the mission list or to the next level. The double button plays a
 * video ad, and DoDoubleReward grants extra money.
 */
using UnityEngine;

using GaldeLio;
using EvroNex;


public class MissionSucForm : Form
{
    public TweenPosition tweenLeft;
    public TweenPosition tweenRight;
    public GameObject sucPanel;
    public TweenScale tweenCenter;
    public UISprite sprZi;
    public UISprite[] sprListStar;
    public GameObject m_player;

    public UIButton btnDoublePrice;
    public UISprite sprDoublePriceBG;
    public GameObject goBtnNext;
    [HideInInspector]
    uint chapterId;
    uint missionId;
    bool mIsComplete;
    uint mCompleteStar;
    
    protected override void Awake()
    {
        base.Awake();
        NGUITools.SetActive(tweenLeft.gameObject, true);
        NGUITools.SetActive(tweenRight.gameObject, true);

    }

    protected override void Start()
    {
        base.Start();
    }

    public override void SetupArg(FormParamter p)
    {
        base.SetupArg(p);
        // The four arguments must arrive in this order and with these types (chapter, mission,
        // completion flag, star count), or the unboxing casts throw.
        chapterId = (uint)p.mArg0;
        missionId = (uint)p.mArg1;
        mIsComplete = (bool)p.mArg2;
        mCompleteStar = (uint)p.mArg3;
    }

    protected override void OnShow()
    {
        base.OnShow();
        GameSoundMgr.Instance.PlaySound("SoundCelebrate");
        tweenLeft.ResetToBeginning();
        tweenLeft.PlayForward();
        tweenRight.ResetToBeginning();
        tweenRight.PlayForward();
        foreach (UISprite item in sprListStar)
        {
            NGUITools.SetActive(item.gameObject, false);

        }
        NGUITools.SetActive(sucPanel, true);


        // Picks the title sprite by star count: 0 or 1 stars gives the _03 sprite, 2 gives _02,
        // and 3 or more gives _01.
        if (mCompleteStar <= 1)
        {
            sprZi.spriteName = "ui_jiesuan_biaoti_03";

        }
        else if (mCompleteStar <= 2)
        {
            sprZi.spriteName = "ui_jiesuan_biaoti_02";
        }
        else
        {
            sprZi.spriteName = "ui_jiesuan_biaoti_01";
        }
        tweenCenter.ResetToBeginning();
        tweenCenter.PlayForward();


        // The player sprite uses the atlas of the currently equipped skin, loaded by name through
        // Resources.Load.
        GameDataMgr.cStoreItemInfo storeSkinInfo = GameDataMgr.Instance.getStoreSkinByID(GameDataMgr.Instance.dPlayerSkin);
        UISprite mSprPlayer = m_player.GetComponent<UISprite>();
        UIAtlas iAtlas = Resources.Load(storeSkinInfo.strAtlasName, typeof(UIAtlas)) as UIAtlas;
        mSprPlayer.atlas = iAtlas;

        NGUITools.SetActive(btnDoublePrice.gameObject, false);
        NGUITools.SetActive(goBtnNext, false);
    }

    public void TweenCallBack()
    {
        NGUITools.SetActive(btnDoublePrice.gameObject, true);

        sprDoublePriceBG.color = Color.white;
        btnDoublePrice.enabled = true;
        NGUITools.SetActive(goBtnNext, true);
        // The first star is shown whatever the star count. The second and third are left to
        // StarTweenCallBack1 and StarTweenCallBack2.
        NGUITools.SetActive(sprListStar[0].gameObject, true);
        TweenScale ts = sprListStar[0].gameObject.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();
    }


    public void StarTweenCallBack1()
    {
        // Returns for one star or fewer, so the second star shows only with 2 or more stars.
        // sprListStar needs at least three entries for these callbacks.
        if (mCompleteStar <= 1)
            return;

        NGUITools.SetActive(sprListStar[1].gameObject, true);
        TweenScale ts = sprListStar[1].gameObject.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();
    }

    public void StarTweenCallBack2()
    {
        if (mCompleteStar <= 2)
            return;
        
        NGUITools.SetActive(sprListStar[2].gameObject, true);
        TweenScale ts = sprListStar[2].gameObject.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();
    }



    public void OnClickGo2Next()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_MissionSucForm_OnClickGo2Next");
        doGo2Next();
        GameAdsMgr.Instance.PlayInterstitialAds();

        AppStart.Instance.m_UnityPlugin.DoEventClick("MissionSucForm_OnClickGo2Next", missionId.ToString()); //记录数据
    }

    public void doGo2Next()
    {
        if (GameDataMgr.Instance.isLastMission(chapterId, missionId))
        {
            FormMgr.Instance.pushForm("MissionSelector", null);
        }
        else
        {
            // The next level comes from the achieved chapter and mission in GameDataMgr, not from
            // the mission just finished, and false is passed as the third argument.
            FormParamter iP = new FormParamter(GameDataMgr.Instance.mAchieveChapterID,
                GameDataMgr.Instance.mAchieveMissionID, false);
            FormMgr.Instance.pushForm("GameForm", iP);
        }
    }

    public void OnClickGetDouble()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_MissionSucForm_OnClickGetDouble");
        // This handler grants nothing itself; the payout happens in DoDoubleReward.
        GameAdsMgr.Instance.PlayVideoAds(GameAdsMgr.eVideoAdsType.eVAT_DOUBLE);

        AppStart.Instance.m_UnityPlugin.DoEventClick("MissionSucForm_DoDoubleReward", missionId.ToString()); //记录数据
    }

    public void DoDoubleReward()
    {
        // The greyed, disabled button is restored only by TweenCallBack.
        sprDoublePriceBG.color = Color.gray;
        btnDoublePrice.enabled = false;
        uint reward = GameDataMgr.Instance.
            getRandomValueByWeight(GameDataMgr.eRandomValueByWeightType.eRVBW_MISSION_PASS);
        // The reward is saved at once, before the message popup is pushed.
        GameDataMgr.Instance.mMyMoney += reward;
        GameDataMgr.Instance.SaveGameData();
        string strMsg = string.Format(Localization.Get("strDoubleReward", true), reward);
        FormParamter p = new FormParamter(strMsg);
        FormMgr.Instance.pushPopForm("PopMsgForm", p);
    }

}
