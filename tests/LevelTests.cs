using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Playing the levels with the host: slides, level complete, the level tools, the guide, gold on
    // the ground, the drift bottle and the new-object intro.
    public class LevelTests : GameHarness
    {
        public LevelTests()
        {
            StartGame();
        }

        static uint Steps
        {
            get { return uint.Parse(Get<UILabel>("m_lblStepTitleNum1").text); }
        }

        [Fact]
        public void SlidesStopAtEdgesBlocksSeaAndTheirOwnPathAndRewindBack()
        {
            OpenLevel(2);
            Assert.Equal(new Vector2(1, 1), Cat);
            // Edge, grass block below, edge, edge: four swipes, one past the 3-star limit.
            Swipes("right", "down", "left", "up");
            Assert.Equal(new Vector2(0, 0), Cat);
            Assert.Equal(4u, Steps);
            Assert.Equal(Color.red, Get<UILabel>("m_lblStepTitleNum1").color);
            // Back along the drawn line: the last swipe is rewound and not counted.
            Swipes("down");
            Assert.Equal(new Vector2(0, 4), Cat);
            Assert.Equal(4u, Steps);
            // Down to the sea blocks of the bottom row; a grass block then stops a right swipe at once.
            Swipes("down", "right");
            Assert.Equal(new Vector2(0, 6), Cat);
            Assert.Equal(5u, Steps);
            // Up rewinds, up again to the corner, right to a block; down would cross the drawn line.
            Swipes("up", "up", "right", "down");
            Assert.Equal(new Vector2(1, 0), Cat);
            Assert.Equal(7u, Steps);
            Assert.True(Shown("m_missionGrid/8/sprLineGo4"));
        }

        [Fact]
        public void ATrapEndsTheSlideAndOnlyRewindingLeavesIt()
        {
            OpenLevel(4);
            Swipes("up");
            Assert.Equal(new Vector2(3, 3), Cat);
            Assert.Equal(eObjectType.eOT_TRAP, Data.m_PlayerInfo.mPlayerPath.Last().mObjectType);
            Swipes("left", "up");
            Assert.Equal(new Vector2(3, 3), Cat);
            Swipes("down");
            Assert.Equal(new Vector2(3, 6), Cat);
            Assert.Single(Data.m_PlayerInfo.mPlayerPath);
        }

        [Fact]
        public void TheKeyOpensTheLockAndIsDroppedWhenTheCatBacksOffIt()
        {
            OpenLevel(7);
            Assert.Equal("mainGameObjBlockTop", Cell(6, 2).sprObject.spriteName);
            // Down, then right into a teleporter: warped to its pair, the slide goes on to the block.
            Swipes("down", "right");
            Assert.Equal(new Vector2(1, 6), Cat);
            // The line runs into the pad warped from and out of the pad landed on.
            Assert.True(Shown("m_missionGrid/8/sprLineGo4") && Shown("m_missionGrid/43/sprLineGo3"));
            Swipes("up");
            Assert.Equal(new Vector2(1, 2), Cat);
            Assert.True(Data.m_PlayerInfo.mIsGetLock);
            Assert.Equal("mainGameObjLockblockOpen", Cell(6, 2).sprObject.spriteName);
            Assert.Equal("mainGameObjHaveKey", Cell(1, 4).sprObject.spriteName);
            Swipes("down");
            Assert.Equal(new Vector2(1, 6), Cat);
            Assert.False(Data.m_PlayerInfo.mIsGetLock);
            Assert.Equal("mainGameObjBlockTop", Cell(6, 2).sprObject.spriteName);
            Assert.Equal("mainGameObjKey", Cell(1, 4).sprObject.spriteName);
        }

        // Every level played by its help hint: stop, trap, turn arrows, teleporters, key and reset
        // cells all take part, and each ends on the goal within its 3-star limit.
        [Theory]
        [InlineData(1u, "right")]
        [InlineData(2u, "down right up")]
        [InlineData(3u, "right down")]
        [InlineData(4u, "left up right up")]
        [InlineData(5u, "left down up right")]
        [InlineData(6u, "left down left down left")]
        [InlineData(7u, "down right up right up")]
        [InlineData(8u, "left up right down")]
        public void EachLevelIsSolvedByItsHint(uint stage, string swipes)
        {
            OpenLevel(stage);
            Swipes(swipes.Split(' '));
            Run("wait 1");
            Assert.EndsWith("MissionSucForm", TopName);
            Assert.Equal(3u, Data.getMissionCompleteStar(1, stage));
        }

        [Fact]
        public void ReachingTheGoalRatesTheStepsSavesAndShowsTheStarsInTurn()
        {
            OpenLevel(2);
            // One swipe more than the 3-star limit: two stars.
            Swipes("left", "right", "down", "right");
            Run("swipe up\nwait 0.6");
            Assert.EndsWith("MissionSucForm", TopName);
            Assert.Equal("ui_jiesuan_biaoti_02", Get<UISprite>("sprZi").spriteName);
            Assert.False(Shown("goBtnNext"));
            Run("wait 0.5");
            Assert.True(Shown("goBtnNext") && Shown("btnDoublePrice"));
            Assert.True(Shown("sprListStar0"));
            Run("wait 1");
            Assert.True(Shown("sprListStar1"));
            Assert.False(Shown("sprListStar2"));
            Assert.True(File.Exists(Path.Combine(SaveFolder, "GameData.dat")));
            Assert.Equal(2u, Data.getMissionCompleteStar(1, 2));
            Assert.Equal(3u, Data.mAchieveMissionID);
            Run("click goBtnNext\nwait 1");
            Assert.Equal("LEVEL 3", Get<UILabel>("m_lblMissionTitle").text);
        }

        [Fact]
        public void AfterTheLastLevelNextGoesToTheMissionSelector()
        {
            OpenLevel(8);
            Swipes("left", "up", "right", "down");
            Run("wait 1\nclick goBtnNext");
            Assert.EndsWith("MissionSelector", TopName);
        }

        [Fact]
        public void ResetHelpAndReturnTools()
        {
            OpenLevel(2, true);
            Swipes("down");
            Run("click onClickReset\nwait 1");
            Assert.Equal(new Vector2(1, 1), Cat);
            Assert.Equal(0u, Steps);
            Assert.Contains("DoMissionFail(2)", AndroidJavaObject.Calls);

            // Short of 200 gold: a message and no help.
            Run("click onClickHelpMoney");
            Assert.Equal(Localization.Get("strMsgMonyNoEnough2Help"), Get<UILabel>("PopMsgForm/mBG/mText").text);
            Assert.Empty(Data.mPlayerHelpPath);
            Run("wait 3");
            Data.mMyMoney = 250;
            Run("click onClickHelpMoney\nwait 0.5");
            Assert.Equal(50u, Data.mMyMoney);
            Assert.True(Shown("m_missionGrid/15/sprLineHelp2"));

            // The free help once, then the video button.
            Assert.True(Shown("m_sprFree"));
            Run("click onClickHelpAds\nwait 0.5");
            Assert.False(Data.bHaveFreeHelp);
            Assert.True(Shown("m_missionGrid/15/sprLineHelp2"));
            Assert.True(Shown("m_sprAds") && !Shown("m_sprFree"));

            Run("click onClickReturn");
            Assert.EndsWith("MissionSelector", TopName);
        }

        [Fact]
        public void TheHintOfALevelFiveWideReadsItsCellsByThatWidth()
        {
            // Start (0,1), reset cell (3,1), goal (4,1): the hint runs from cell 6 to cell 10.
            GameDataMgr.missionInfo level = Data.getMission(1, 1);
            level.jsonMission = JsonUtility.FromJson<GameDataMgr.cJsonMission>(
                "{\"width\": 5, \"height\": 3, \"layers\": [{\"name\": \"Ground\", \"data\": [2,2,2,2,2, 2,2,2,2,2, 2,2,2,2,2]},"
                + " {\"name\": \"Object\", \"data\": [0,0,0,0,0, 1,0,0,14,2, 0,0,0,0,0]}]}");
            level.mOverview.Hint = "6-10";
            level.parseJson();
            OpenLevel(1, true);
            Run("click onClickHelpAds\nwait 0.5");
            Assert.Equal(5, Data.mPlayerHelpPath.Count);
            Assert.Equal(new Vector2(3, 1), Data.mPlayerHelpPath[3].mPos);
            Assert.Equal(eObjectType.eOT_RESET, Data.mPlayerHelpPath[3].mObjectType);
            Assert.Equal(eObjectType.eOT_GOAL, Data.mPlayerHelpPath[4].mObjectType);
        }

        [Fact]
        public void TheGuideShowsOnTheFirstTwoLevelsUntilPassedAndTheNextSwipeClosesIt()
        {
            Run("click OnClickEnterGame\nwait 1");
            Assert.True(Shown("Form/GuideForm/objLeftRight"));
            Swipes("right");
            Assert.False(Shown("Form/GuideForm"));
            Run("click goBtnNext\nwait 1");
            Assert.True(Shown("Form/GuideForm/objDownUp"));
            // Return with a pop-up on top closes the pop-up only; the second opens the selector.
            Run("click onClickReturn\nclick onClickReturn\nclick m_missionGrid/0\nwait 1");
            Assert.False(Shown("Form/GuideForm"));
        }

        [Fact]
        public void GroundGoldIsPlacedOnTheFirstEntryAndCollectedOnThePath()
        {
            OpenLevel(2);
            Assert.True(Shown("m_missionGrid/38/mGoldPanel"));
            Assert.True(Data.isHaveEnterMission(2));
            Swipes("down", "right");
            Assert.Equal(50u, Data.mMyMoney);
            Assert.Equal("50", Get<UILabel>("m_lblMyMoney").text);
            Assert.False(Shown("m_missionGrid/38/mGoldPanel"));
            Restart();
            Assert.Equal(50u, Data.mMyMoney);
        }

        [Fact]
        public void ADriftBottleOnTheSeaOpensForGoldOrIsThrownBack()
        {
            OpenLevel(1, true);
            GameObject bottle = WaitForBottle();
            Assert.True(bottle.transform.parent.GetComponent<MainGameSlot>().mgi.mObjectType == eObjectType.eOT_BLOCK_SEA1
                || bottle.transform.parent.GetComponent<MainGameSlot>().mgi.mObjectType == eObjectType.eOT_BLOCK_SEA2);
            Run("click tweenDriftBottle");
            Assert.EndsWith("PopDriftBottleForm", TopName);
            Run("click OnClickOPen");
            uint reward = uint.Parse(Get<UILabel>("mLblMoney").text);
            Assert.Contains(reward, new uint[] { 50, 100, 150, 200 });
            Assert.Equal(reward, Data.mMyMoney);
            Assert.Contains(Get<UILabel>("mLblContent").text, Enumerable.Range(0, 20).Select(i => Localization.Get("strDriftBottleContent" + i)));
            Run("click OnClickCloseBottleForm");
            Assert.EndsWith("GameForm", TopName);
            Assert.Equal(reward.ToString(), Get<UILabel>("m_lblMyMoney").text);
            Restart();
            Assert.Equal(reward, Data.mMyMoney);

            OpenLevel(1, true);
            WaitForBottle();
            Run("click tweenDriftBottle\nclick OnClickThrow");
            Assert.EndsWith("GameForm", TopName);
            Assert.Equal(reward, Data.mMyMoney);
        }

        // The cat stands; a bottle shows within a minute with a first roll that lets it.
        GameObject WaitForBottle()
        {
            int seed = 0;
            while (new System.Random(seed).Next(0, 100) >= 15)
                seed++;
            Data.mRandomer = new System.Random(seed);
            for (int i = 0; i < 20 && !Shown("tweenDriftBottle"); i++)
                Run("wait 1");
            Assert.True(Shown("tweenDriftBottle"));
            return Find("tweenDriftBottle");
        }

        [Fact]
        public void ANewObjectIsIntroducedWithItsDemoLevelPlayingOverAndOver()
        {
            // In the selector a locked level without a new object does nothing; one with a new
            // object opens its intro.
            Run("click OnClickSelectMission\nclick m_missionGrid/1");
            Assert.EndsWith("MissionSelector", TopName);
            Run("click m_missionGrid/4");
            Assert.EndsWith("PopNewObjForm", TopName);
            Assert.Equal("mainGameObjTurn", Get<UISprite>("PopNewObjForm/mNewItemPanel/0/sprObject").spriteName);
            Run("click PopNewObjForm/OnClickReturn\nclick OnClickReturn");

            // Playing a level whose object is new opens the intro over it.
            Data.CompleteMission(1, 1, 3);
            Data.CompleteMission(1, 2, 3);
            Run("click OnClickSelectMission\nclick m_missionGrid/2\nwait 0.5");
            Assert.EndsWith("PopNewObjForm", TopName);
            Assert.Equal(Localization.Get("strNewObjStop"), Get<UILabel>("m_lblBottom").text);
            Assert.Equal("mainGameObjStop", Get<UISprite>("PopNewObjForm/mNewItemPanel/0/sprObject").spriteName);

            // The demo (100-3: right to the stop cell, right to the goal) plays, reaches the goal
            // and starts again, the cat hatching anew at the start.
            List<Vector2> seen = new List<Vector2>();
            bool restarted = false;
            for (int i = 0; i < 40 && !restarted; i++)
            {
                Run("wait 0.5");
                List<cPathInfo> path = Data.m_DemoPlayerInfo.mPlayerPath;
                seen.Add(path[path.Count - 1].mPos);
                restarted |= seen.Contains(new Vector2(3, 2)) && path.Count == 1;
            }
            Assert.Contains(new Vector2(3, 2), seen);
            Assert.True(restarted);
            Run("wait 1");
            Assert.Single(Data.m_DemoPlayerInfo.mPlayerPath);
            Assert.True(Find("mDemo/m_DemoPlayer").transform.localScale.x >= 1f);
            Run("click PopNewObjForm/OnClickReturn");
            Assert.EndsWith("GameForm", TopName);
            Assert.Empty(Data.m_DemoPlayerInfo.mPlayerPath);

            // The teleporter's demo (100-6) draws the cat's line into the pad it warps from and
            // out of the pad it lands on.
            for (uint stage = 3; stage <= 5; stage++)
                Data.CompleteMission(1, stage, 3);
            Run("click onClickReturn\nclick m_missionGrid/5\nwait 0.5");
            for (int i = 0; i < 600 && Data.m_DemoPlayerInfo.mPlayerPath.Count < 5; i++)
                Run("frames 1");
            Assert.Equal(new Vector2(4, 3), Data.m_DemoPlayerInfo.mPlayerPath[3].mPos);
            Assert.True(Shown("m_DemoMissionGrid/9/sprLineGo4") && Shown("m_DemoMissionGrid/25/sprLineGo3"));
        }
    }
}
