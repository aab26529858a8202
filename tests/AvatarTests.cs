/*
 * Checks Avatar.Update against a gate, sloped ground, a hedge and a cow. NewAvatar builds an
 * avatar with no keyframes whose last position equals its position, and Update runs one call at a
 * fixed elapsed time of 1/60 s, heading east at the given speed. At full speed the tests expect
 * each update to move the avatar 2 units along X. In the cow test, lives and invulnerability
 * depend on the total time passed in, so the calls must run in the order shown.
 */
using System;
using System.Collections.Generic;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Xunit;

namespace RENRERA.Tests
{
    public class AvatarTests
    {
        static readonly List<Vector3> none = new List<Vector3>();

        static Avatar NewAvatar(Vector3 position)
        {
            Avatar avatar = new Avatar(new CustomAvatarAnimationData { Name = "Run", Length = TimeSpan.FromSeconds(1), Keyframes = new List<Keyframe>() });
            avatar.Position = position;
            // The hedge test expects a blocked step to end where the avatar stood before it, so
            // the earlier position starts at the same point as the current one.
            avatar.lastPosition = position;
            return avatar;
        }

        /// <summary>
        /// One update of a local avatar running east (direction pi/2) at full speed, unless told otherwise.
        /// </summary>
        static void Update(Avatar avatar, float totalTime, HeightMapInfo ground, bool gateOpen, List<Vector3> hedges, List<Vector3> cows,
            float speed = 1, bool remote = false)
        {
            // The total time is given twice, once inside GameTime and once as a separate argument,
            // and both take the same value.
            avatar.Update(new GameTime(TimeSpan.FromSeconds(totalTime), TimeSpan.FromSeconds(1 / 60.0)), totalTime, null, "Guest", true,
                ground, MathHelper.PiOver2, speed, hedges, gateOpen, cows, remote, null);
        }

        [Fact]
        public void AClosedGateHoldsTheAvatarAtX1165AndAnOpenOneLetsItThrough()
        {
            Avatar avatar = NewAvatar(new Vector3(1160, -250, -500));

            // At 2 units an update, five updates from 1160 would reach 1170, so a result of 1165
            // means a closed gate stops X there. The next update with the gate open takes it to
            // 1165 + 2 = 1167.
            for (int i = 0; i < 5; i++)
                Update(avatar, i, Driver.FlatGround(), false, none, none);
            Assert.Equal(1165, avatar.Position.X);

            Update(avatar, 5, Driver.FlatGround(), true, none, none);
            Assert.Equal(1167, avatar.Position.X, 3);
        }

        [Fact]
        public void TheAvatarStandsOnTheGroundAndAHedgeUndoesItsStep()
        {
            // Height runs from -300 at X = -2000 to -200 at X = 2000, so at X = 2 the ground is
            // -300 + 100 × 2002 / 4000 = -249.95.
            HeightMapInfo slope = new HeightMapInfo(new float[,] { { -300, -300 }, { -200, -200 } }, 4000);
            Avatar avatar = NewAvatar(new Vector3(0, 0, -500));

            Update(avatar, 0, slope, false, none, none);
            Assert.Equal(2, avatar.Position.X, 3);
            Assert.Equal(-249.95f, avatar.Position.Y, 3);

            // The hedge stands 12 units east of the avatar at X = 2, and the step that would reach
            // X = 4 is undone.
            Update(avatar, 1, slope, false, new List<Vector3> { new Vector3(14, -250, -500) }, none);
            Assert.Equal(2, avatar.Position.X, 3);
        }

        [Fact]
        public void ACowsTouchCostsOneLifeAndThenTheAvatarIsSafeForThreeSeconds()
        {
            Avatar avatar = NewAvatar(new Vector3(100, -250, -500));
            List<Vector3> cow = new List<Vector3> { new Vector3(102, -250, -500) };

            // A remote avatar standing 2 units from the cow loses no life. Speed 0 keeps the
            // avatar where it is for every call in this test.
            Update(avatar, 10, Driver.FlatGround(), false, none, cow, speed: 0, remote: true);
            Assert.False(avatar.liveLost);

            Update(avatar, 10, Driver.FlatGround(), false, none, cow, speed: 0);
            Assert.True(avatar.liveLost);
            Assert.True(avatar.invulnerable);

            // liveLost is cleared by hand so that a later hit can be seen. A touch 2.9 s after the
            // hit costs nothing, invulnerability has ended 3.1 s after it, and a touch at 3.2 s
            // costs a life again.
            avatar.liveLost = false;
            Update(avatar, 12.9f, Driver.FlatGround(), false, none, cow, speed: 0);
            Assert.False(avatar.liveLost);
            Update(avatar, 13.1f, Driver.FlatGround(), false, none, none, speed: 0);
            Assert.False(avatar.invulnerable);
            Update(avatar, 13.2f, Driver.FlatGround(), false, none, cow, speed: 0);
            Assert.True(avatar.liveLost);
        }
    }
}
