/*
 * Checks how Bovine loads cows from a map, which state a cow picks as player 1 gets nearer or
 * farther, how far a chasing cow turns and moves in one update, and how it is held at X 1150 and
 * stopped by hedges. OneCow loads one cow from a one-pixel map and checks where it starts. Near
 * runs one Update with only player 1 in the game and returns the cow's state. Each cow keeps its
 * state from one update to the next, so the order of the assertions in the first test matters.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace RENRERA.Tests
{
    public class BovineTests
    {
        static readonly List<Vector3> noHedges = new List<Vector3>();

        /// <summary>
        /// One cow, from the red pixel of a 1 by 1 map: it stands at (0, -250, -170), facing +X.
        /// </summary>
        static Bovine OneCow()
        {
            Bovine cows = new Bovine();
            // Driver.Map builds the texture on the shared game's graphics device.
            cows.LoadBovines(Driver.Map(1, 1, (0, 0, new Color(200, 0, 0))), Driver.FlatGround());
            Assert.Equal(new Vector3(0, -250, -170), cows.bovinePositions[0]);
            return cows;
        }

        /// <summary>
        /// An update with player 1 the given distance east of the cow, and the others out of the game.
        /// </summary>
        static Bovine.BovineAiState Near(Bovine cows, float distance, bool playing = true, int lives = 3)
        {
            // Player 1 is the only player whose playing flag can be true; the other three are out,
            // with 3 lives each.
            cows.Update(playing, false, false, false, lives, 3, 3, 3, cows.bovinePositions[0] + new Vector3(distance, 0, 0),
                Vector3.Zero, Vector3.Zero, Vector3.Zero, noHedges, false, false);
            return cows.bovineStates[0];
        }

        [Fact]
        public void ACowChasesANearPlayerIsCaughtUpCloseAndHoldsEachStateALittleLonger()
        {
            Bovine cows = OneCow();

            // A player who is not playing, or who has no lives left, never draws a chase, even
            // from 50 units away.
            Assert.Equal(Bovine.BovineAiState.Wander, Near(cows, 50, playing: false));
            Assert.Equal(Bovine.BovineAiState.Wander, Near(cows, 50, lives: 0));
            // A chase starts somewhere between 145 and 135 units and goes on at 165 but not at
            // 175. bovineChasingEvent is true only on the update where the chase begins.
            Assert.Equal(Bovine.BovineAiState.Wander, Near(cows, 145));
            Assert.False(cows.bovineChasingEvent);
            Assert.Equal(Bovine.BovineAiState.Chasing, Near(cows, 135));
            Assert.True(cows.bovineChasingEvent);
            Assert.Equal(Bovine.BovineAiState.Chasing, Near(cows, 165));
            Assert.False(cows.bovineChasingEvent);
            Assert.Equal(Bovine.BovineAiState.Wander, Near(cows, 175));

            // A cow is caught somewhere between 15 and 5 units, stays caught at 25, and goes back
            // to chasing at 35.
            Assert.Equal(Bovine.BovineAiState.Chasing, Near(cows, 100));
            Assert.Equal(Bovine.BovineAiState.Chasing, Near(cows, 15));
            Assert.Equal(Bovine.BovineAiState.Caught, Near(cows, 5));
            Assert.Equal(Bovine.BovineAiState.Caught, Near(cows, 25));
            Assert.Equal(Bovine.BovineAiState.Chasing, Near(cows, 35));
        }

        [Fact]
        public void AChasingCowTurnsAtMostATenthOfARadianAnUpdateAndRunsAtFullSpeed()
        {
            Bovine cows = OneCow();
            Vector3 start = cows.bovinePositions[0];

            // The player stands 100 units along +Z, a quarter turn from the cow's heading of +X.
            // The cow turns only 0.1 radian, then moves 1.25 units along its new heading: about
            // 1.2438 in X and 0.1248 in Z.
            cows.Update(true, false, false, false, 3, 3, 3, 3, start + new Vector3(0, 0, 100), Vector3.Zero, Vector3.Zero, Vector3.Zero,
                noHedges, false, false);

            Assert.Equal(0.1f, cows.bovineOrientations[0], 5);
            Assert.Equal(1.25f * Math.Cos(0.1), cows.bovinePositions[0].X - start.X, 4);
            Assert.Equal(1.25f * Math.Sin(0.1), cows.bovinePositions[0].Z - start.Z, 4);
        }

        [Fact]
        public void ACowPastX1150IsPutBackOnThatLineAndAHedgeSendsItBack()
        {
            Bovine cows = OneCow();
            // A wandering cow at 1149.8 ends the update at exactly 1150.
            cows.bovinePositions[0] = new Vector3(1149.8f, -250, -170);
            Near(cows, 1000, playing: false);
            Assert.Equal(1150, cows.bovinePositions[0].X);

            cows = OneCow();
            // A hedge 25.3 units ahead leaves the cow on its starting point after the update.
            cows.Update(false, false, false, false, 3, 3, 3, 3, Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero,
                new List<Vector3> { new Vector3(25.3f, -250, -170) }, false, false);
            Assert.Equal(new Vector3(0, -250, -170), cows.bovinePositions[0]);
        }
    }
}
