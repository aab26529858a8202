/*
 * Handles per-frame input for several menu and dialog screens (level cancel, leave network game,
 * high scores, purchase and quit), resets per-game state, queues message boxes for features that
 * cannot be used, and chooses which screen to draw each frame. These methods share state on Game1:
 * menuSelection holds the highlighted option, gameState picks the screen, fadeIn and fadeInDelay
 * drive the transition fade, showBuyGame asks for the purchase offer, and
 * networking.networkSession holds any network game. Most menu updates follow the same order. They
 * keep the menu background moving, wait until fadeIn is below 150, read edge-triggered input by
 * comparing current and last gamepad and keyboard states, and wrap menuSelection. On confirm they
 * set gameState and restart the fade. Draw reads the same gameState and networkGameLeaveScreen
 * flags to decide what to render.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using MessageBoxLib;


namespace RENRERA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //update level cancel 
        protected void UpdateLevelCancel(GameTime gameTime)
        {
            // Keeps the menu background scrolling every frame, even while input is still held back
            // by the fade check below.
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Input is read only once fadeIn drops below 150. Every confirm here sets fadeIn to
            // 250, so the next screen ignores presses until fadeIn is brought back under that
            // threshold.
            if (fadeIn < 150)
            {

                // Each direction fires once per press. The D-pad and key must be pressed now and
                // released in the last frame, and the stick must cross the 0.5 threshold between
                // frames, so holding a direction does not keep moving the selection.
                if (player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f
                    || keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down))
                {

                    soundBank.PlayCue("move");

                    menuSelection++;

                    // Option 3 exists only in trial mode. In the full game a step down onto 3
                    // moves on to 4, which the wrap below turns into 1.
                    if (menuSelection == 3 && !trialMode)
                        menuSelection++;

                }

                if (player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f
                    || keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up))
                {
                    soundBank.PlayCue("move");

                    menuSelection--;

                    if (menuSelection == 3 && !trialMode)
                        menuSelection--;
                }

                // Keeps menuSelection in 1..3. Example in the full game: Up from 1 gives 0, this
                // wraps it to 3, and the check below lowers it to 2, the last option available.
                if (menuSelection <= 0)
                    menuSelection = 3;

                if (menuSelection >= 4)
                    menuSelection = 1;

                // Catches the case where the wrap itself lands on 3 outside trial mode. It also
                // catches a 3 carried over from another screen.
                if (menuSelection == 3 && !trialMode)
                    menuSelection--;

                if (menuSelection == 1)
                {
                    // Confirm accepts gamepad A or Enter, edge-triggered the same way as the
                    // movement input.
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        menuSelection = 1;
                        gameState = GameState.MainMenu;
                        networkGameLeaveScreen = false;
                        // Disposing the session and then setting it to null ends the network game,
                        // and later null checks see that no session exists. endTime records the
                        // totalTime at which it ended.
                        if (networking.networkSession != null)
                        {
                            networking.networkSession.Dispose();
                            networking.networkSession = null;
                            networking.endTime = totalTime;
                        }
                        // Setting fadeIn to 250 puts it above the input threshold of 150, and
                        // fadeInDelay is set along with it for the next screen's fade.
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
                // Option 2 returns to play without touching the session and clears the
                // leave-network overlay flag.
                if (menuSelection == 2)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        gameState = GameState.GameActive;
                        networkGameLeaveScreen = false;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
                // Option 3, shown only in trial mode, sets showBuyGame and resumes play.
                // menuSelection goes back to 1 so the next menu starts on its first entry.
                if (menuSelection == 3)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        showBuyGame = true;

                        menuSelection = 1;
                        gameState = GameState.GameActive;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
            }
        }
        //update leave network game
        protected void UpdateLeaveNetworkGame(GameTime gameTime)
        {
            // Unlike the other menu screens, this one reads input without waiting for fadeIn and
            // without moving the menu background. Draw shows its screen whenever
            // networkGameLeaveScreen is set, on top of the current state's screen.
            if (player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f
                    || keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down))
            {
                soundBank.PlayCue("move");

                menuSelection++;
                
            }

            if (player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released
                || player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f
                || keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up))
            {
                soundBank.PlayCue("move");

                menuSelection--;
                
            }

            // Two options, wrapped to 1..2: 0 becomes 2 and 3 becomes 1.
            if (menuSelection <= 0)
                menuSelection = 2;

            if (menuSelection >= 3)
                menuSelection = 1;

            // Option 1 leaves for the main menu and disposes any session with the same steps as
            // UpdateLevelCancel.
            if (menuSelection == 1)
            {
                if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                    keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                {
                    soundBank.PlayCue("select");

                    menuSelection = 1;
                    gameState = GameState.MainMenu;
                    networkGameLeaveScreen = false;
                    if (networking.networkSession != null)
                    {
                        networking.networkSession.Dispose();
                        networking.networkSession = null;
                        networking.endTime = totalTime;
                    }
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
            }
            // Option 2 only clears networkGameLeaveScreen, so gameState and the network session
            // stay as they were and the overlay is no longer drawn.
            if (menuSelection == 2)
            {
                if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released
                 || keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                {
                    soundBank.PlayCue("select");

                    networkGameLeaveScreen = false;
                }
            }
        }
        //update highscores
        protected void UpdateHighScores(GameTime gameTime)
        {

            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            if (fadeIn < 150)
            {
                // Here left and right, not up and down, step menuSelection, and it cycles through
                // 1 to 4 with a wrap at both ends. Within this method nothing acts on the value
                // beyond the wrap.
                if (player.gamePadState.DPad.Right == ButtonState.Pressed && player.lastGamePadState.DPad.Right == ButtonState.Released
                   || player.gamePadState.ThumbSticks.Left.X > 0.5f && player.lastGamePadState.ThumbSticks.Left.X < 0.5f
                   || keyboardState.IsKeyDown(Keys.Right) && lastKeyboardState.IsKeyUp(Keys.Right))
                {
                    soundBank.PlayCue("move");

                    menuSelection++;

                }

                if (player.gamePadState.DPad.Left == ButtonState.Pressed && player.lastGamePadState.DPad.Left == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.X < -0.5f && player.lastGamePadState.ThumbSticks.Left.X > -0.5f
                    || keyboardState.IsKeyDown(Keys.Left) && lastKeyboardState.IsKeyUp(Keys.Left))
                {
                    soundBank.PlayCue("move");

                    menuSelection--;
                }

                // Example: Left from 1 gives 0, which wraps to 4; Right from 4 gives 5, which
                // wraps to 1.
                if (menuSelection <= 0)
                    menuSelection = 4;

                if (menuSelection >= 5)
                    menuSelection = 1;


                // A, Start or Enter and B, Back or Escape both return to the main menu with
                // identical steps. The two blocks differ only in the buttons they check.
                if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released
                    || player.gamePadState.Buttons.Start == ButtonState.Pressed && player.lastGamePadState.Buttons.Start == ButtonState.Released
                    || keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                {
                    soundBank.PlayCue("select");

                    // menuSelection is reset to 1 before switching so the main menu starts on its
                    // first entry.
                    menuSelection = 1;
                    gameState = GameState.MainMenu;
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }

                if (player.gamePadState.Buttons.B == ButtonState.Pressed && player.lastGamePadState.Buttons.B == ButtonState.Released
                    || player.gamePadState.Buttons.Back == ButtonState.Pressed && player.lastGamePadState.Buttons.Back == ButtonState.Released
                    || keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape))
                {
                    soundBank.PlayCue("select");

                    menuSelection = 1;
                    gameState = GameState.MainMenu;
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
            }
        }
        //update full game
        protected void UpdatePurchase(GameTime gameTime)
        {
                menuBackgroundCtrl.SetMoveLeftRight();
                menuBackgroundCtrl.Update(gameTime);
                menuBackgroundCtrl.StartMoving();

            // As on the other menus, nothing below runs until fadeIn is under 150.
            if (fadeIn < 150)
            {
                // Two options. Option 1 is offered only in trial mode, so outside trial mode
                // movement steps over it.
                if (player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f
                    || keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down))
                {
                    soundBank.PlayCue("move");

                    menuSelection++;

                    // Example in the full game: Down from 2 gives 3, which the wrap turns into 1,
                    // and the check after the wrap raises it back to 2. So outside trial mode the
                    // selection stays on 2.
                    if (menuSelection == 1 && !trialMode)
                        menuSelection++;

                }

                if (player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f
                    || keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up))
                {
                    soundBank.PlayCue("move");

                    menuSelection--;

                    if (menuSelection == 1 && !trialMode)
                        menuSelection--;
                }

                if (menuSelection <= 0)
                    menuSelection = 2;

                if (menuSelection >= 3)
                    menuSelection = 1;

                // Ensures that outside trial mode the selection ends on 2, whatever path led to 1.
                if (menuSelection == 1 && !trialMode)
                    menuSelection++;

                // Both options advance to the next level and switch to LoadLevel. Option 1 also
                // sets showBuyGame.
                if (menuSelection == 1)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        showBuyGame = true;

                        menuSelection = 1;

                        // levelNumber wraps back to 1 after lastLevelNumber. For example, with
                        // lastLevelNumber 10, level 10 moves to 1 rather than 11.
                        level.levelNumber++;
                        if (level.levelNumber > level.lastLevelNumber)
                            level.levelNumber = 1;

                        gameState = GameState.LoadLevel;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;

                    }
                }
                if (menuSelection == 2)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        menuSelection = 1;

                        level.levelNumber++;
                        if (level.levelNumber > level.lastLevelNumber)
                            level.levelNumber = 1;

                        gameState = GameState.LoadLevel;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;

                    }
                }
            }
        }
        //update quit game
        protected void UpdateQuitGame(GameTime gameTime)
        {
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            if (fadeIn < 150)
            {
                // Uses the same three-option layout and trial-only option 3 as the level cancel
                // screen, with the same skip-and-wrap steps.
                if (player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f
                    || keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down))
                {
                    soundBank.PlayCue("move");

                    menuSelection++;

                    if (menuSelection == 3 && !trialMode)
                        menuSelection++;

                }

                if (player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released
                    || player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f
                    || keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up))
                {
                    soundBank.PlayCue("move");

                    menuSelection--;

                    if (menuSelection == 3 && !trialMode)
                        menuSelection--;
                }

                // Wraps menuSelection into 1..3. Outside trial mode the check that follows turns a
                // 3 into 2.
                if (menuSelection <= 0)
                    menuSelection = 3;

                if (menuSelection >= 4)
                    menuSelection = 1;

                if (menuSelection == 3 && !trialMode)
                    menuSelection--;

                // Option 1 calls Exit at once, with no select cue and no fade.
                if (menuSelection == 1)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        this.Exit();
                    }
                }
                // Option 2 cancels quitting and returns to the main menu.
                if (menuSelection == 2)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        menuSelection = 1;
                        gameState = GameState.MainMenu;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
                // Option 3, shown only in trial mode, sets showBuyGame and goes to the main menu
                // instead of exiting.
                if (menuSelection == 3)
                {
                    if (player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released ||
                        keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        soundBank.PlayCue("select");

                        showBuyGame = true;

                        menuSelection = 1;
                        gameState = GameState.MainMenu;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
            }
        }
        //update reset from back to main menu
        protected void UpdateReset()
        {
            // Resets the player first, then clears liveLost on all four avatars and resets all
            // four input objects, so every slot starts the same way.
            player.UpdateReset();

            avatar1.liveLost = false;
            avatar2.liveLost = false;
            avatar3.liveLost = false;
            avatar4.liveLost = false;

            input1.UpdateReset();
            input2.UpdateReset();
            input3.UpdateReset();
            input4.UpdateReset();

        }
        //messagebox: feature only in the full game
        protected void UpdateFullGameOnly()
        {
            // Queues a message box through MessageBoxLib and sets showBuyGame. gameState is left
            // unchanged, so the current screen stays in place.
            MessageBoxLib.MessageBox.AddMessage("Full Game Required", "This feature is only available in the full game. An invitation to unlock the full game will be shown on the next screen.", MessageBoxIcon.None);

            showBuyGame = true;

        }
        //messagebox: cannot play an online game
        protected void UpdateNoOnlinePlay()
        {
            // Any existing session is disposed and set to null before the message is queued. The
            // game then returns to the main menu with the usual fade values.
            if (networking.networkSession != null)
            {
                networking.networkSession.Dispose();
                networking.networkSession = null;
            }

            MessageBoxLib.MessageBox.AddMessage("Unable To Play Online", "The current account cannot be used to play online games. Please try signing in with another profile.", MessageBoxIcon.None);

            menuSelection = 1;
            gameState = GameState.MainMenu;
            fadeIn = 250;
            fadeInDelay = 0.5f;
        }
        //messagebox: cannot play a system link game
        protected void UpdateNoSystemLinkPlay()
        {
            // Follows the same steps as UpdateNoOnlinePlay, with a system link message instead.
            if (networking.networkSession != null)
            {
                networking.networkSession.Dispose();
                networking.networkSession = null;
            }

            MessageBoxLib.MessageBox.AddMessage("Unable To Use System Link", "The current account cannot be used for a system link game. Please try signing in with another profile.", MessageBoxIcon.None);

            menuSelection = 1;
            gameState = GameState.MainMenu;
            fadeIn = 250;
            fadeInDelay = 0.5f;

        }

        //Draw screen management
        protected override void Draw(GameTime gameTime)
        {
            // While gamePaused is true, only the pause screen is drawn, whatever gameState holds.
            if (gamePaused == false)
            {
                // Each state is tested with its own if. gameState can equal only one of these
                // values, so at most one state screen is drawn, and a state with no test here
                // draws nothing from this method.
                if (gameState == GameState.Quit)
                    DrawQuitGame(gameTime);

                if (gameState == GameState.Purchase)
                    DrawPurchase(gameTime);

                if (gameState == GameState.Highscores)
                    DrawHighScores(gameTime);

                if (gameState == GameState.LevelCancel)
                    DrawLevelCancel(gameTime);

                if (gameState == GameState.GameActive)
                    DrawGameActive(gameTime);

                if (gameState == GameState.PlayersScreen)
                    DrawPlayersScreen(gameTime);

                if (gameState == GameState.Lobby)
                    DrawLobby(gameTime);

                if (gameState == GameState.ModeSelect)
                    DrawModeSelect(gameTime);

                if (gameState == GameState.MainMenu)
                    DrawMainMenu(gameTime);

                if (gameState == GameState.StartScreen)
                    DrawStartScreen(gameTime);

                // Checked after the state screens, so the leave-network screen is drawn over
                // whichever screen was just drawn.
                if (networkGameLeaveScreen == true)
                    DrawLeaveNetworkGame(gameTime);
            }
            else
                DrawGamePaused(gameTime);

            // base.Draw lets the framework draw any registered drawable components after the
            // screens.
            base.Draw(gameTime);
        }
        #region Draw Screens

        //Draw the start screen
        public void DrawStartScreen(GameTime gameTime)
        {
            // Clears to black each frame. During the first moments this is the whole screen.
            this.GraphicsDevice.Clear(Color.Black);

            // Sets default depth, opaque blending and a wrapping linear sampler before
            // menuBackgroundCtrl.Draw, which renders before the sprite batch begins.
            // SpriteBatch.Begin applies its own blend and sampler states, so these settings serve
            // the background pass.
            this.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            this.GraphicsDevice.BlendState = BlendState.Opaque;
            this.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // Until totalTime passes 2, nothing but the black clear is shown.
            if (totalTime > 2f)
            {
                menuBackgroundCtrl.Draw();
                // The lens flare is switched off while the start screen is displayed.
                lensFlare.Enabled = false;

                spriteBatch.Begin();

                //the title art logo
                Vector2 pictureLoc = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                graphics.GraphicsDevice.Viewport.Height * 0.12f)
                    - new Vector2(titlePicture.Width * 0.8f / 2, 0);
                // When titleFlash is set, the title is drawn with alpha 180 instead of 255, so it
                // dims while the flag is on.
                Color titlePictureCol = new Color(255, 255, 255, 255);
                if (titleFlash == true)
                    titlePictureCol = new Color(255, 255, 255, 180);
                // pictureLoc centers the title drawn at 0.8 scale. With a 1280 by 720 viewport and
                // a 1000-pixel-wide picture, x = 640 − 400 = 240 and y = 720 × 0.12 = 86.4.
                spriteBatch.Draw(titlePicture, pictureLoc, null, titlePictureCol, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);

                //copyright info
                string txt2 = "Lorderel  2010";
                // Measuring the text lets its location subtract half its size, which centers the
                // string on the point at 65% of the viewport height.
                Vector2 txtSize2 = fontRegular.MeasureString(txt2);

                Vector2 txtLocation2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                    graphics.GraphicsDevice.Viewport.Height * 0.65f)
                    - txtSize2 / 2;
                // The string is drawn twice: first in dark red, then one pixel right and down in
                // red, or orange while titleFlash is set, giving a shadowed look.
                spriteBatch.DrawString(fontRegular, txt2, txtLocation2, Color.DarkRed);
                txtLocation2 = new Vector2(txtLocation2.X + 1, txtLocation2.Y + 1);
                if (titleFlash == true)
                    spriteBatch.DrawString(fontRegular, txt2, txtLocation2, Color.Orange);
                else
                    spriteBatch.DrawString(fontRegular, txt2, txtLocation2, Color.Red);

                //game instructions
                Vector2 txtLocationFlash = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                graphics.GraphicsDevice.Viewport.Height * 0.8f);

                // The instruction box is anchored at mid-width and 80% of the viewport height, and
                // messageBox.DrawBox handles its layout.
                messageBox.DrawBox(graphics, spriteBatch, txtLocationFlash, fontSmall,
                    " Press  Start  To", "Begin The Game", "S");

                // The fade is drawn inside the same batch after everything else, so it covers the
                // whole start screen before End flushes the batch.
                DrawScreenFadeIn(gameTime);

                spriteBatch.End();
            }

        }
        #endregion
    }
}
