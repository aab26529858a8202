/*
 * Renders the front-end screens: the main menu, the game mode choice, the network lobby with its
 * paged session list, and the player join screen shown before a match. Each method clears to
 * black, resets depth, blend and sampler states, draws the animated menu background and turns the
 * lens flare off. It then draws its text, boxes and cursors inside one SpriteBatch pass that ends
 * with the screen fade. Option boxes are stacked 92 pixels apart from 35% of the viewport height,
 * and the cursor reads the shared menuSelection float to find its row, so the input handling and
 * these layouts must agree on the numbering.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;




namespace RENRERA
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {





        // main menu screen
        public void DrawMainMenu(GameTime gameTime)
        {
            // Clearing and resetting states come first because SpriteBatch.Begin on an earlier
            // frame left its own blend, depth and sampler states on the device.
            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            menuBackgroundCtrl.Draw();

            lensFlare.Enabled = false;
            spriteBatch.Begin();


            // menu title
            string gameName = "Main Menu";
            Vector2 nameSize = fontVeryLarge.MeasureString(gameName);
            // Half the measured string size is subtracted so the title is centered on 50% width,
            // 18% height. The orange copy is then drawn 2 pixels down and to the right, over the
            // dark red one.
            Vector2 namePos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.18f) - nameSize/2.0f;

            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.DarkRed);
            namePos = new Vector2(namePos.X + 2.0f, namePos.Y + 2.0f);
            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.Orange);
  
            // menu options
            Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.35f);
            
                // Each option box is placed at the running pos, which moves down 92 pixels before
                // every following box.
                messageBox.DrawBox(graphics,spriteBatch, pos, fontRegular, "Start", "Game", " ");
                
            pos += new Vector2(0.0f,92);
                messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "High",  "Scores", " ");
            
            // The unlock box exists only in trial mode, and it pushes Quit down one row: Quit is
            // the fourth box in trial mode and the third otherwise.
            if (trialMode)
            {
                pos += new Vector2(0.0f, 92);
                messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, "Unlock  Full  Game", " (Multiplayer / XBox Live)", " ");
            }

            pos += new Vector2(0.0f, 92);
                messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Quit", "Game", " ");
                

            // mouse cursor
            Vector2 cursorPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.345f) + new Vector2(0.0f, ((menuSelection-1.0f) * 92.0f) + ((float)Math.Sin(totalTime) * 5.0f));
            // menuSelection 4 means Quit in both modes. Without the unlock box, Quit is on the
            // third row, so the cursor is lifted one step: (4 - 1) * 92 = 276 pixels becomes 184,
            // the third row.
            if (menuSelection == 4.0f && !trialMode)
                cursorPos -= new Vector2(0.0f, 92.0f);
            // The cursors are drawn at 0.5 scale, so a quarter of the texture size is half the
            // drawn sprite. Subtracting it centers each arrow on a point 195 pixels left or right
            // of the option column.
            Vector2 cursorPos1 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195.0f, 0.0f);

            spriteBatch.Draw(cursorLeft, cursorPos1, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            Vector2 cursorPos2 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195.0f, 0.0f);

            spriteBatch.Draw(cursorRight, cursorPos2, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            // Called just before End, so anything it draws is layered over the menu sprites.
            DrawScreenFadeIn(gameTime);

            spriteBatch.End();

        }




        // mode select screen
        public void DrawModeSelect(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            menuBackgroundCtrl.Draw();
            lensFlare.Enabled = false;
            spriteBatch.Begin();

            // menu title
            string gameName = "Game Mode";
            Vector2 nameSize = fontVeryLarge.MeasureString(gameName);
            Vector2 namePos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.18f) - nameSize / 2.0f;

            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.DarkRed);
            namePos = new Vector2(namePos.X + 2.0f, namePos.Y + 2.0f);
            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.Orange);

            // menu options
            Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.35f);


            // There are four fixed rows: menuSelection 1 is Solo Play, 2 Local Multiplayer, 3 XBox
            // Live and 4 System Link, matching the cursor's (menuSelection - 1) * 92 offset.
            messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Solo", " Play", " ");

            pos += new Vector2(0.0f, 92);
            messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Local", " Multiplayer", " ");

            pos += new Vector2(0.0f, 92);
            messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, "XBox Live", " Online Game", " ");

            pos += new Vector2(0.0f, 92);
            messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "System", " Link", " ");


            // mouse cursor
            Vector2 cursorPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.345f) + new Vector2(0.0f, ((menuSelection - 1.0f) * 92.0f) + ((float)Math.Sin(totalTime) * 5.0f));
            Vector2 cursorPos1 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195.0f, 0.0f);

            spriteBatch.Draw(cursorLeft, cursorPos1, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            Vector2 cursorPos2 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195.0f, 0.0f);

            spriteBatch.Draw(cursorRight, cursorPos2, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            // In trial mode, three pairs of padlocks are drawn starting just past half the screen
            // height. Each pair has one padlock 80 pixels right of center and one 80 pixels left,
            // and each pair sits 92 pixels below the last, following the option spacing.
            if (trialMode)
            {
                Vector2 padlockPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.505f);

                // Subtracting (-80, 0) moves this padlock 80 pixels to the right. Half the texture
                // size is then removed so the picture is centered on that point.
                Vector2 padlockPos1 = padlockPos - new Vector2(-80.0f,0.0f) - new Vector2(padlockPicture.Width / 2, padlockPicture.Height / 2);
                spriteBatch.Draw(padlockPicture, padlockPos1, null, Color.White);

                Vector2 padlockPos2 = padlockPos - new Vector2(80.0f, 0.0f) - new Vector2(padlockPicture.Width / 2, padlockPicture.Height / 2);
                spriteBatch.Draw(padlockPicture, padlockPos2, null, Color.White);


                padlockPos1 += new Vector2(0.0f, 92.0f);
                spriteBatch.Draw(padlockPicture, padlockPos1, null, Color.White);

                padlockPos2 += new Vector2(0.0f, 92.0f);
                spriteBatch.Draw(padlockPicture, padlockPos2, null, Color.White);


                padlockPos1 += new Vector2(0.0f, 92.0f);
                spriteBatch.Draw(padlockPicture, padlockPos1, null, Color.White);

                padlockPos2 += new Vector2(0.0f, 92.0f);
                spriteBatch.Draw(padlockPicture, padlockPos2, null, Color.White);
            }
            DrawScreenFadeIn(gameTime);

            spriteBatch.End();

        }




        // lobby screen
        public void DrawLobby(GameTime gameTime)
        {

            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            menuBackgroundCtrl.Draw();
            lensFlare.Enabled = false;
            spriteBatch.Begin();

            // menu title

            string gameName = " ";

            // The title depends on gameMode. Any mode other than System Link or Live leaves a
            // blank string, which is still measured and drawn.
            if (gameMode == GameMode.SystemLink)
                gameName = "System Link Lobby";
            if (gameMode == GameMode.Live)
                gameName = "XBox Live Lobby";


            Vector2 nameSize = fontVeryLarge.MeasureString(gameName);
            Vector2 namePos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.18f) - nameSize / 2.0f;

            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.DarkRed);
            namePos = new Vector2(namePos.X + 2.0f, namePos.Y + 2.0f);
            spriteBatch.DrawString(fontVeryLarge, gameName, namePos, Color.Orange);

            // showAvailableSessions switches the lobby between its two-option menu (search or
            // create, menuSelection 1 or 2) and the session list. The two blocks are mutually
            // exclusive, so only one cursor is drawn.
            if (!networking.showAvailableSessions)
            {
                // menu options
                Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.35f);

                messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Search  For", " Game  Sessions", " ");

                pos += new Vector2(0.0f, 92);
                messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Create  New", " Game  Session", " ");

                // mouse cursor
                Vector2 cursorPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.345f) + new Vector2(0.0f, ((menuSelection - 1.0f) * 92.0f) + ((float)Math.Sin(totalTime) * 5.0f));
                Vector2 cursorPos1 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195.0f, 0.0f);

                spriteBatch.Draw(cursorLeft, cursorPos1, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                Vector2 cursorPos2 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195.0f, 0.0f);

                spriteBatch.Draw(cursorRight, cursorPos2, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            }

            if (networking.showAvailableSessions)
            {
                // Sessions are shown three per page, and sessionGroup counts the entries before
                // the current page. menuSelection 1-3 gives 0, 4-6 gives 3, and so on up to 24 for
                // anything above 24. Selections above 27 therefore keep the last page and put the
                // cursor below its three rows.
                int sessionGroup = 0;
                if (menuSelection > 3.0f) sessionGroup = 3;
                if (menuSelection > 6.0f) sessionGroup = 6;
                if (menuSelection > 9.0f) sessionGroup = 9;
                if (menuSelection > 12.0f) sessionGroup = 12;
                if (menuSelection > 15.0f) sessionGroup = 15;
                if (menuSelection > 18.0f) sessionGroup = 18;
                if (menuSelection > 21.0f) sessionGroup = 21;
                if (menuSelection > 24.0f) sessionGroup = 24;

                // menu options
                Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.35f);

                // i is a 1-based session number. An entry is drawn only when all three parallel
                // lists reach it, and pos still advances for a missing entry so the remaining rows
                // keep their places.
                for (int i = 1 + sessionGroup; i <= 3 + sessionGroup; i++)
                {
                    if (i <= networking.availableSessions.Count && i <= networking.availableSessionsName.Count && i <= networking.availableSessionsNoPlayers.Count)
                    {
                          // Each box shows the host name and the player count out of
                          // networking.maxGamers, both read at index i - 1.
                          messageBox.DrawBox(graphics, spriteBatch, pos, fontRegular, "Host: " + networking.availableSessionsName[i - 1], "Players: " + networking.availableSessionsNoPlayers[i - 1] + "/" + networking.maxGamers, " ");
                        
                    }
                    pos += new Vector2(0.0f, 92);
                }
                // Up and down arrows appear on every page whenever there are more than three
                // sessions. They are the left side button rotated by 90 and 270 degrees at
                // one-fifth scale, placed above and below the list.
                if (networking.availableSessions.Count > 3)
                {
                    Vector2 arrowPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.515f, graphics.GraphicsDevice.Viewport.Height * 0.285f);
                    spriteBatch.Draw(sideButtonLeft, arrowPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(90), Vector2.Zero, 0.2f, SpriteEffects.None, 0);
                    arrowPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.495f, graphics.GraphicsDevice.Viewport.Height * 0.725f);
                    spriteBatch.Draw(sideButtonLeft, arrowPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(270), Vector2.Zero, 0.2f, SpriteEffects.None, 0);
                }
                // mouse cursor
                Vector2 cursorPos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.345f) + new Vector2(0.0f, ((menuSelection - 1.0f) * 92.0f) + ((float)Math.Sin(totalTime) * 5.0f) - sessionGroup * 92);
                // The cursor subtracts sessionGroup * 92 so it stays within the three visible
                // rows. For menuSelection 5, sessionGroup is 3 and the offset is (5 - 1) * 92 - 3
                // * 92 = 92 pixels, which is the second row, where session 5 is shown.
                Vector2 cursorPos1 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(-195.0f, 0.0f);

                spriteBatch.Draw(cursorLeft, cursorPos1, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

                Vector2 cursorPos2 = cursorPos - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) + new Vector2(195.0f, 0.0f);

                spriteBatch.Draw(cursorRight, cursorPos2, null, Color.White, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            }

            // Lobby messages are drawn in both lobby states, centered horizontally at 80% of the
            // height, below the options.
            networking.DrawLobbyMessages(graphics, spriteBatch, new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                                            graphics.GraphicsDevice.Viewport.Height * 0.8f),
                                                            fontRegular);

            DrawScreenFadeIn(gameTime);
            spriteBatch.End();

        }




        // players select screen
        public void DrawPlayersScreen(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            menuBackgroundCtrl.Draw();
            lensFlare.Enabled = false;
            spriteBatch.Begin();

            // In local modes all four corner boxes are always drawn, with playingN passed for each
            // slot. The corner layout matches the in-game status boxes.
            if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
            {
                // 1st player
                Vector2 statusPos1 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.1f, graphics.GraphicsDevice.Viewport.Height * 0.1f);
                statusBox.DrawLobbyBoxLocal(graphics, spriteBatch, statusPos1, fontRegular, fontSmall, player.name1, player.gamerPicture1, 1, player.playing1);
                
                // 2nd player
                Vector2 statusPos2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.9f, graphics.GraphicsDevice.Viewport.Height * 0.1f) - new Vector2(statusBox.box.Width, 0.0f);
                statusBox.DrawLobbyBoxLocal(graphics, spriteBatch, statusPos2, fontRegular, fontSmall, player.name2, player.gamerPicture2, 2, player.playing2);

                // 3rd player
                Vector2 statusPos3 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.1f, graphics.GraphicsDevice.Viewport.Height * 0.9f) - new Vector2(0.0f, statusBox.box.Height);
                statusBox.DrawLobbyBoxLocal(graphics, spriteBatch, statusPos3, fontRegular, fontSmall, player.name3, player.gamerPicture3, 3, player.playing3);

                // 4th player
                Vector2 statusPos4 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.9f, graphics.GraphicsDevice.Viewport.Height * 0.9f) - new Vector2(statusBox.box.Width, statusBox.box.Height);
                statusBox.DrawLobbyBoxLocal(graphics, spriteBatch, statusPos4, fontRegular, fontSmall, player.name4, player.gamerPicture4, 4, player.playing4);

                // menu options
                Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.4f);

                messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, " Press  A  To", "Join / Leave Game", "A");


                pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.6f);

                // The start prompt names player.controllerNo as the player expected to press
                // Start.
                messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, " Player " + player.controllerNo + "  Press", "Start  When  Ready", "S");
            }

            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // 1st player
                Vector2 statusPos1 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.1f, graphics.GraphicsDevice.Viewport.Height * 0.1f);
                // Online, the local gamer always fills the top-left box, and remote gamers fill
                // the other corners only once assigned.
                statusBox.DrawLobbyBoxOnline(graphics, spriteBatch, statusPos1, fontRegular, fontSmall, player.name, player.gamerPicture, player.gamerRegion);

                // 2nd player
                if (networkPlayer2Assigned)
                {
                    Vector2 statusPos2 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.9f, graphics.GraphicsDevice.Viewport.Height * 0.1f) - new Vector2(statusBox.box.Width, 0.0f);
                    statusBox.DrawLobbyBoxOnline(graphics, spriteBatch, statusPos2, fontRegular, fontSmall, networkPlayer2Name, networkPlayer2Picture, networkPlayer2Region);

                }
                // 3rd player
                if (networkPlayer3Assigned)
                {
                    Vector2 statusPos3 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.1f, graphics.GraphicsDevice.Viewport.Height * 0.9f) - new Vector2(0.0f, statusBox.box.Height);
                    statusBox.DrawLobbyBoxOnline(graphics, spriteBatch, statusPos3, fontRegular, fontSmall, networkPlayer3Name, networkPlayer3Picture, networkPlayer3Region);

                }
                // 4th player
                if (networkPlayer4Assigned)
                {
                    Vector2 statusPos4 = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.9f, graphics.GraphicsDevice.Viewport.Height * 0.9f) - new Vector2(statusBox.box.Width, statusBox.box.Height);
                    statusBox.DrawLobbyBoxOnline(graphics, spriteBatch, statusPos4, fontRegular, fontSmall, networkPlayer4Name, networkPlayer4Picture, networkPlayer4Region);
                }

                Vector2 pos = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f, graphics.GraphicsDevice.Viewport.Height * 0.5f);

                // Only the host is ever offered a start prompt; guests always see the waiting
                // message instead.
                if (networking.networkHostLocal)
                {
                    // start 10 sec after level completed, triggered by host, so guest will be ready at same time on slow connections
                    if (this.totalTime > level.finishTime + 10.0f)
                        messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, " Press  Start  When", "Ready  To  Begin", "S");
                    else
                        messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, " Loading", "Please Wait", " ");
                }
                else
                    messageBox.DrawBox(graphics, spriteBatch, pos, fontSmall, " Waiting  For  Host", "To  Start  Game", " ");

                // Network messages use the same 10% / 27% anchor as during play.
                networking.DrawInGameMessages(graphics, spriteBatch, new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.1f,
                                                                                 graphics.GraphicsDevice.Viewport.Height * 0.27f),
                                              fontRegular, fontSmall);

            }

            DrawScreenFadeIn(gameTime);

            spriteBatch.End();

        }
    }




}
