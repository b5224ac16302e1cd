/*
 * Checks GameDataMgr's mission progress, its save round trip and its weighted rewards, then
 * MPEventManager's queued dispatch. The constructor calls Data.Init for every test, because xUnit
 * builds a new instance each time. Rewards are pinned by replacing Data.mRandomer with a Random
 * that returns a chosen roll. Events are checked through the strings that each listener's handlers
 * append to a shared list.
 */
using System.Collections.Generic;
using MeltaVo;
using Xunit;

namespace Game.Tests
{
    // GameDataMgr's progress, save file and rewards; MPEventManager's queue.
    public class DataRuleTests : GameHarness
    {
        public DataRuleTests()
        {
            Data.Init();
        }

        [Fact]
        public void CompletingKeepsTheBestStarsAndOpensTheNextMission()
        {
            Data.CompleteMission(1, 3, 2);
            // A worse result of 1 star does not replace the 2 already recorded.
            Data.CompleteMission(1, 3, 1);
            Assert.Equal(2u, Data.getMissionCompleteStar(1, 3));
            Data.CompleteMission(1, 3, 3);
            Assert.Equal(3u, Data.getMissionCompleteStar(1, 3));
            // Finishing mission 3 makes mission 4 the one reached.
            Assert.Equal(4u, Data.mAchieveMissionID);
            Assert.Equal(3u, Data.getLastCompleteMission(1));
            // Mission 2 was never played, and completing a later mission does not mark it
            // complete.
            Assert.False(Data.isMissionComplete(1, 2));
            // Replaying an earlier mission keeps the progress.
            Data.CompleteMission(1, 1, 3);
            Assert.Equal(4u, Data.mAchieveMissionID);
        }

        [Fact]
        public void TheNextMissionRunsOnThroughTheChapterAndTheLastHasNone()
        {
            Assert.Equal(new KeyValuePair<uint, uint>(1, 2), Data.getNextMission(1, 1));
            // Mission 8 is the last of chapter 1, so the next mission wraps to chapter 2, mission
            // 1.
            Assert.Equal(new KeyValuePair<uint, uint>(2, 1), Data.getNextMission(1, 8));
            Assert.False(Data.isLastMission(1, 7));
            Assert.True(Data.isLastMission(1, 8));
            Data.CompleteMission(1, 7, 3);
            Data.CompleteMission(1, 8, 3);
            // Completing the chapter's last mission leaves progress at chapter 1, mission 8; it
            // does not move on to chapter 2.
            Assert.Equal(1u, Data.mAchieveChapterID);
            Assert.Equal(8u, Data.mAchieveMissionID);
        }

        [Fact]
        public void TheSaveFilePacksChapterStageAndStarsAndReadsThemBack()
        {
            Data.CompleteMission(2, 15, 3, true);
            // Chapter 12, stage 999 and 9 stars check that large values survive the packing
            // without running into each other.
            Data.CompleteMission(12, 999, 9, true);
            Data.CompleteMission(1, 1, 1);
            Data.addEnterMission(2);
            Data.mMyMoney = 123456;
            Data.SaveGameData();

            // A separate GameDataMgr reads the file, so every value below comes from disk and not
            // from Data's memory.
            GameDataMgr loaded = new GameDataMgr();
            loaded.LoadGameData();
            Assert.Equal(3u, loaded.getMissionCompleteStar(2, 15));
            Assert.Equal(9u, loaded.getMissionCompleteStar(12, 999));
            Assert.Equal(1u, loaded.getMissionCompleteStar(1, 1));
            // Only the chapter 1, mission 1 completion moved progress, to 2; the completions
            // passed true did not.
            Assert.Equal(2u, loaded.mAchieveMissionID);
            Assert.True(loaded.isHaveEnterMission(2));
            Assert.Equal(123456u, loaded.mMyMoney);
        }

        // Rolls a fixed number and records the range it was asked for.
        class FixedRoll : System.Random
        {
            public int Roll;
            public int Max;

            /// <summary>
            /// Only the two-argument Next is overridden, so the roll is fixed only through that
            /// overload; Max keeps its exclusive upper bound.
            /// </summary>
            public override int Next(int minValue, int maxValue)
            {
                Max = maxValue;
                return Roll;
            }
        }

        [Theory]
        [InlineData(0, 50u, 100u)]
        [InlineData(499, 50u, 100u)]
        [InlineData(500, 100u, 200u)]
        [InlineData(799, 100u, 200u)]
        [InlineData(800, 150u, 300u)]
        [InlineData(900, 200u, 400u)]
        [InlineData(999, 200u, 400u)]
        public void RewardsArePickedByWeight(int roll, uint drift, uint pass)
        {
            FixedRoll randomer = new FixedRoll { Roll = roll };
            Data.mRandomer = randomer;
            Assert.Equal(drift, Data.getRandomValueByWeight(GameDataMgr.eRandomValueByWeightType.eRVBW_DRIFT));
            Assert.Equal(pass, Data.getRandomValueByWeight(GameDataMgr.eRandomValueByWeightType.eRVBW_MISSION_PASS));
            // The range asked for is 1000, the sum of the weights 500 + 300 + 100 + 100.
            Assert.Equal(1000, randomer.Max);
        }

        [Fact]
        public void ASeededRandomerGivesTheWeightedShares()
        {
            // A fixed seed makes the 10000 draws repeat, so the bounds cannot fail by chance.
            Data.mRandomer = new System.Random(7);
            Dictionary<uint, int> counts = new Dictionary<uint, int> { { 50, 0 }, { 100, 0 }, { 150, 0 }, { 200, 0 } };
            for (int i = 0; i < 10000; i++)
                counts[Data.getRandomValueByWeight(GameDataMgr.eRandomValueByWeightType.eRVBW_DRIFT)]++;
            // The expected shares are 5000, 3000, 1000 and 1000 of the 10000 draws, with margins
            // of 200 and 150.
            Assert.InRange(counts[50], 4800, 5200);
            Assert.InRange(counts[100], 2800, 3200);
            Assert.InRange(counts[150], 850, 1150);
            Assert.InRange(counts[200], 850, 1150);
        }

        // A target with two handlers of its own.
        class Listener
        {
            readonly string name;
            readonly List<string> received;

            public Listener(string name, List<string> received)
            {
                this.name = name;
                this.received = received;
            }

            public void Handle(MPEventArgs args)
            {
                // Records the listener's name with the event type cast to its number.
                received.Add(name + " " + (int)args.Type);
            }

            public void HandleAgain(MPEventArgs args)
            {
                received.Add(name + " again " + (int)args.Type);
            }
        }

        [Fact]
        public void AnEventIsQueuedOnceATypeAndATargetKeepsOneHandler()
        {
            MPEventManager events = new MPEventManager();
            List<string> received = new List<string>();
            Listener first = new Listener("first", received);
            Listener second = new Listener("second", received);
            events.AddEventHandlerOfObj(first, first.Handle);
            // This second handler for the same target is ignored: only "first 1" is received,
            // never "first again".
            events.AddEventHandlerOfObj(first, first.HandleAgain);
            events.AddEventHandlerOfObj(second, second.Handle);
            events.AddNewEvent((MPETypes)1);
            // The duplicate type 1 is dropped while it waits in the queue, so it is dispatched
            // once.
            events.AddNewEvent((MPETypes)1);
            events.AddNewEvent((MPETypes)2);
            // AddNewEvent only queues the event; nothing is delivered until Update.
            Assert.Empty(received);
            events.Update();
            // Events go out in queue order, and within each event the targets go in registration
            // order.
            Assert.Equal(new[] { "first 1", "second 1", "first 2", "second 2" }, received);
            events.Update();
            // Update emptied the queue, so a second Update delivers nothing.
            Assert.Equal(4, received.Count);
            events.RemoveAllMPEventHandlerOfObj(first);
            events.AddNewEvent((MPETypes)1);
            events.Update();
            // After the removal only the second target receives type 1.
            Assert.Equal("second 1", received[4]);
            Assert.Equal(5, received.Count);
        }
    }
}
