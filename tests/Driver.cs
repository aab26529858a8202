/*
 * Runs a Game1 frame by frame, as the program runs it, with the pad stand-in's keys given by the
 * test, and reads and writes the game's private fields by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENRERA.Tests
{
    sealed class Driver : IDisposable
    {
        // The pad stand-in's keys: pad One's buttons, and pad Two's.
        public const Keys A = Keys.Space, B = Keys.Back, Start = Keys.Enter, Back = Keys.Escape;
        public const Keys Up = Keys.Up, Down = Keys.Down, Right = Keys.Right, StickRight = Keys.D, Unplug = Keys.F12;
        public const Keys PadTwoA = Keys.R, PadTwoStart = Keys.D5;

        // Every game made stays open, and referenced, until the tests end (see Dispose).
        static readonly List<Microsoft.Xna.Framework.Game> games = new List<Microsoft.Xna.Framework.Game>();
        static Game1 sharedGame;

        public readonly Game1 Game;
        readonly HashSet<Keys> held = new HashSet<Keys>();

        static Driver()
        {
            UseFreshStorage();
        }

        /// <summary>
        /// A game as a player starts it; fullGame switches the trial stand-in to paid, as only tests may.
        /// </summary>
        public Driver(bool fullGame = false)
        {
            Guide.IsTrialMode = !fullGame;
            GamePad.ReadKeyboard = () => new KeyboardState(new List<Keys>(held).ToArray());
            Game = KeepOpen(new Game1());
            Game.IsFixedTimeStep = false;
            Frames(3);
        }

        /// <summary>
        /// Points the storage device at an empty folder of its own.
        /// </summary>
        public static void UseFreshStorage()
        {
            string folder = Path.Combine(Path.GetTempPath(), "renrera-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        /// <summary>
        /// A game kept for its graphics device, for the tests that need textures or its content.
        /// </summary>
        public static Game1 SharedGame
        {
            get
            {
                if (sharedGame == null)
                {
                    sharedGame = KeepOpen(new Game1());
                    NetworkSession.InviteAccepted -= sharedGame.InviteAcceptedEventHandler;
                    sharedGame.RunOneFrame();
                }
                return sharedGame;
            }
        }

        /// <summary>
        /// A level map: black, but for the pixels given.
        /// </summary>
        public static Texture2D Map(int width, int height, params (int X, int Y, Color Color)[] pixels)
        {
            Color[] data = new Color[width * height];
            for (int i = 0; i < data.Length; i++)
                data[i] = Color.Black;
            foreach (var pixel in pixels)
                data[pixel.X + pixel.Y * width] = pixel.Color;
            Texture2D map = new Texture2D(SharedGame.GraphicsDevice, width, height);
            map.SetData(data);
            return map;
        }

        /// <summary>
        /// Flat ground at the height the game places everything, 4000 units across.
        /// </summary>
        public static HeightMapInfo FlatGround()
        {
            return new HeightMapInfo(new float[,] { { -250, -250 }, { -250, -250 } }, 4000);
        }

        public Game1.GameState State { get { return Get<Game1.GameState>("gameState"); } }
        public Player Player { get { return Get<Player>("player"); } }
        public Level Level { get { return Get<Level>("level"); } }
        public Avatar Avatar { get { return Get<Avatar>("avatar1"); } }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Lets the screen's fade-in end, then holds a key for some frames and lets it go.
        /// </summary>
        public void Press(Keys key, int frames = 1)
        {
            Set("fadeIn", (byte)0);
            Set("fadeInDelay", 0f);
            held.Add(key);
            Frames(frames);
            held.Remove(key);
            Frames(1);
        }

        public void Wait(float seconds)
        {
            Set("totalTime", Get<float>("totalTime") + seconds);
        }

        public void ToMainMenu()
        {
            Wait(2);
            Press(Start);
        }

        /// <summary>
        /// From the start screen into Solo play of level 1.
        /// </summary>
        public void PlaySolo()
        {
            ToMainMenu();
            Press(A);
            Press(A);
            Frames(1);
        }

        public T Get<T>(string field)
        {
            return (T)Field(Game, field).GetValue(Game);
        }

        public void Set(string field, object value)
        {
            Field(Game, field).SetValue(Game, value);
        }

        public static FieldInfo Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// Games are never disposed here, by Dispose or by their finalizers: MonoGame's Dispose
        /// quits SDL, and Mesa crashes now and then when a later game in the process starts it again.
        /// </summary>
        public static T KeepOpen<T>(T game) where T : Microsoft.Xna.Framework.Game
        {
            games.Add(game);
            return game;
        }

        /// <summary>
        /// Ends the game's part in the tests, leaving its window open (see KeepOpen).
        /// </summary>
        public void Dispose()
        {
            NetworkSession.InviteAccepted -= Game.InviteAcceptedEventHandler;
            Networking networking = Get<Networking>("networking");
            if (networking.networkSession != null)
                networking.networkSession.Dispose();
            Game.Content.Unload();
            Guide.IsTrialMode = true;
            GamePad.ReadKeyboard = Keyboard.GetState;
        }
    }
}
