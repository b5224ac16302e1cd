/*
 * This is the title screen. On each show it starts banner ads, puts the chosen skin's atlas on the
 * player sprite, and replays a butterfly tween along a vertically mirrored path. Every frame it
 * turns two ground objects. Click handlers play a sound, open the settings, game, mission
 * selection or store forms, and report some clicks through the plugin.
 */
using UnityEngine;
using GaldeLio;
using GmaTools;
using EvroNex;
using CommonLibrary;

public class LoginForm : Form
{

    public GameObject m_player = null;
    public TweenPosition mButterfly;
    public GameObject objGround = null;
    public GameObject objGroundOut = null;

    //////////////构造
    public LoginForm() : base("LoginForm")
    {

    }

    //////////////被动方法
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnShowAfter()
    {
        base.OnShowAfter();

        GameAdsMgr.Instance.PlayBannerAds();

        //设置角色
        GameDataMgr.cStoreItemInfo kPlayer = GameDataMgr.Instance.getStoreSkinByID(GameDataMgr.Instance.dPlayerSkin);
        UISprite kPlayerS = m_player.GetComponent<UISprite>();
        // The atlas is loaded from Resources by the name stored in the record for the current skin
        // ID.
        UIAtlas kPlayerA = Resources.Load(kPlayer.strAtlasName, typeof(UIAtlas)) as UIAtlas;
        kPlayerS.atlas = kPlayerA;

        // Negating y on both endpoints flips the path, so each show plays in the opposite vertical
        // direction from the previous one.
        mButterfly.from = new Vector3(mButterfly.from.x, -1f * mButterfly.from.y, mButterfly.from.z);
        mButterfly.to = new Vector3(mButterfly.to.x, -1f * mButterfly.to.y, mButterfly.to.z);
        mButterfly.ResetToBeginning();
        mButterfly.PlayForward();
    }

    /// <summary>
    /// This does the same flip and restart as the show step, so each call reverses the butterfly's
    /// vertical direction again.
    /// </summary>
    public void endButterflyTween()
    {
        mButterfly.from = new Vector3(mButterfly.from.x, -1f * mButterfly.from.y, mButterfly.from.z);
        mButterfly.to = new Vector3(mButterfly.to.x, -1f * mButterfly.to.y, mButterfly.to.z);
        mButterfly.ResetToBeginning();
        mButterfly.PlayForward();
    }

    protected override void Update()
    {
        base.Update();
        // A fixed amount is added per frame, so the turning speed depends on the frame rate. The
        // inner ground turns 0.08 degrees per frame and the outer 0.03.
        objGround.transform.localEulerAngles = new Vector3(objGround.transform.localEulerAngles.x,
            objGround.transform.localEulerAngles.y,
            objGround.transform.localEulerAngles.z + 0.08f);
        objGroundOut.transform.localEulerAngles = new Vector3(objGroundOut.transform.localEulerAngles.x,
          objGroundOut.transform.localEulerAngles.y,
          objGroundOut.transform.localEulerAngles.z + 0.03f);
    }

    //////////////UI事件
    public void OnClickSetting()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_LoginForm_OnClickSetting");

        //打开设置界面
        GaldeLio.FormMgr.Instance.pushForm("SettingForm", null);
    }

    public void OnClickEnterGame()
    {

        GameSoundMgr.Instance.PlaySound("SoundClick_LoginForm_OnClickEnterGame");

        //开始游戏
        FormParamter p = new FormParamter(
            GameDataMgr.Instance.mAchieveChapterID,
            GameDataMgr.Instance.mAchieveMissionID,
            true);

        // GameForm receives the achieved chapter ID, the achieved mission ID and true.
        GaldeLio.FormMgr.Instance.pushForm("GameForm", p);

        // This sends the click event with empty extra data.
        AppStart.Instance.m_UnityPlugin.DoEventClick("LoginForm_OnClickEnterGame", string.Empty);
    }

    public void OnClickSelectMission()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_LoginForm_OnClickSelectMission");

        //关卡选择
        GaldeLio.FormMgr.Instance.pushForm("MissionSelector", null);

        AppStart.Instance.m_UnityPlugin.DoEventClick("LoginForm_OnClickSelectMission", string.Empty);
    }

    public void OnClickNoAds()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_LoginForm_OnClickNoAds");
    }

    public void OnClickStore()
    {
        GaldeLio.FormMgr.Instance.pushForm("StoreForm", null);

        GameSoundMgr.Instance.PlaySound("SoundClick_LoginForm_OnClickStore");
    }
}
