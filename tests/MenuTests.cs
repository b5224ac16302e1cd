/*
 * Plays the game from the start menu through the script commands and checks menu animation,
 * settings, the mission selector, the store, sound and saved progress. The constructor starts the
 * game for every test, and xUnit builds a new instance each time, so each test begins at the login
 * menu. Sound effects are seen through logged PlayOneShot lines, and music through the first
 * AudioSource on AppStart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The menus, settings, mission selector, store, sound and saved progress, played with the host.
    public class MenuTests : GameHarness
    {
        public MenuTests()
        {
            StartGame();
        }

        static AudioSource Music
        {
            // The music is taken to be the first AudioSource on AppStart;
            // MusicAndEffectsComeFromTheSoundSettings checks its clip and loop.
            get { return Find("AppStart").GetComponents<AudioSource>()[0]; }
        }

        [Fact]
        public void TheMenuFliesTheButterflyBackAndForthTurnsTheGroundAndNoAdsOnlyClicks()
        {
            TweenPosition butterfly = Get<TweenPosition>("mButterfly");
            float firstY = butterfly.from.y;
            float groundAngle = Find("objGround").transform.localEulerAngles.z;
            Run("wait 4.5");
            // After 4.5 s the tween's start has flipped sign, so the butterfly now flies back the
            // other way.
            Assert.Equal(-firstY, butterfly.from.y);
            Assert.True(butterfly.enabled);
            // The ground has turned, so its z angle is larger than at start.
            Assert.True(Find("objGround").transform.localEulerAngles.z > groundAngle);
            ClearLog();
            Run("click OnClickNoAds");
            Assert.EndsWith("LoginForm", TopName);
            // The first count is the click effect and the second counts every effect, so both
            // being 1 shows that the click is the only sound.
            Assert.Equal(1, Logged("AudioSource.PlayOneShot click "));
            Assert.Equal(1, Logged("AudioSource.PlayOneShot "));
        }

        [Fact]
        public void SettingsSwitchMusicSoundAndLanguageAndKeepThemAfterARestart()
        {
            Run("click OnClickSetting\nclick OnClickChangeBGM");
            // Turning music off stops the music source and switches its sprite to the off state.
            Assert.False(Music.isPlaying);
            Assert.Equal("setting_off", Get<UISprite>("m_sprChangeBGM").spriteName);
            Run("click OnClickChangeBGM");
            Assert.True(Music.isPlaying);
            Run("click OnClickChangeSound");
            ClearLog();
            Run("click OnClickChangeLang");
            // Sound was turned off, so the language button plays no effect.
            Assert.Equal(0, Logged("AudioSource.PlayOneShot "));
            Assert.Equal("setting_off", Get<UISprite>("m_sprChangeSound").spriteName);
            // The language switch relabels the settings in Chinese at once.
            Assert.Equal("音乐", Get<UILabel>("m_lblChangeBGM").text);
            // Music goes off again before the settings form closes, so the restart below starts
            // with both music and sound off.
            Run("click OnClickChangeBGM\nclick SettingForm/OnClickReturn");
            Assert.EndsWith("LoginForm", TopName);

            Restart();
            // Music, sound and language all come back from the save after the restart.
            Assert.False(Music.isPlaying);
            Assert.False(Data.mIsGameSoundOpen);
            Run("click OnClickSetting");
            Assert.Equal("音效", Get<UILabel>("m_lblChangeSound").text);
            ClearLog();
            Run("click OnClickChangeSound");
            // Turning sound back on plays the click for that same tap.
            Assert.Equal(1, Logged("AudioSource.PlayOneShot click "));
        }

        [Fact]
        public void TheSelectorShowsLockedPassedAndStarredMissionsAndScrollsToTheFirstNewOne()
        {
            // Missions 1 to 4 are completed with 3, 2, 1 and 3 stars.
            Data.CompleteMission(1, 1, 3);
            Data.CompleteMission(1, 2, 2);
            Data.CompleteMission(1, 3, 1);
            Data.CompleteMission(1, 4, 3);
            Run("click OnClickSelectMission");
            Assert.True(Shown("m_missionGrid/1/sprPass"));
            // Grid item k is mission k + 1, and star icon n is shown while n < stars: mission 2
            // with 2 stars shows star1 but not star2.
            Assert.True(Shown("m_missionGrid/1/sprListStar1") && !Shown("m_missionGrid/1/sprListStar2"));
            Assert.True(Shown("m_missionGrid/2/sprListStar0") && !Shown("m_missionGrid/2/sprListStar1"));
            // Mission 4 is passed, so its background is the pass background.
            Assert.Equal("missionItemBGPass", Get<UISprite>("m_missionGrid/3/sprBG").spriteName);
            // The fifth mission is open and new; the sixth is locked and shows its new object.
            Assert.Equal("5", Get<UILabel>("m_missionGrid/4/lblmissionNum").text);
            Assert.Equal("missionItemBG", Get<UISprite>("m_missionGrid/4/sprBG").spriteName);
            Assert.Equal("missionItemBGlock", Get<UISprite>("m_missionGrid/5/sprBG").spriteName);
            Assert.Equal("mainGameObjTransfer1", Get<UISprite>("m_missionGrid/5/mNewItemPanel/0/sprObject").spriteName);
            // The counters end 0, 0, 4 and 0, 0, 8: four missions passed, and eight is chapter 1's
            // mission count in DataRuleTests.
            Assert.Equal(new[] { "ui_xuanguan_0", "ui_xuanguan_0", "ui_xuanguan_4", "ui_xuanguan_0", "ui_xuanguan_0", "ui_xuanguan_8" },
                new[] { "sprLeft100", "sprLeft10", "sprLeft1", "sprRight100", "sprRight10", "sprRight1" }.Select(n => Get<UISprite>(n).spriteName));
            // Scrolled one row of 180 up, so the row of mission 5 comes first.
            EvroNex.UIItemGrid grid = Get<EvroNex.UIItemGrid>("Form/MissionSelector/m_ScrollView/m_missionGrid");
            Assert.Equal(180f, grid.transform.localPosition.y);
            // The selected item is mission 5, the first mission not yet passed.
            Assert.Same(Find("m_missionGrid/4").GetComponent<EvroNex.UIItemSlot>(), grid.SelectItem);
            Run("click m_missionGrid/4\nwait 0.5");
            Assert.Equal("LEVEL 5", Get<UILabel>("m_lblMissionTitle").text);
            // Each form is closed in turn until the login menu is back on top.
            Run("click PopNewObjForm/OnClickReturn\nclick onClickReturn\nclick MissionSelector/OnClickReturn");
            Assert.EndsWith("LoginForm", TopName);
        }

        [Fact]
        public void TheStoreSellsSkinsForGoldAndTheEquippedSkinShowsEverywhere()
        {
            // Buying skin 2 with the starting money shows a message and buys nothing.
            Run("click OnClickStore\nclick m_storeItemGrid/1/objBtnBuy");
            Assert.EndsWith("PopMsgForm", TopName);
            Assert.False(Data.isHaveSkin(2));
            // The wait lets the message close before the store is used again.
            Run("wait 3");
            // With 350 gold, the 50 left afterwards shows that skin 2 costs 300.
            Data.mMyMoney = 350;
            // The store is reopened so the new gold is what the buy button sees.
            Run("click StoreForm/OnClickReturn\nclick OnClickStore\nclick m_storeItemGrid/1/objBtnBuy");
            Assert.True(Data.isHaveSkin(2));
            Assert.Equal("50", Get<UILabel>("m_lblMyGold").text);
            Assert.True(Shown("m_storeItemGrid/1/objBtnUse") && !Shown("m_storeItemGrid/1/objBtnBuy"));
            Run("click m_storeItemGrid/1/objBtnUse");
            Assert.Equal(2u, Data.dPlayerSkin);
            // The used mark moves from item 0 to item 1, and item 0 gets a use button back.
            Assert.True(Shown("m_storeItemGrid/1/objUsed") && !Shown("m_storeItemGrid/0/objUsed"));
            Assert.True(Shown("m_storeItemGrid/0/objBtnUse"));

            Run("click StoreForm/OnClickReturn");
            // The equipped skin's atlas is checked on the menu, the game and the success screen.
            Assert.Equal("CatSkin2", Get<UISprite>("Form/LoginForm/m_player").atlas.name);
            Run("click OnClickEnterGame\nwait 0.5");
            Assert.Equal("CatSkin2", Get<UISprite>("Form/GameForm/m_gamePanel/m_player").atlas.name);
            Run("swipe right\nwait 2");
            Assert.Equal("CatSkin2", Get<UISprite>("Form/MissionSucForm/sucPanel/tweenCenter/m_player").atlas.name);
        }

        [Fact]
        public void AStoreTabSelectsItsStoreTypeAndOnlySkinsFillTheList()
        {
            // A trail item is added so the trail tab has an entry, and its list still stays empty.
            Data.jsonStoreData.mListStoreTrails.Add(new GameDataMgr.cStoreItemInfo());
            Run("click OnClickStore\nclick m_storeTypeGrid/1");
            Assert.Equal("TRAIL", Get<UILabel>("m_storeTypeGrid/1/lblChapterNum").text);
            // The picked tab's label takes this colour.
            Assert.Equal(new Color(0.6666667f, 0.21568628f, 0.12941177f), Get<UILabel>("m_storeTypeGrid/1/lblChapterNum").color);
            Assert.False(Shown("m_storeItemGrid/0"));
            Run("click m_storeTypeGrid/0");
            // Back on the skin tab, the skin items fill the list again.
            Assert.True(Shown("m_storeItemGrid/3/sprIcon"));
        }

        [Fact]
        public void MusicAndEffectsComeFromTheSoundSettings()
        {
            Assert.Equal("bgm_ground", Music.clip.name);
            Assert.Equal(0.6f, Music.volume);
            Assert.True(Music.loop);
            ClearLog();
            Run("click OnClickEnterGame\nwait 0.5");
            Assert.Equal("bgm_fighting", Music.clip.name);
            Assert.True(Music.isPlaying);
            // Entering the game plays the click effect once, logged with 0.8.
            Assert.Equal(1, Logged("AudioSource.PlayOneShot click 0.8\n"));
            // The level closes over its complete screen: the ground music again.
            Run("swipe right\nwait 2");
            Assert.Equal(1, Logged("AudioSource.PlayOneShot victory 1\n"));
            // Winning plays the victory effect, and the menu music comes back.
            Assert.Equal("bgm_ground", Music.clip.name);
            // A name missing from the settings plays nothing.
            ClearLog();
            GameSoundMgr.Instance.PlaySound("SoundNotInTheSettings");
            // A sound name that is not in the settings plays nothing and logs nothing.
            Assert.Equal(0, Logged("AudioSource.PlayOneShot "));
        }

        [Fact]
        public void ProgressSurvivesARestartAndABrokenSaveStartsAFreshGame()
        {
            Data.CompleteMission(1, 1, 2);
            Data.CompleteMission(1, 2, 3);
            Data.mMyMoney = 420;
            Data.addSkin(3);
            Data.dPlayerSkin = 3;
            Data.m_CurrentLanguage = SystemLanguage.Chinese;
            Data.mIsGameSoundOpen = false;
            Data.bHaveFreeHelp = false;
            Data.SaveGameData();

            Restart();
            Assert.Equal(2u, Data.getMissionCompleteStar(1, 1));
            Assert.Equal(3u, Data.getMissionCompleteStar(1, 2));
            // Chapter 1, mission 2 was completed, so the mission reached is 3.
            Assert.Equal(3u, Data.mAchieveMissionID);
            Assert.Equal(420u, Data.mMyMoney);
            Assert.True(Data.isHaveSkin(1) && Data.isHaveSkin(3) && !Data.isHaveSkin(2));
            Assert.Equal("CatSkin3", Get<UISprite>("Form/LoginForm/m_player").atlas.name);
            Assert.Equal("Chinese", Localization.language);
            // Music was never switched off, so it loads back on.
            Assert.True(Data.mIsGameBGMOpen);
            Assert.False(Data.mIsGameSoundOpen);
            Assert.False(Data.bHaveFreeHelp);

            // A file that is not valid JSON is dropped, and the game starts with defaults: no
            // missions, no money, skin 1, free help and English.
            File.WriteAllText(Path.Combine(SaveFolder, "GameData.dat"), "{ not a save");
            Restart();
            Assert.False(Data.isMissionComplete(1, 1));
            Assert.Equal(0u, Data.mMyMoney);
            Assert.Equal(1u, Data.dPlayerSkin);
            Assert.Equal(1u, Data.mAchieveMissionID);
            Assert.True(Data.bHaveFreeHelp);
            Assert.Equal("English", Localization.language);

            // A bad value after the skins were read: defaults, skin 1 kept, the file closed.
            string save = Path.Combine(SaveFolder, "GameData.dat");
            File.WriteAllText(save, "{ \"strHaveSkin\": \"1-3-\", \"strHaveEnterMission\": \"x-\" }");
            Restart();
            // The skins read before the bad value are kept, but the equipped skin falls back to 1.
            Assert.True(Data.isHaveSkin(1) && Data.isHaveSkin(3));
            Assert.Equal(1u, Data.dPlayerSkin);
            Data.LoadGameData();
            // Another load runs first; then no entry in this process's list of open files
            // (/proc/self/fd) may point at the save file.
            Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), fd => new FileInfo(fd).LinkTarget == save);
        }
    }
}
