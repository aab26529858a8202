/*
 * Feeds Input.Update the same pad state as both the current and the previous state, with empty
 * keyboards, and reads the movement, direction and camera distance that result.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RENRERA.Tests
{
    public class InputTests
    {
        static GamePadState Pad(Vector2 stick, float leftTrigger = 0, float rightTrigger = 0)
        {
            return new GamePadState(new GamePadThumbSticks(stick, Vector2.Zero), new GamePadTriggers(leftTrigger, rightTrigger),
                new GamePadButtons(0), new GamePadDPad());
        }

        static void Update(Input input, GamePadState pad, bool controlAvatar = true)
        {
            input.Update(pad, pad, new KeyboardState(), new KeyboardState(), controlAvatar);
        }

        [Fact]
        public void TheLeftStickGivesDirectionAndSpeedOutsideItsDeadZone()
        {
            Input input = new Input();

            // The stick (0.6, 0.8) has length 1, so the movement is 1. Its direction is atan2(0.8,
            // 0.6) + π/2 ≈ 0.927 + 1.571 ≈ 2.498.
            Update(input, Pad(new Vector2(0.6f, 0.8f)));
            Assert.Equal(1, input.AvatarMovementChange, 5);
            Assert.Equal(System.Math.Atan2(0.8, 0.6) + MathHelper.PiOver2, input.AvatarDirection, 5);

            float direction = input.AvatarDirection;
            // (0.04, -0.03) has length 0.05 and falls inside the dead zone. Movement drops to 0,
            // and the last direction is kept.
            Update(input, Pad(new Vector2(0.04f, -0.03f)));
            Assert.Equal(0, input.AvatarMovementChange);
            Assert.Equal(direction, input.AvatarDirection);

            // With controlAvatar false, even a full push of the stick gives no movement.
            Update(input, Pad(new Vector2(1, 0)), controlAvatar: false);
            Assert.Equal(0, input.AvatarMovementChange);
        }

        [Fact]
        public void TheTriggersMoveTheCameraDistanceWithinNoughtTo0Point7()
        {
            Input input = new Input();

            // A full left trigger adds 0.01 each update. After 101 updates the distance would be
            // 1.01, but it stops at 0.7. A hundred updates of the right trigger then bring it down
            // to 0 and no lower.
            Update(input, Pad(Vector2.Zero, leftTrigger: 1));
            Assert.Equal(0.01f, input.CameraDistance, 5);
            for (int i = 0; i < 100; i++)
                Update(input, Pad(Vector2.Zero, leftTrigger: 1));
            Assert.Equal(0.7f, input.CameraDistance, 5);

            for (int i = 0; i < 100; i++)
                Update(input, Pad(Vector2.Zero, rightTrigger: 1));
            Assert.Equal(0, input.CameraDistance);
        }
    }
}
