/*
 * Part of the game class that draws the unlock-offer, quit and controller-paused screens, draws
 * terrain and models through their BasicEffect settings, and keeps per-mode high scores in an XML
 * file on the storage device. Each menu screen clears to black, draws the shared menu background,
 * writes drop-shadowed text and message boxes, and places a bobbing pair of cursors from the
 * shared menuSelection value. Each screen ends with DrawScreenFadeIn inside the same sprite batch
 * so the black overlay lands on top. Saving and loading hand SaveOptions and LoadOptions to
 * saveDevice as stream callbacks, moving scores through the shared savedData and loadedData
 * objects. Accepting an invite replaces any open network session and moves the game to the players
 * screen in Live mode.
 */
using EasyStorage;
using CustomAvatarAnimation;
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace RENRERA
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The enumerated game mode. Controls which update methods are called.
        /// </summary>
        public enum GameMode
        {
            Solo,
            LocalMulti,
            Live,
            SystemLink,
        }

        /// <summary>
        /// The enumerated game state. Controls which update methods are called.
        /// </summary>
        public enum GameState
        {
            StartScreen,
            MainMenu,
            ModeSelect,
            Lobby,
            PlayersScreen,
            LoadLevel,
            GameActive,
            LevelCancel,
            Highscores,
            Purchase,
            Quit,
        }

        #region Screen Drawing Methods
        
        /// <summary>
        /// Draws the display used when the game is not activly being play. It is used for user requested unlocks.
        /// </summary>
        public void DrawPurchase(GameTime gameTime)
        {
            // Depth testing is switched on and blending off, with wrapping texture addressing,
            // before the 3D background is drawn. SpriteBatch.Begin changes these render states, so
            // they are set again on every frame.
            graphics.GraphicsDevice.Clear(Color.Black);
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            menuBackgroundCtrl.Draw();
            // The lens flare stays disabled while this screen is shown.
            lensFlare.Enabled = false;

            // Draw the text that explains the Unlock used
            #region SpriteBatch Text Draw
            spriteBatch.Begin();
            string message = "Unlock Full Game?";
            Vector2 messageSize = fontVeryLarge.MeasureString(message);
            // Text is centred by subtracting half its measured size from an anchor at half the
            // width and a fifth of the height. For a 400 by 60 pixel string on a 1280 by 720
            // viewport, the top-left corner falls at (440, 114).
            Vector2 textCenter = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .2f) - messageSize / 2;
            spriteBatch.DrawString(fontVeryLarge, message, textCenter, Color.DarkRed);
            // The orange copy lands two pixels right of and below the dark red one and, being
            // drawn later, covers it, so only a dark edge shows as a shadow.
            textCenter = new Vector2(textCenter.X + 2, textCenter.Y + 2);
            spriteBatch.DrawString(fontVeryLarge, message, textCenter, Color.Orange);

            // Draw the features unlocked
            string message2 = "Multiplayer,  XBox  Live  &  System  Link";
            Vector2 messageSize2 = fontRegular.MeasureString(message2);
            Vector2 textCenter2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .33f) - messageSize2 / 2;
            spriteBatch.DrawString(fontRegular, message2, textCenter2, Color.DarkRed);
            // The smaller lines use a one-pixel shadow offset instead of two.
            textCenter2 = new Vector2(textCenter2.X + 1, textCenter2.Y + 1);
            spriteBatch.DrawString(fontRegular, message2, textCenter2, Color.Orange);

            // Draw the features unlocked
            string message3 = "Co-Op  Action";
            Vector2 messageSize3 = fontRegular.MeasureString(message3);
            Vector2 textCenter3 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .36f) - messageSize3 / 2;
            spriteBatch.DrawString(fontRegular, message3, textCenter3, Color.DarkRed);
            textCenter3 = new Vector2(textCenter3.X + 1, textCenter3.Y + 1);
            spriteBatch.DrawString(fontRegular, message3, textCenter3, Color.Orange);

            //Text
            string message4 = "Out  Run  The  Bovines  &";
            Vector2 messageSize4 = fontRegular.MeasureString(message4);
            Vector2 textCenter4 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .445f) - messageSize4 / 2;
            spriteBatch.DrawString(fontRegular, message4, textCenter4, Color.DarkRed);
            textCenter4 = new Vector2(textCenter4.X + 1, textCenter4.Y + 1);
            spriteBatch.DrawString(fontRegular, message4, textCenter4, Color.Orange);

            //Text
            string message5 = "Take  Back  Your  Milk!";
            Vector2 messageSize5 = fontRegular.MeasureString(message5);
            Vector2 textCenter5 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .475f) - messageSize5 / 2;
            spriteBatch.DrawString(fontRegular, message5, textCenter5, Color.DarkRed);
            textCenter5 = new Vector2(textCenter5.X + 1, textCenter5.Y + 1);
            spriteBatch.DrawString(fontRegular, message5, textCenter5, Color.Orange);
            #endregion

            // Bull and Cow Images
            // Determine where the picture will be drawn on screen.
            Vector2 demoPictureLocation1 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .22f, graphics.GraphicsDevice.Viewport.Height * .46f) - new Vector2(demoPicture1.Width / 2 * .2f, demoPicture1.Height / 2 * .2f);

            //Draw Picture verticaly centered
            spriteBatch.Draw(demoPicture1,
                                demoPictureLocation1,
                                null,
                                Color.White,
                                0,
                                Vector2.Zero,
                                .2f,
                                SpriteEffects.None,
                                0);

            // Determine where the picture will be drawn on screen.
            Vector2 demoPictureLocation2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .8f, graphics.GraphicsDevice.Viewport.Height * .46f) - new Vector2(demoPicture2.Width / 2 * .2f, demoPicture2.Height / 2 * .2f);

            // Draw Picture verticaly centered, horizontaly at 0.8 width mark
            spriteBatch.Draw(demoPicture2,
                                demoPictureLocation2,
                                null,
                                Color.White,
                                0,
                                Vector2.Zero,
                                .2f,
                                SpriteEffects.None,
                                0);

            // Menu boxes start at 65 percent of the viewport height and stack 92 pixels apart. The
            // cursor arithmetic below relies on the same 92-pixel step.
            Vector2 menuLocation = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .65f);

            // The Yes box is drawn only in trial mode. Outside trial mode the No box takes the top
            // slot at 65 percent instead of sitting one step lower.
            if (trialMode) { messageBox.DrawBox(graphics, spriteBatch, menuLocation, fontRegular, "Yes", "Unlock Full Game", " "); menuLocation += new Vector2(0, 92); }
            messageBox.DrawBox(graphics, spriteBatch, menuLocation, fontRegular, "No", "Ask Me Later", " ");

            //Cursor Rotation
            Vector2 cursorLocation = new Vector2((graphics.GraphicsDevice.Viewport.Width * .5f), (graphics.GraphicsDevice.Viewport.Height * .645f)) + new Vector2(0, ((menuSelection - 1) * 92)) + new Vector2(0, (float)Math.Sin(totalTime) * 5);
            // The cursor row is 64.5 percent of the height plus 92 pixels per selection step,
            // bobbing by up to five pixels with the sine of totalTime. Without the Yes box the No
            // box is in slot one, so selection 2 is pulled back up: outside trial mode, selection
            // 2 gives 92 minus 92, which lands on the No box.
            if (menuSelection == 2 && !trialMode) { cursorLocation -= new Vector2(0, 92); }

            // Display the Left Cursor
            Vector2 cLeft = cursorLocation - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195, 0);
            // Subtracting a quarter of the texture size, which is half the drawn size after the
            // 0.5 scale, centres the cursor on a point 195 pixels left of the menu centre.
            spriteBatch.Draw(cursorLeft, cLeft, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);

            // Display the Right Cursor
            Vector2 cRight = cursorLocation - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195, 0);
            // The right cursor mirrors the left one 195 pixels right of centre, offset by the same
            // quarter of cursorLeft's size.
            spriteBatch.Draw(cursorRight, cRight, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);

            // The fade is called before End because its overlay is a sprite draw. As the last draw
            // in a default Begin batch, it is rendered over everything drawn above.
            DrawScreenFadeIn(gameTime);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the display used when the the player is asking to quit.
        /// </summary>
        public void DrawQuitGame(GameTime gameTime)
        {
            // Render state is reset as on the purchase screen, because the 3D menu background
            // follows sprite batches that left blending on and depth off.
            graphics.GraphicsDevice.Clear(Color.Black);
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            menuBackgroundCtrl.Draw();
            lensFlare.Enabled = false;

            spriteBatch.Begin();

            string message = "Quit Game?";
            Vector2 messageSize = fontVeryLarge.MeasureString(message);
            Vector2 textCenter = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .28f) - messageSize / 2;
            spriteBatch.DrawString(fontVeryLarge, message, textCenter, Color.DarkRed);
            textCenter = new Vector2(textCenter.X + 2, textCenter.Y + 2);
            spriteBatch.DrawString(fontVeryLarge, message, textCenter, Color.Orange);

            // Yes and No boxes sit 92 pixels apart, starting at 45 percent of the height. Trial
            // mode adds a third unlock row below them in the small font.
            Vector2 menuLocation = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .45f);
            messageBox.DrawBox(graphics, spriteBatch, menuLocation, fontRegular, "Yes", "I Want To Quit", " ");
            menuLocation += new Vector2(0, 92);
            messageBox.DrawBox(graphics, spriteBatch, menuLocation, fontRegular, "No", "Keep On Playing", " ");
            if (trialMode)
            {
                menuLocation += new Vector2(0, 92);
                messageBox.DrawBox(graphics, spriteBatch, menuLocation, fontSmall, "Unlock Full Game", " (Multiplayer / XBox Live)", " ");
            }

            //Cursor Rotation
            Vector2 cursorLocation = new Vector2((graphics.GraphicsDevice.Viewport.Width * .5f), (graphics.GraphicsDevice.Viewport.Height * .445f)) + new Vector2(0, ((menuSelection - 1) * 92)) + new Vector2(0, (float)Math.Sin(totalTime) * 5);

            // Display the Left Cursor
            Vector2 cLeft = cursorLocation - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195, 0);
            // The cursor row is 44.5 percent of the height plus 92 pixels per menuSelection step,
            // so selections 1, 2 and 3 line up with Yes, No and the unlock box. No slot correction
            // is needed here, because the upper boxes are never skipped.
            spriteBatch.Draw(cursorLeft, cLeft, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);

            // Display the Right Cursor
            Vector2 cRight = cursorLocation - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195, 0);
            spriteBatch.Draw(cursorRight, cRight, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);

            // The fade-in also runs inside this batch, after all other sprites.
            DrawScreenFadeIn(gameTime);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the display used when the the controller isn't detected and the game is paused.
        /// </summary>
        public void DrawGamePaused(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            lensFlare.Enabled = false;

            // Text is drawn only while the player's pad reports disconnected. With the pad
            // connected, this call leaves a plain black screen.
            if (player.gamePadState.IsConnected == false)
            {
                spriteBatch.Begin();
                
                string message = "Game Paused";
                Vector2 messageSize = fontRegular.MeasureString(message);
                // The two lines are centred at 47 and 53 percent of the height, so the pair
                // straddles the middle of the screen.
                Vector2 textCenter1 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .47f) - messageSize / 2;

                // Draw Game Paused text
                spriteBatch.DrawString(fontRegular, message, textCenter1, Color.White);
                
                string message2 = "Please Reconnect Controller";
                Vector2 messageSize2 = fontRegular.MeasureString(message2);
                Vector2 textCenter2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * .5f, graphics.GraphicsDevice.Viewport.Height * .53f) - messageSize2 / 2;

                //Draw Reconnect Message
                spriteBatch.DrawString(fontRegular, message2, textCenter2, Color.White);

                spriteBatch.End();
            }
        }

       /// <summary>
       /// Draws the loading effect used when a level begins.
       /// </summary>
        public void DrawScreenFadeIn(GameTime gameTime)
        {
            // fadeInDelay counts down by the elapsed game time in seconds on each call. Until it
            // reaches zero, the lens flare fade stays disabled and fadeIn is not reduced.
            lensFlare.fadeInEnabled = false;
            if (fadeInDelay > 0)
            {
                fadeInDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (fadeInDelay <= 0)
            {
                // Clamping to exactly zero matters because the fadeIn step below tests fadeInDelay
                // == 0. A delay left slightly negative would never start the fade.
                fadeInDelay = 0;
                lensFlare.fadeInEnabled = true;
            }

            // Once the delay is over, fadeIn drops by 10 per call rather than per second, so the
            // fade speed follows the frame rate. Starting from 250, it takes 25 draws to reach
            // zero.
            if (fadeIn > 0 && fadeInDelay == 0) { fadeIn -= 10; }

            // A black texture is drawn at the origin at scale 1 with alpha fadeIn, covering the
            // screen up to the texture's size. As fadeIn falls, the scene underneath shows
            // through.
            spriteBatch.Draw(black, new Vector2(), null, new Color(255, 255, 255, (int)fadeIn), 0.0f, Vector2.Zero, 1, SpriteEffects.None, 1f);
        }
        #endregion

         #region Menu Display Methods

         /// <summary>
         /// Draws the terrain for the main menu background.
         /// </summary>
         public void DrawTerrain(Model model, Matrix worldMatrix)
        {
            // Absolute bone transforms place each mesh relative to the model root, so a multi-part
            // model keeps its layout before worldMatrix moves the whole model.
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts every effect to BasicEffect, so a mesh with any other effect
                // type throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = modelTransforms[mesh.ParentBone.Index] * worldMatrix;
                    // View and projection come from the game's viewMatrix and projectionMatrix
                    // fields, not from parameters.
                    effect.View = viewMatrix;
                    effect.Projection = projectionMatrix;
                    effect.PreferPerPixelLighting = true;
                    effect.TextureEnabled = true;
                    // Black fog from 3000 to 10000 units blends distant terrain into the black
                    // clear colour. A pixel 6500 units away is half fogged.
                    effect.FogEnabled = true;
                    effect.FogColor = Vector3.Zero;
                    effect.FogStart = 3000;
                    effect.FogEnd = 10000;
                }

                mesh.Draw();

            }
        }

        
        /// <summary>
        /// Draws a basic model. 
        /// </summary>
        public void DrawModel(Model model, Vector3 position, Matrix rotationMatrix, float scale, Matrix viewMatrix, Matrix projectionMatrix)
        {
            // Unlike DrawTerrain, this method takes view and projection as parameters, which hide
            // the fields of the same names inside it.
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.TextureEnabled = true;
                    // The world matrix multiplies bone, scale, rotation and then translation. The
                    // model is scaled and turned about its own origin before being moved to
                    // position; the reverse order would swing it around the world origin.
                    effect.World = modelTransforms[mesh.ParentBone.Index]
                                    * Matrix.CreateScale(scale)
                                    * rotationMatrix
                                    * Matrix.CreateTranslation(position);

                    effect.Projection = projectionMatrix;
                    effect.View = viewMatrix;
                }
                mesh.Draw();
            }
        }
        #endregion

        #region Save/Load Methods

        /// <summary>
        /// Loads data if an appropiate file is found.
        /// </summary>
        public void LoadGame()
        {
            // Any exception from storage or deserialization is caught and discarded. A failed load
            // leaves the high-score tables as they stood when the exception was thrown.
            try
            {
                // Reset the level compeltion bool values for new game.
                for (int i = 0; i <= 11; i++) { level.levelCompleted[i] = false; }

                // By this point levelCompleted entries 0 to 11 are already false, whether or not a
                // save device is set.
                if (saveDevice != null)
                {
                    // The container and file names match those written by SaveGame, which is how
                    // the saved scores are found.
                    string containerName = "Angry Brainless Bovines - Save Data";
                    string filename = "highScores.xml";

                    // Check to see whether the save exists.
                    if (saveDevice.FileExists(containerName, filename))
                    {
                        // Load the file.
                        if (saveDevice.Load(containerName, filename, LoadOptions) && loadedData != null)
                        {
                            //Open high score if it is there
                            for (int i = 0; i <= soloHighScores.highScoreSize; i++)
                            {
                                // saveDevice.Load runs LoadOptions, which fills loadedData; the
                                // null test rejects content that did not deserialize as SaveData.
                                // Each index from 0 through highScoreSize inclusive is copied into
                                // all four mode tables in one pass. Every array involved must
                                // therefore hold highScoreSize plus one entries, or the catch ends
                                // the copy partway.
                                soloHighScores.playersNames[i] = loadedData.soloPlayersNames[i];
                                soloHighScores.playersScores[i] = loadedData.soloPlayersScores[i];
                                
                                multiHighScores.playersNames[i] = loadedData.multiPlayersNames[i];
                                multiHighScores.playersScores[i] = loadedData.multiPlayersScores[i];
                                
                                liveHighScores.playersNames[i] = loadedData.livePlayersNames[i];
                                liveHighScores.playersScores[i] = loadedData.livePlayersScores[i];
                                
                                linkHighScores.playersNames[i] = loadedData.linkPlayersNames[i];
                                linkHighScores.playersScores[i] = loadedData.linkPlayersScores[i];
                            }
                        }
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// This is the stream callback for saveDevice.Load. It deserializes the XML into
        /// loadedData, which the as cast leaves null when the result is not a SaveData.
        /// </summary>
        public void LoadOptions(Stream stream)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveData));
            loadedData = serializer.Deserialize(stream) as SaveData;

        }

        /// <summary>
        /// This is the stream callback for saveDevice.Save. It writes whatever savedData currently
        /// holds as XML, so savedData must be filled before Save is called.
        /// </summary>
        public void SaveOptions(Stream stream)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveData));
            serializer.Serialize(stream, savedData);
        }

        /// <summary>
        /// Saves game data.
        /// </summary>
        public void SaveGame()
        {
            // A save that fails, or finds no storage device, is reported to the player, since the
            // scores it held are lost.
            try
            {
                if (saveDevice != null)
                {
                    string containerName = "Angry Brainless Bovines - Save Data";
                    string filename = "highScores.xml";
                    //put all the variables into the save file.

                    savedData.soloPlayersNames = soloHighScores.playersNames;
                    // Each mode's names and scores are placed into savedData before Save runs,
                    // because SaveOptions serializes savedData when the device invokes it.
                    savedData.soloPlayersScores = soloHighScores.playersScores;

                    savedData.multiPlayersNames = multiHighScores.playersNames;
                    savedData.multiPlayersScores = multiHighScores.playersScores;
                    
                    savedData.livePlayersNames = liveHighScores.playersNames;
                    savedData.livePlayersScores = liveHighScores.playersScores;

                    savedData.linkPlayersNames = linkHighScores.playersNames;
                    savedData.linkPlayersScores = linkHighScores.playersScores;

                    // Writes to the same container and file name that LoadGame reads.
                    if (saveDevice.Save(containerName, filename, SaveOptions))
                        return;

                }
            }
            catch { }
            MessageBoxLib.MessageBox.AddMessage("Unable To Save High Scores", "The high scores could not be saved. Please check that the storage device is connected and has free space.", MessageBoxIcon.None);
        }

        /// <summary>
        /// Determines if the device can correctly load and save data.
        /// </summary>
        public void SaveTest()
        {
            // Checks the storage device by writing a test file through SaveOptions. Only a Save
            // that returns true sets saveDeviceInitialize, and nothing here clears it again.
            try
            {
                if (saveDevice != null)
            {
                string containerName = "Angry Brainless Bovines - Save Data";
                string filename = "test.xml";

                // Delete the file if it exists.
                if (saveDevice.FileExists(containerName, filename))
                {
                    // Deleting any earlier test file first means a true result reflects a fresh
                    // write rather than an existing file.
                    saveDevice.Delete(containerName, filename);
                }

                if (saveDevice.Save(containerName, filename, SaveOptions))
                {
                    // The test save succeeded, so the storage device has been initialized.
                    saveDeviceInitialize = true;
                }

            }
            }
            catch { }
        }
        #endregion

        #region Multiplayer Methods

        /// <summary>
        /// Event handler for when a game invite is accepted.
        /// </summary>
        public void InviteAcceptedEventHandler(object sender, InviteAcceptedEventArgs e)
        {
            // Any failure while joining is caught: its message is stored on networking and a
            // notice is queued for the player.
            try
            {
                // The invited gamer's tag is matched against the four stored names to pick a
                // controller number. With no match, controllerNo keeps its old value; if two names
                // match, the later check wins.
                if (e.Gamer.Gamertag == player.name1)
                {
                    player.controllerNo = 1;
                }
                if (e.Gamer.Gamertag == player.name2)
                {
                    player.controllerNo = 2;
                }
                if (e.Gamer.Gamertag == player.name3)
                {
                    player.controllerNo = 3;
                }
                if (e.Gamer.Gamertag == player.name4)
                {
                    player.controllerNo = 4;
                }

                // Any open session is disposed and cleared before joining, since the invited
                // session takes its place.
                if (networking.networkSession != null)
                {
                    networking.networkSession.Dispose();
                    networking.networkSession = null;
                }

                // maxLocalGamers limits the local gamers in the joined session. Session events are
                // hooked only after this call returns, because they attach to the new session
                // object.
                networking.networkSession = NetworkSession.JoinInvited(networking.maxLocalGamers);

                // Hook up the session's events.
                networking.HookSessionEvents();

                // Automatically switch to the players screen.
                gameMode = GameMode.Live;
                // The state changes to the players screen at level 0, and UpdateReset then runs
                // with the new mode and state already set.
                gameState = GameState.PlayersScreen;
                level.levelNumber = 0;
                UpdateReset();

                // This flag is cleared last, so it changes only when every step above succeeded.
                networking.showAvailableSessions = false;
            }
            catch (Exception exp)
            {
                networking.errorMessage = exp.Message;
                MessageBoxLib.MessageBox.AddMessage("Unable To Join Game Invite", "Unable to join game invite. The game may be full or may have already ended. Please try searching in the XBox lobby for available games.", MessageBoxIcon.None);
            }
        }
        #endregion
    }
}
