/*
 * Holds the music, sound and language settings. OnReset writes the localized labels and picks the
 * on or off sprites from GameDataMgr's flags. Each click handler changes a setting and then calls
 * Dirty(true). Return saves the game data and goes to LoginForm.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;

public class SettingForm : Form
{
    public UILabel m_lblChangeBGM;
    public UISprite m_sprChangeBGM;

    public UILabel m_lblChangeSound;
    public UISprite m_sprChangeSound;

    protected override void OnShow()
    {
        base.OnShow();
        OnReset();
    }

    protected override void OnReset()
    {
        m_lblChangeBGM.text = Localization.Get("strMusic", true);
        if (GameDataMgr.Instance.mIsGameBGMOpen)
            m_sprChangeBGM.spriteName = "setting_on";
        else
            m_sprChangeBGM.spriteName = "setting_off";

        m_lblChangeSound.text = Localization.Get("strSound", true);
        if (GameDataMgr.Instance.mIsGameSoundOpen)
            m_sprChangeSound.spriteName = "setting_on";
        else
            m_sprChangeSound.spriteName = "setting_off";
    }

    public void OnClickReturn()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickReturn");
        // Setting changes are saved here, when the player leaves the screen.
        GameDataMgr.Instance.SaveGameData();
        FormMgr.Instance.pushForm("LoginForm", null);
    }

    public void OnClickChangeLang()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickChangeLang");
        // Only English and Chinese toggle; any other current language is left as it is.
        if (GameDataMgr.Instance.m_CurrentLanguage == SystemLanguage.English)
        {
            GameDataMgr.Instance.m_CurrentLanguage = SystemLanguage.Chinese;
            Localization.language = "Chinese";
        }
        else if(GameDataMgr.Instance.m_CurrentLanguage == SystemLanguage.Chinese)
        {
            GameDataMgr.Instance.m_CurrentLanguage = SystemLanguage.English;
            Localization.language = "English";
        }
        Dirty(true);
    }

    public void OnClickChangeBGM()
    {
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickChangeBGM");
        // OnReset picks the on or off sprite from this flag, so the flag is flipped before Dirty
        // is called. setBgMusic is passed the new state right away.
        GameDataMgr.Instance.mIsGameBGMOpen = !GameDataMgr.Instance.mIsGameBGMOpen;
        GameSoundMgr.Instance.setBgMusic(GameDataMgr.Instance.mIsGameBGMOpen);
        Dirty(true);
    }

    public void OnClickChangeSound()
    {
        // The flag is flipped before the click sound is requested.
        GameDataMgr.Instance.mIsGameSoundOpen = !GameDataMgr.Instance.mIsGameSoundOpen;
        GameSoundMgr.Instance.PlaySound("SoundClick_SettingForm_OnClickChangeSound");
        Dirty(true);
    }
}
