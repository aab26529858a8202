/*
 * One test for each of the game's jobs that a single game plays out, through Game1 as the program
 * runs it (the networked jobs are in NetworkTests).
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace RENRERA.Tests
{
    public class JobTests
    {
        /// <summary>
        /// What the Guide stand-in writes while the game runs.
        /// </summary>
        static string GuideOutput(Action play)
        {
            // Console.Out is saved and put back in finally, so a failing assertion inside play
            // does not leave later tests writing into this StringWriter.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                play();
            }
            finally
            {
                Console.SetOut(console);
            }
            // All text written during play comes back as one string, and callers check it with
            // Assert.Contains, so other output around the messages does not matter.
            return output.ToString();
        }

        /// <summary>
        /// The left edge of the orange text in a 60 by 30 pixel box of a 1280 pixel wide screen.
        /// </summary>
        static int LeftmostOrange(Color[] screen, int left, int top)
        {
            // Columns are scanned left to right and each column top to bottom, so the first hit is
            // in the leftmost column holding orange. x + y * 1280 is the row-major index. For the
            // box at (160, 237) that means columns 160 to 219 and rows 237 to 266, and -1 comes
            // back when none of them holds orange.
            for (int x = left; x < left + 60; x++)
                for (int y = top; y < top + 30; y++)
                    if (screen[x + y * 1280] == Color.Orange)
                        return x;
            return -1;
        }

        [Fact]
        public void StartOnAPadPicksThatPadAndOpensTheMainMenu()
        {
            using (Driver game = new Driver())
            {
                Assert.Equal(Game1.GameState.StartScreen, game.State);
                Matrix projection = game.Get<Matrix>("projectionMatrix");
                // For a perspective projection M22 / M11 is the aspect ratio, so this checks to
                // three places that the camera uses 1280 by 720, about 1.778.
                Assert.Equal(1280f / 720f, projection.M22 / projection.M11, 3);

                game.Wait(2);
                // Start comes from the second pad, and controllerNo is 2 afterwards, so the pad
                // that presses Start becomes the player's pad.
                game.Press(Driver.PadTwoStart);

                Assert.Equal(Game1.GameState.MainMenu, game.State);
                Assert.Equal(2, game.Player.controllerNo);
            }
        }

        [Fact]
        public void QuitAsksFirstThenNoGoesBackAndYesEndsTheGame()
        {
            using (Driver game = new Driver())
            {
                bool exiting = false;
                // The handler records the exit request, and the last assertion checks it.
                game.Game.Exiting += (sender, e) => exiting = true;
                game.ToMainMenu();

                // From the main menu's starting selection, Up then A reaches the Quit prompt.
                game.Press(Driver.Up);
                game.Press(Driver.A);
                Assert.Equal(Game1.GameState.Quit, game.State);
                // Down then A on the prompt declines and goes back to the main menu.
                game.Press(Driver.Down);
                game.Press(Driver.A);
                Assert.Equal(Game1.GameState.MainMenu, game.State);

                game.Press(Driver.Up);
                game.Press(Driver.A);
                // This time no Down is pressed, so the second A confirms the prompt and raises
                // Exiting.
                game.Press(Driver.A);
                Assert.True(exiting);
            }
        }

        [Fact]
        public void ALockedModeInTrialAsksForTheFullGameAndOffersTheMarketplace()
        {
            // No fullGame argument is given, so the game runs in trial mode, and the messages
            // about the locked mode are read from the console.
            string output = GuideOutput(() =>
            {
                using (Driver game = new Driver())
                {
                    game.ToMainMenu();
                    // A opens mode selection, and Down then A picks the second mode. Trial mode
                    // locks that mode, while the full game opens it as local multiplayer in
                    // LocalMultiplayerJoinsASecondPadAndStartsWithBoth.
                    game.Press(Driver.A);
                    game.Press(Driver.Down);
                    game.Press(Driver.A);
                    game.Frames(2);

                    // The game stays on mode selection instead of starting the locked mode.
                    Assert.Equal(Game1.GameState.ModeSelect, game.State);
                }
            });
            Assert.Contains("Full Game Required: This feature is only available in the full game.", output);
            Assert.Contains("Marketplace: no purchase can be made here", output);
        }

        [Fact]
        public void SoloPlayTakesBottlesLosesALifeToACowOpensTheGateAndCompletesTheLevel()
        {
            using (Driver game = new Driver())
            {
                game.PlaySolo();
                Assert.Equal(Game1.GameState.GameActive, game.State);
                Level level = game.Level;
                Bovine cows = game.Get<Bovine>("bovines");
                // Level 1 has six bottles and two cows, which is why 600 is expected once every
                // bottle is taken.
                Assert.Equal(6, level.bottlePositions.Count);
                Assert.Equal(2, cows.bovinePositions.Count);

                Vector3 start = game.Avatar.Position;
                // Holding the stick right for ten frames moves the avatar about 20 units along X,
                // roughly 2 a frame, and the range leaves room either side.
                game.Press(Driver.StickRight, 10);
                Assert.InRange(game.Avatar.Position.X - start.X, 18, 22);
                // The lens flare is given the same view matrix the game renders with.
                Assert.Equal(game.Get<Matrix>("viewMatrix"), game.Get<LensFlareComponent>("lensFlare").View);

                // Putting the avatar on a bottle's position is enough: one frame later the bottle
                // counts as hit and scores 100.
                game.Avatar.Position = level.bottlePositions[0];
                game.Frames(1);
                Assert.True(level.bottleHit[0]);
                Assert.Equal(100, game.Player.score1);

                // A cow placed on the avatar costs a life, 3 down to 2, and sends the avatar back
                // to the level's start position.
                cows.bovinePositions[0] = game.Avatar.Position;
                game.Frames(1);
                Assert.Equal(2, game.Player.lives1);
                Assert.Equal(level.avatarStartPosition, game.Avatar.Position);

                // Every bottle is visited, the first one again, and the score ends at 600, six
                // times 100. So a taken bottle is not scored twice, and the lost life took no
                // points.
                foreach (Vector3 bottle in level.bottlePositions)
                {
                    game.Avatar.Position = bottle;
                    game.Frames(1);
                }
                Assert.True(level.gateOpen);
                Assert.Equal(600, game.Player.score1);

                // A position 20 units beyond the gate's Z, with the gate already open, completes
                // the level on the next frame.
                game.Avatar.Position = new Vector3(1210, -250, level.gatePosition.Z - 20);
                game.Frames(1);
                Assert.True(level.completed);
            }
        }

        [Fact]
        public void CancellingALevelReturnsToTheMainMenu()
        {
            using (Driver game = new Driver())
            {
                game.PlaySolo();

                // Back asks first, and A on the prompt confirms the cancel.
                game.Press(Driver.Back);
                Assert.Equal(Game1.GameState.LevelCancel, game.State);
                game.Press(Driver.A);

                Assert.Equal(Game1.GameState.MainMenu, game.State);
            }
        }

        [Fact]
        public void ASoloGameOversScoreIsSavedAndLoadedAtTheNextStart()
        {
            // Fresh storage is used first, so the saved table's first row comes from this game.
            Driver.UseFreshStorage();
            string name;
            using (Driver game = new Driver())
            {
                game.PlaySolo();
                name = game.Player.name1;
                game.Player.score1 = 300;
                // With no lives left the level fails on the next frame. The 3.5 seconds waited
                // match the delay between failing and Level.finish shown in LevelTests, and two
                // more frames let the game leave for the main menu.
                game.Player.lives1 = 0;
                game.Frames(1);
                Assert.True(game.Level.failed);
                game.Wait(3.5f);
                game.Frames(2);
                Assert.Equal(Game1.GameState.MainMenu, game.State);
            }

            // A second game reads the scores the first one saved. The solo table's top row holds
            // the player's name and 300, and the multiplayer table is untouched.
            using (Driver game = new Driver())
            {
                HighScores solo = game.Get<HighScores>("soloHighScores");
                Assert.Equal(name, solo.playersNames[0]);
                Assert.Equal(300, solo.playersScores[0]);
                Assert.Equal(0, game.Get<HighScores>("multiHighScores").playersScores[0]);

                game.ToMainMenu();
                // Down then A from the main menu opens the high score screen.
                game.Press(Driver.Down);
                game.Press(Driver.A);
                Assert.Equal(Game1.GameState.Highscores, game.State);
                // Each row's place stands under the first's: no row is shifted by the shadows above.
                Color[] screen = new Color[1280 * 720];
                game.Set("fadeIn", (byte)0);
                // The table is drawn straight into the back buffer and read back as 1280 by 720
                // colours.
                game.Game.DrawHighScores(new GameTime());
                game.Game.GraphicsDevice.GetBackBufferData(screen);
                int firstRow = LeftmostOrange(screen, 160, 237);
                // A positive result shows that orange was found at all, since LeftmostOrange gives
                // -1 otherwise.
                Assert.True(firstRow > 0);
                // The tenth row sits 9 rows of 35 pixels lower, at 552.
                Assert.Equal(firstRow, LeftmostOrange(screen, 160, 237 + 9 * 35));
                game.Press(Driver.Right);
                Assert.Equal(2, game.Get<float>("menuSelection"));
            }
        }

        [Fact]
        public void AGameOverWhoseScoreCannotBeSavedTellsThePlayer()
        {
            string output = GuideOutput(() =>
            {
                using (Driver game = new Driver())
                {
                    game.PlaySolo();
                    // XDG_DATA_HOME is pointed at a file that GetTempFileName has just created, so
                    // no save directory can be made beneath it.
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.GetTempFileName());
                    game.Player.score1 = 300;
                    game.Player.lives1 = 0;
                    game.Frames(1);
                    game.Wait(3.5f);
                    game.Frames(2);
                    // Storage is reset before the assertion, so a failed check here does not leave
                    // later tests with the unwritable location.
                    Driver.UseFreshStorage();
                    Assert.Equal(Game1.GameState.MainMenu, game.State);
                }
            });
            Assert.Contains("Unable To Save High Scores: The high scores could not be saved.", output);
        }

        [Fact]
        public void ACompletedTrialLevelOffersTheFullGameAndTheTrialStays()
        {
            string output = GuideOutput(() =>
            {
                using (Driver game = new Driver())
                {
                    game.PlaySolo();
                    Level level = game.Level;
                    // Every bottle is marked as taken directly, so one frame opens the gate before
                    // the avatar is moved past it.
                    for (int i = 0; i < level.bottleHit.Count; i++)
                        level.bottleHit[i] = true;
                    game.Frames(1);
                    game.Avatar.Position = new Vector3(1210, -250, level.gatePosition.Z - 20);
                    game.Frames(1);
                    game.Wait(3.5f);
                    game.Frames(2);
                    // In trial mode a completed level leads to the purchase screen instead of the
                    // next level.
                    Assert.Equal(Game1.GameState.Purchase, game.State);

                    // A goes to the marketplace, which makes no purchase, so trial mode holds and
                    // play carries on.
                    game.Press(Driver.A);
                    game.Frames(2);

                    Assert.True(Guide.IsTrialMode);
                    Assert.True(game.Get<bool>("trialMode"));
                    Assert.Equal(Game1.GameState.GameActive, game.State);
                    // The same Level object now carries level 2.
                    Assert.Equal(2, level.levelNumber);
                }
            });
            Assert.Contains("Marketplace: no purchase can be made here", output);
        }

        [Fact]
        public void LocalMultiplayerJoinsASecondPadAndStartsWithBoth()
        {
            // fullGame is needed, because in trial mode this same menu path ends on the
            // locked-mode message instead.
            using (Driver game = new Driver(fullGame: true))
            {
                game.ToMainMenu();
                game.Press(Driver.A);
                game.Press(Driver.Down);
                game.Press(Driver.A);
                Assert.Equal(Game1.GameState.PlayersScreen, game.State);
                Assert.True(game.Player.playing1);
                Assert.False(game.Player.playing2);

                // Pad two's A joins the second player, and pad one's Start then starts the game.
                game.Press(Driver.PadTwoA);
                Assert.True(game.Player.playing2);
                game.Press(Driver.Start);
                game.Frames(1);

                Assert.Equal(Game1.GameState.GameActive, game.State);
                Assert.Equal(Game1.GameMode.LocalMulti, game.Get<Game1.GameMode>("gameMode"));
                Assert.True(game.Player.playing1 && game.Player.playing2);
                // The second avatar starts 25 units along X from the level's start position.
                Assert.Equal(game.Level.avatarStartPosition + new Vector3(25, 0, 0), game.Get<Avatar>("avatar2").Position);
            }
        }

        [Fact]
        public void UnpluggingPadOnePausesTheGameUntilItIsBack()
        {
            using (Driver game = new Driver())
            {
                game.PlaySolo();

                // The first Unplug takes pad one away and pauses play, and the second brings it
                // back.
                game.Press(Driver.Unplug);
                Assert.True(game.Get<bool>("gamePaused"));
                game.Press(Driver.Unplug);

                Assert.False(game.Get<bool>("gamePaused"));
            }
        }

        [Fact]
        public void AFatalErrorShowsItsTextInTheExceptionGame()
        {
            // The private exceptionStr field is read by reflection after one frame has run.
            ExceptionGame game = Driver.KeepOpen(new ExceptionGame(new InvalidOperationException("The cows got loose")));
            game.RunOneFrame();

            string text = (string)Driver.Field(game, "exceptionStr").GetValue(game);
            // The text opens with a fixed message and includes the exception in its usual Type:
            // message form.
            Assert.StartsWith("The game had an unexpected error and had to shut down.", text);
            Assert.Contains("System.InvalidOperationException: The cows got loose", text);
        }

        [Fact]
        public void TheMenuMusicPlays()
        {
            using (Driver game = new Driver())
            {
                game.ToMainMenu();
                game.Frames(2);

                // On the main menu the first music cue plays and the second stays silent.
                Assert.True(game.Get<Cue>("soundCueMusicA").IsPlaying);
                Assert.False(game.Get<Cue>("soundCueMusicB").IsPlaying);
            }
        }
    }
}
