/*
 * Level is driven on its own here, without Game1. A small map is loaded, Update is called with
 * hand-made times and avatar boxes, and the tests read the level's public fields for bottles,
 * gate, completion, failure and the timer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace RENRERA.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// A box far from the map, used for avatars that should touch nothing.
        /// </summary>
        static readonly BoundingBox far = new BoundingBox(new Vector3(-5000), new Vector3(-4990));

        /// <summary>
        /// Level 1 from a 4 by 3 map: one bottle at pixel (1, 0), a hedge, a cow and the gate's row, 2.
        /// </summary>
        static Level LoadLevel()
        {
            Level level = new Level();
            // Each tuple is x, y and colour. The two green pixels, (1, 0) and (3, 0), give the two
            // bottles found below at X 20 and 60, 20 units a pixel.
            level.level1Map = Driver.Map(4, 3, (1, 0, new Color(0, 200, 0)), (2, 1, new Color(200, 200, 0)),
                (3, 2, new Color(200, 0, 0)), (0, 2, new Color(0, 0, 200)), (3, 0, new Color(0, 90, 0)));
            level.LoadLevel(Driver.FlatGround());
            return level;
        }

        static BoundingBox At(Vector3 position)
        {
            // A 10 by 50 by 10 box standing on the position, the size these tests use for an
            // avatar.
            return new BoundingBox(position + new Vector3(-5, 0, -5), position + new Vector3(5, 50, 5));
        }

        static void Update(Level level, float totalTime, bool playing1, int lives1, BoundingBox avatar1, bool localGame = true,
            BoundingBox? avatar2 = null, Vector3? position1 = null)
        {
            // Elapsed time is always 0.5 seconds whatever totalTime is, so the timer drops 0.5 per
            // call. Only the first player's playing flag, lives, box and position vary; the second
            // box defaults to far and the rest are fixed.
            level.Update(new GameTime(System.TimeSpan.FromSeconds(totalTime), System.TimeSpan.FromSeconds(0.5)), totalTime,
                playing1, false, false, false, lives1, 3, 3, 3, position1 ?? Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero,
                avatar1, avatar2 ?? far, far, far, localGame);
        }

        [Fact]
        public void TheMapsGreenPixelsAreBottlesOnTheGroundAndItsBluePixelMarksTheGatesRow()
        {
            Level level = LoadLevel();

            Assert.Equal(new List<Vector3> { new Vector3(20, -245, -210), new Vector3(60, -245, -210) }, level.bottlePositions);
            Assert.Equal(new Vector3(1180, -250, -177), level.gatePosition);
            Assert.Equal(new List<bool> { false, false }, level.bottleHit);
            // The timer starts at 120 seconds.
            Assert.Equal(120, level.timeRemaining);
            Assert.Equal(new Vector3(50, -250, -350), level.avatarStartPosition);
        }

        [Fact]
        public void ABottleGoesToThePlayingAvatarThatTouchesIt()
        {
            Level level = LoadLevel();

            // Touching does nothing while the first player is not playing. In a local game the
            // second avatar's touch does nothing either, because its player is not playing.
            Update(level, 0, false, 3, At(level.bottlePositions[0]));
            Assert.False(level.bottleHit[0]);
            Update(level, 0, true, 3, far, avatar2: At(level.bottlePositions[0]));
            Assert.False(level.bottleHit[0]);

            Update(level, 0, true, 3, At(level.bottlePositions[0]));
            Assert.True(level.bottleHit[0]);
            Assert.Equal(1, level.bottleAvatarNo);
            Assert.True(level.bottleCollectedEvent);
            Assert.Equal(1, level.bottleRemaining);
            // bottleCollectedEvent is set for one update only.
            Update(level, 0, true, 3, far);
            Assert.False(level.bottleCollectedEvent);

            // With localGame false, the first avatar takes the second bottle even though playing1
            // is false.
            Update(level, 0, false, 3, At(level.bottlePositions[1]), localGame: false);
            Assert.True(level.bottleHit[1]);
        }

        [Fact]
        public void TheGateOpensOnceEveryBottleIsTakenAndTheLevelIsCompletePastIt()
        {
            Level level = LoadLevel();
            level.bottleHit[0] = true;
            level.bottleHit[1] = true;

            // X 1190 is short of where the level completes and 1201 is past it. Like the bottle
            // event, gateOpenEvent lasts one update.
            Update(level, 10, true, 3, far, position1: new Vector3(1190, -250, -200));
            Assert.True(level.gateOpen);
            Assert.True(level.gateOpenEvent);
            Assert.False(level.completed);
            Update(level, 10.5f, true, 3, far, position1: new Vector3(1201, -250, -200));
            Assert.False(level.gateOpenEvent);
            Assert.True(level.completed);
            // levelCompleted is indexed from 0, so level 1 is entry 0, and finish only comes
            // later, by 13.6.
            Assert.True(level.levelCompleted[0]);
            Assert.False(level.finish);

            Update(level, 13.6f, true, 3, far);
            Assert.True(level.finish);
            Assert.False(level.failed);
        }

        [Fact]
        public void TheLevelFailsWhenNoPlayingAvatarHasALifeLeftOrTheTimeRunsOut()
        {
            Level level = LoadLevel();
            // A playing player with no lives fails the level at once, and finishTime keeps that
            // time, 10. finish is still false 2 seconds later and true 3.5 seconds later.
            Update(level, 10, true, 0, far);
            Assert.True(level.failed);
            Assert.Equal(10, level.finishTime);
            Update(level, 12, true, 0, far);
            Assert.False(level.finish);
            Update(level, 13.5f, true, 0, far);
            Assert.True(level.finish);

            level = LoadLevel();
            // With no time left the level fails even with lives to spare.
            level.timeRemaining = 0;
            Update(level, 10, true, 3, far);
            Assert.True(level.failed);
        }

        [Fact]
        public void TheTimerRunsFromThreeSecondsAfterTheStartUntilTheLevelIsComplete()
        {
            Level level = LoadLevel();

            // The first update, at 20, starts the count. At 22.5 the timer is still full, and at
            // 23.5 it has lost one 0.5 step.
            Update(level, 20, true, 3, far);
            Update(level, 22.5f, true, 3, far);
            Assert.Equal(120, level.timeRemaining);
            Update(level, 23.5f, true, 3, far);
            Assert.Equal(119.5f, level.timeRemaining);

            level.bottleHit[0] = true;
            level.bottleHit[1] = true;
            // Taking every bottle does not stop the timer, but completing the level does, holding
            // it at 119.
            Update(level, 24, true, 3, far);
            Assert.Equal(119, level.timeRemaining);
            Update(level, 24.5f, true, 3, far, position1: new Vector3(1201, -250, -200));
            Assert.Equal(119, level.timeRemaining);
        }
    }
}
