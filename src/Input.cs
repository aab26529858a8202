/*
 * Turns the left stick into a movement amount and facing angle for the avatar, and the triggers
 * into a clamped camera distance, kept in public fields that the caller reads after each Update.
 * Movement is forced to zero when controlAvatar is false, while the camera distance still follows
 * the triggers.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System;

namespace RENRERA
{
    class Input
    {
        // Input variables
        public float AvatarMovementChange;
        public float AvatarDirection;
        public float CameraDistance;

        /// <summary>
        /// Constructor
        /// </summary>
        public Input()
        {
            AvatarMovementChange = 0.0f;
            AvatarDirection = 0.0f;
            CameraDistance = 0.0f;
        }

        // Updates the input for the player
        public void Update(GamePadState gamePadState, GamePadState lastGamePadState, KeyboardState keyboardState, KeyboardState lastKeyboardState, bool controlAvatar)
        {
            if (controlAvatar)
            {
                AvatarMovementChange = 0;

                // Stick offsets within 0.05 on both axes count as no movement, so small stick
                // drift does not move the avatar.
                if ( gamePadState.ThumbSticks.Left.X < -0.05 || gamePadState.ThumbSticks.Left.X > 0.05 ||
                     gamePadState.ThumbSticks.Left.Y < -0.05 || gamePadState.ThumbSticks.Left.Y > 0.05 )
                {
                    // The movement amount is the stick's length; for example, (0.6, 0.8) gives
                    // 1.0.
                    AvatarMovementChange = (float)(Math.Sqrt(gamePadState.ThumbSticks.Left.X * gamePadState.ThumbSticks.Left.X +
                                                             gamePadState.ThumbSticks.Left.Y * gamePadState.ThumbSticks.Left.Y));

                    if (AvatarMovementChange < 0) { AvatarMovementChange *= -1; }
                        // The angle is Atan2 of Y over X plus 90 degrees: stick right (1, 0) gives
                        // pi/2 and stick up (0, 1) gives pi. AvatarDirection is set only here, so
                        // a released stick keeps the last direction.
                        AvatarDirection = (float)Math.Atan2(gamePadState.ThumbSticks.Left.Y, gamePadState.ThumbSticks.Left.X) + MathHelper.ToRadians(90);
                }
                else
                {
                    AvatarMovementChange = 0.0f;
                }
            }
            else
            {
                AvatarMovementChange = 0.0f;
            }

            // Each trigger above 0.1 moves the distance by 0.01 per call, so holding both triggers
            // cancels out.
            if (gamePadState.Triggers.Left > 0.1f)
                CameraDistance += 0.01f;
            if (gamePadState.Triggers.Right > 0.1f)
                CameraDistance -= 0.01f;

            // The distance is clamped to the range 0 through 0.7, so from zero the left trigger
            // reaches the limit after 70 updates.
            CameraDistance = MathHelper.Max(0.0f, MathHelper.Min(0.7f, CameraDistance));
        }

        /// <summary>
        /// Returns all three values to the zeros set by the constructor.
        /// </summary>
        public void UpdateReset()
        {
            AvatarMovementChange = 0.0f;
            AvatarDirection = 0.0f;
            CameraDistance = 0.0f;
        }
    }
}
