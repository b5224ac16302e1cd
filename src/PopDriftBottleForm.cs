/*
 * Runs a two-stage drift-bottle popup. OnShow shows the intro panel and OnReset plays its wave and
 * weapon tweens. Opening the bottle swaps to the content panel and calls OnReset again, which
 * grants weighted random money, saves it and shows a random message with the amount. Closing pops
 * the form, marks the form now on top dirty and clears the demo player info.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;


public class PopDriftBottleForm : Form
{
    public GameObject mCatGodPanel;
    public TweenPosition mTweenWaveFront;
    public TweenPosition mTweenWaveBack;
    public TweenRotation mTweenWeapon;

    public GameObject mBottleContentPanel;
    public UILabel mLblContent;
    public UILabel mLblMoney;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnShow()
    {
        NGUITools.SetActive(mCatGodPanel, true);
        NGUITools.SetActive(mBottleContentPanel, false);
        OnReset();
    }

    protected override void OnReset()
    {
        // The active panel selects the branch, so the same method either restarts the intro tweens
        // or pays out.
        if (mCatGodPanel.activeInHierarchy)
        {
            mTweenWaveFront.ResetToBeginning();
            mTweenWaveFront.PlayForward();
            mTweenWaveBack.ResetToBeginning();
            mTweenWaveBack.PlayForward();
            mTweenWeapon.ResetToBeginning();
            mTweenWeapon.PlayForward();
        }
        else if (mBottleContentPanel.activeInHierarchy)
        {
            // Money is added and saved each time this branch runs while the content panel is
            // active.
            uint reward = GameDataMgr.Instance.
                getRandomValueByWeight(GameDataMgr.eRandomValueByWeightType.eRVBW_DRIFT);
            GameDataMgr.Instance.mMyMoney += reward;
            GameDataMgr.Instance.SaveGameData();

            int driftIndex = GameDataMgr.Instance.mRandomer.Next(0, 20);
            if (driftIndex >= 20)
                driftIndex = 19;

            // The message key is strDriftBottleContent followed by the index, so keys 0 through 19
            // are expected.
            mLblContent.text = Localization.Get("strDriftBottleContent" + driftIndex, true);
            mLblMoney.text = reward.ToString();
        }
    }

    public void OnClickOPen()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickReturn");
        NGUITools.SetActive(mCatGodPanel, false);
        NGUITools.SetActive(mBottleContentPanel, true);
        OnReset();
    }

    public void OnClickThrow()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickReturn");
        FormMgr.Instance.PopForm();

    }

    public void OnClickCloseBottleForm()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickReturn");
        FormMgr.Instance.PopForm();
        FormMgr.Instance.GetTopForm().Dirty(true);
        GameDataMgr.Instance.m_DemoPlayerInfo.Clear();
    }
}
