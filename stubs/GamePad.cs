/*
 * Stand-in for the Xbox 360 controllers, a device this machine does not have (MonoGame's own
 * GamePad reports every pad disconnected here). It sits in the game's namespace, so the game's
 * GamePad.GetState and GamePad.SetVibration calls reach it. Four pads, all connected, are driven
 * by the keyboard:
 *   Pad One:   left stick W A S D, D-pad arrow keys, A Space, B Backspace, X X, Y Y,
 *              Start Enter, Back Escape, left trigger Q, right trigger E.
 *   Pad Two:   left stick T F G H, A R, Start 5.
 *   Pad Three: left stick I J K L, A U, Start 8.
 *   Pad Four:  left stick Home Delete End PageDown, A Insert, Start PageUp.
 *   F12 unplugs pad One, and plugs it back in.
 * Where the game reads a key itself (arrows, Enter, Escape), the pad control on that key means the
 * same there. Rumble set by SetVibration is kept per pad; there is no motor to run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace RENRERA
{
    static class GamePad
    {
        // Per pad: stick up, left, down, right, then A and Start.
        static readonly Keys[][] padKeys =
        {
            new[] { Keys.W, Keys.A, Keys.S, Keys.D, Keys.Space, Keys.Enter },
            new[] { Keys.T, Keys.F, Keys.G, Keys.H, Keys.R, Keys.D5 },
            new[] { Keys.I, Keys.J, Keys.K, Keys.L, Keys.U, Keys.D8 },
            new[] { Keys.Home, Keys.Delete, Keys.End, Keys.PageDown, Keys.Insert, Keys.PageUp },
        };

        /// <summary>
        /// Where the pads read the keyboard from.
        /// </summary>
        internal static Func<KeyboardState> ReadKeyboard = Keyboard.GetState;

        internal static readonly Vector2[] Rumble = new Vector2[4];

        static bool padOneUnplugged;
        static bool unplugKeyDown;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            KeyboardState keys = ReadKeyboard();
            if (keys.IsKeyDown(Keys.F12) && !unplugKeyDown)
                padOneUnplugged = !padOneUnplugged;
            unplugKeyDown = keys.IsKeyDown(Keys.F12);

            if (playerIndex == PlayerIndex.One && padOneUnplugged)
                return new GamePadState();

            Keys[] pad = padKeys[(int)playerIndex];
            Vector2 stick = new Vector2(Axis(keys, pad[3], pad[1]), Axis(keys, pad[0], pad[2]));
            Buttons buttons = 0;
            if (keys.IsKeyDown(pad[4])) buttons |= Buttons.A;
            if (keys.IsKeyDown(pad[5])) buttons |= Buttons.Start;
            if (playerIndex != PlayerIndex.One)
                return new GamePadState(new GamePadThumbSticks(stick, Vector2.Zero), new GamePadTriggers(0, 0), new GamePadButtons(buttons), new GamePadDPad());

            if (keys.IsKeyDown(Keys.Back)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;
            GamePadDPad dPad = new GamePadDPad(State(keys, Keys.Up), State(keys, Keys.Down), State(keys, Keys.Left), State(keys, Keys.Right));
            GamePadTriggers triggers = new GamePadTriggers(keys.IsKeyDown(Keys.Q) ? 1 : 0, keys.IsKeyDown(Keys.E) ? 1 : 0);
            return new GamePadState(new GamePadThumbSticks(stick, Vector2.Zero), triggers, new GamePadButtons(buttons), dPad);
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Rumble[(int)playerIndex] = new Vector2(leftMotor, rightMotor);
            return true;
        }

        static float Axis(KeyboardState keys, Keys positive, Keys negative)
        {
            return (keys.IsKeyDown(positive) ? 1 : 0) - (keys.IsKeyDown(negative) ? 1 : 0);
        }

        static ButtonState State(KeyboardState keys, Keys key)
        {
            return keys.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
