/*
 * Tests the grid and path rules directly on mainGameItem, cPlayerInfo and cPathInfo, without the
 * harness or a running scene. A cell is built from an object type and a grid point. A player's
 * path is a list of cPathInfo steps, each with a point, the type of the cell stepped on and the
 * slide direction that led there; the first step has neither. The path tests append steps by hand
 * and then query teleporter sources, backing up, keys and enabling across reset cells. This pins
 * down which steps each query looks at.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The cell and path rules the slides rest on (mainGameItem, cPlayerInfo, cPathInfo).
    public class SlideRuleTests
    {
        /// <summary>
        /// The point defaults to (0,0); for the per-cell rules only the type matters.
        /// </summary>
        static mainGameItem Cell(eObjectType type, float x = 0, float y = 0)
        {
            return new mainGameItem { mObjectType = type, dPoint = new Vector2(x, y) };
        }

        [Fact]
        public void EdgesStopOnlyTowardTheirSide()
        {
            // A corner flags two edges; checkIsEdge is true only toward a flagged side, and
            // nullVector never counts.
            mainGameItem corner = new mainGameItem { isLeftEdge = true, isUpEdge = true };
            Assert.True(corner.checkIsEdge(slideVector.left));
            Assert.True(corner.checkIsEdge(slideVector.up));
            Assert.False(corner.checkIsEdge(slideVector.right));
            Assert.False(corner.checkIsEdge(slideVector.down));
            Assert.False(corner.checkIsEdge(slideVector.nullVector));
        }

        [Fact]
        public void BlocksAreGrassSeaAndClosedLocks()
        {
            // Grass, sea and a closed lock block a slide; an opened lock, trap, key, teleporter
            // and empty cell do not. The type name serves as the failure message.
            foreach (eObjectType type in new[] { eObjectType.eOT_BLOCK, eObjectType.eOT_BLOCK4, eObjectType.eOT_BLOCK_SEA1, eObjectType.eOT_BLOCK_SEA2, eObjectType.eOT_LOCK_BLOCK })
                Assert.True(Cell(type).checkIsBeBlock(), type.ToString());
            foreach (eObjectType type in new[] { eObjectType.eOT_LOCK_BLOCK_OPEN, eObjectType.eOT_TRAP, eObjectType.eOT_KEY, eObjectType.eOT_TRANSFER1, eObjectType.eOT_NULL })
                Assert.False(Cell(type).checkIsBeBlock(), type.ToString());
        }

        [Fact]
        public void TurnArrowsGiveTheirDirectionOthersNone()
        {
            // Each turn arrow yields its own direction; any other type, even a stop cell, yields
            // nullVector.
            Assert.Equal(slideVector.up, Cell(eObjectType.eOT_TRUN_UP).getTrunVec());
            Assert.Equal(slideVector.down, Cell(eObjectType.eOT_TRUN_DOWN).getTrunVec());
            Assert.Equal(slideVector.left, Cell(eObjectType.eOT_TRUN_LEFT).getTrunVec());
            Assert.Equal(slideVector.right, Cell(eObjectType.eOT_TRUN_RIGHT).getTrunVec());
            Assert.Equal(slideVector.nullVector, Cell(eObjectType.eOT_STOP).getTrunVec());
        }

        [Fact]
        public void TeleporterSourceIsTheFirstEnabledStepOfItsType()
        {
            cPlayerInfo player = new cPlayerInfo();
            mainGameItem a = Cell(eObjectType.eOT_TRANSFER1, 1, 0);
            mainGameItem b = Cell(eObjectType.eOT_TRANSFER1, 5, 3);
            // No step of that type yet: any pad is a source; other cells never are.
            Assert.True(player.isTransferSrc(b));
            Assert.False(player.isTransferSrc(Cell(eObjectType.eOT_NULL)));
            // The path runs start, pad a, pad b, both pads entered moving right. Pad a holds the
            // first enabled step of that type and is the source; b is not.
            player.mPlayerPath.Add(new cPathInfo(new Vector2(0, 0)));
            player.mPlayerPath.Add(new cPathInfo(a.dPoint, eObjectType.eOT_TRANSFER1, slideVector.right));
            player.mPlayerPath.Add(new cPathInfo(b.dPoint, eObjectType.eOT_TRANSFER1, slideVector.right));
            Assert.True(player.isTransferSrc(a));
            Assert.False(player.isTransferSrc(b));
            // Once the entry step is disabled (a reset cell), the pair's first enabled step counts.
            player.mPlayerPath[1].mIsEnable = false;
            Assert.True(player.isTransferSrc(b));
        }

        [Fact]
        public void PathBackIsTheOppositeOfTheLastMove()
        {
            cPlayerInfo player = new cPlayerInfo();
            player.mPlayerPath.Add(new cPathInfo(new Vector2(0, 0)));
            // With only the starting step there is no last move, so no direction leads back and
            // the back vector is nullVector.
            Assert.False(player.isPathBack(slideVector.left));
            Assert.Equal(slideVector.nullVector, player.getVecInBack());
            player.mPlayerPath.Add(new cPathInfo(new Vector2(1, 0), eObjectType.eOT_NULL, slideVector.right));
            // After a move right, left reverses it; after a further move down, the way back
            // becomes up, so only the last step counts.
            Assert.True(player.isPathBack(slideVector.left));
            Assert.False(player.isPathBack(slideVector.right));
            Assert.Equal(slideVector.left, player.getVecInBack());
            player.mPlayerPath.Add(new cPathInfo(new Vector2(1, 1), eObjectType.eOT_NULL, slideVector.down));
            Assert.Equal(slideVector.up, player.getVecInBack());
        }

        [Fact]
        public void KeyInPathOnlyWhenItIsTheOneKeyStep()
        {
            cPlayerInfo player = new cPlayerInfo();
            Vector2 key = new Vector2(3, 2);
            player.mPlayerPath.Add(new cPathInfo(new Vector2(0, 2)));
            player.mPlayerPath.Add(new cPathInfo(key, eObjectType.eOT_KEY, slideVector.right));
            // With one key step on the path, the key's point is found and a point without a key is
            // not.
            Assert.True(player.isLastKeyInPath(key));
            Assert.False(player.isLastKeyInPath(new Vector2(0, 2)));
            // Passing the key a second time: backing off one of them keeps the key.
            player.mPlayerPath.Add(new cPathInfo(key, eObjectType.eOT_KEY_HAVE, slideVector.left));
            // The second pass leaves the point with more than one key step, so it is no longer the
            // single key step.
            Assert.False(player.isLastKeyInPath(key));
        }

        [Fact]
        public void ResetDisablesThePathAndRewindingRestoresItUpToTheEarlierReset()
        {
            cPlayerInfo player = new cPlayerInfo();
            player.mPlayerPath.Add(new cPathInfo(new Vector2(0, 0)));
            player.mPlayerPath.Add(new cPathInfo(new Vector2(1, 0), eObjectType.eOT_RESET, slideVector.right));
            player.mPlayerPath.Add(new cPathInfo(new Vector2(2, 0), eObjectType.eOT_NULL, slideVector.right));
            player.mPlayerPath.Add(new cPathInfo(new Vector2(3, 0), eObjectType.eOT_RESET, slideVector.right));
            // Disabling from the end leaves only the last step in the path, the reset cell at
            // (3,0); (0,0) and (2,0) drop out.
            player.setEnable(false);
            Assert.False(player.isInPath(new Vector2(0, 0)));
            Assert.False(player.isInPath(new Vector2(2, 0)));
            Assert.True(player.isInPath(new Vector2(3, 0)));
            // Back through the last reset: re-enabled down to the earlier reset, not past it.
            player.setEnable(true);
            // Enabling brings back (2,0) but stops at the earlier reset at (1,0), which stays out
            // along with everything before it.
            Assert.True(player.isInPath(new Vector2(2, 0)));
            Assert.False(player.isInPath(new Vector2(1, 0)));
            Assert.False(player.isInPath(new Vector2(0, 0)));
        }

        [Fact]
        public void PathNodesMarkTheGoAndComeSides()
        {
            // The five-slot mPathNode array is compared whole. One plain go right and come from up
            // leave ones in slots 2 and 4. A second go right with true adds nothing, while the
            // help come from the left raises slot 4 to 2.
            cPathInfo node = new cPathInfo(new Vector2(2, 2));
            node.addGoPathNode(slideVector.right, false);
            node.addComePathNode(slideVector.up, false);
            Assert.Equal(new uint[] { 0, 0, 1, 0, 1 }, node.mPathNode);
            node.addGoPathNode(slideVector.right, true);
            node.addHelpComePathNode(slideVector.left);
            Assert.Equal(new uint[] { 0, 0, 1, 0, 2 }, node.mPathNode);
        }
    }
}
