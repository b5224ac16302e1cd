/*
 * Boots the game from the AppStart scene through a PlayerHost Host and uses timed script steps to
 * check the splash fade and the screens each menu button opens. Get, Shown, Find and Dump read
 * objects by slash-separated paths in the running scene.
 */
using PlayerHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start: AppStart builds the managers, the splash fades in and out, the menu opens its
    // screens.
    public class StartTests : GameHarness
    {
        [Fact]
        public void TheSplashFadesToTheMenuWithTheSkinAndTheGroundMusic()
        {
            // The host is started directly instead of through StartGame so the splash can be
            // sampled from its first half second.
            Host = new Host(Output);
            Host.Start("AppStart");
            Run("wait 0.5");
            float fadingIn = Get<UITexture>("mSplash").alpha;
            Run("wait 2");
            // Alpha is about half at 0.5 s and full at 2.5 s, then half again at 3.5 s; by 5 s the
            // splash form is gone and the login form shows.
            Assert.InRange(fadingIn, 0.3f, 0.7f);
            Assert.InRange(Get<UITexture>("mSplash").alpha, 0.99f, 1f);
            Run("wait 1");
            Assert.InRange(Get<UITexture>("mSplash").alpha, 0.3f, 0.7f);
            Run("wait 1.5");
            Assert.False(Shown("Form/SplashForm"));
            string menu = Dump("Form/LoginForm");
            Assert.Contains("m_player sprite=catStand01@CatSkin1", menu);
            // Dump(null) covers the whole scene; the background music plays on the AppStart
            // object.
            Assert.Contains("AppStart audio=bgm_ground playing", Dump(null));
        }

        [Fact]
        public void EachMenuButtonOpensItsScreenWithItsContent()
        {
            StartGame();
            Run("click OnClickSetting");
            Assert.Equal("Music", Get<UILabel>("m_lblChangeBGM").text);
            Assert.Equal("setting_on", Get<UISprite>("m_sprChangeSound").spriteName);
            Run("click SettingForm/OnClickReturn\nclick OnClickSelectMission");
            // Mission 1's cell is labelled 1, and the eighth cell shows its new-item panel.
            Assert.Equal("1", Get<UILabel>("m_missionGrid/0/lblmissionNum").text);
            Assert.True(Shown("m_missionGrid/7/mNewItemPanel"));
            Assert.Equal("ui_xuanguan_8", Get<UISprite>("sprRight1").spriteName);
            Run("click MissionSelector/OnClickReturn\nclick OnClickStore");
            Assert.Equal("0", Get<UILabel>("m_lblMyGold").text);
            Assert.Equal("SKIN", Get<UILabel>("m_storeTypeGrid/0/lblChapterNum").text);
            Assert.Equal("300", Get<UILabel>("m_storeItemGrid/1/objBtnBuy/sprBtnWithText/lblBtnTextWithSpr").text);
            Assert.True(Shown("m_storeItemGrid/0/objUsed"));
            Run("click StoreForm/OnClickReturn\nclick OnClickEnterGame\nwait 1");
            Assert.Equal("LEVEL 1", Get<UILabel>("m_lblMissionTitle").text);
            // The game grid for level 1 holds 49 cells, and the player uses the first cat skin's
            // atlas.
            Assert.Equal(49, Get<EvroNex.UIItemGrid>("Form/GameForm/m_gamePanel/m_missionGrid").GetChildList().Count);
            Assert.Equal("CatSkin1", Get<UISprite>("Form/GameForm/m_gamePanel/m_player").atlas.name);
            Assert.True(Find("Form/GameForm/m_gamePanel/m_player").transform.localScale.x >= 1f);
        }
    }
}
