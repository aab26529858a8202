/*
 * Runs Camera.Update 2000 times, with total times 0 to 1999, so that the camera reaches the place
 * it is moving to, and then expects Position and Target to be within 0.5 units of that place. With
 * one player and an asked distance d, the camera sits at (x, 40 + 1600d, 150 − 150d) relative to
 * the player's X. With two players, their distance apart divided by 1200 takes the place of d.
 * When the level is complete the camera views the gate; when it fails, the camera holds still.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace RENRERA.Tests
{
    public class CameraTests
    {
        static readonly Vector3 gate = new Vector3(1180, -250, -500);

        /// <summary>
        /// Enough updates for the camera to settle where it is heading.
        /// </summary>
        static Camera Settle(Camera camera, bool playing2, float distanceAsked, Vector3 player1, Vector3 player2,
            bool completed = false, bool failed = false)
        {
            for (int i = 0; i < 2000; i++)
                camera.Update(i, true, playing2, false, false, distanceAsked, 3, 3, 3, 3, player1, player2, Vector3.Zero, Vector3.Zero,
                    null, completed, failed, gate);
            return camera;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.5f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void OnePlayerIsWatchedFromTheDistanceThePlayerAsksFor()
        {
            // Player 2 at X 900 has no effect, because playing2 is false.
            Camera camera = Settle(new Camera(), false, 0, new Vector3(500, -250, -600), new Vector3(900, -250, -600));
            Near(new Vector3(500, 40, 150), camera.Position);
            Near(new Vector3(500, -250, -600), camera.Target);

            Settle(camera, false, 0.5f, new Vector3(500, -250, -600), Vector3.Zero);
            // With d = 0.5, Y = 40 + 800 = 840 and Z = 150 − 75 = 75.
            Near(new Vector3(500, 840, 75), camera.Position);
        }

        [Fact]
        public void SeveralPlayersAreWatchedFromBetweenThemAndHigherTheFartherApartTheyAre()
        {
            // The players are √(600² + 200²) ≈ 632.46 apart, giving 0.527 in place of the asked
            // 0.5. The camera ends near (500, 883.3, 70.9), looking at their midpoint (500, -250,
            // -500).
            Camera camera = Settle(new Camera(), true, 0.5f, new Vector3(200, -250, -600), new Vector3(800, -250, -400));

            Near(new Vector3(500, 40 + 1600 * Vector3.Distance(new Vector3(200, 0, -600), new Vector3(800, 0, -400)) / 1200,
                150 - 150 * Vector3.Distance(new Vector3(200, 0, -600), new Vector3(800, 0, -400)) / 1200), camera.Position);
            Near(new Vector3(500, -250, -500), camera.Target);
        }

        [Fact]
        public void TheCameraTurnsToTheGateWhenTheLevelIsCompleteAndStaysPutWhenItFails()
        {
            Camera camera = Settle(new Camera(), false, 0, new Vector3(500, -250, -600), Vector3.Zero, completed: true);
            Near(gate + new Vector3(200, 40, 50), camera.Position);
            Near(gate + new Vector3(0, 0, 50), camera.Target);

            Vector3 before = camera.Position;
            Settle(camera, false, 0, new Vector3(100, -250, -300), Vector3.Zero, failed: true);
            // Exact equality here: failing stops the camera outright, even though player 1 has
            // moved.
            Assert.Equal(before, camera.Position);
        }
    }
}
