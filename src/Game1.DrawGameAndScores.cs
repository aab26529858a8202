/*
 * Renders the in-game frame, the cancel-level and leave-network-game confirmation screens, and the
 * high score tables. Each screen that draws 3D content first resets the depth, blend and sampler
 * states, then issues its 3D draws. It then wraps all 2D text, boxes and cursors in one
 * SpriteBatch Begin/End pair, so the 2D layer lands on top. Which player slots appear depends on
 * gameMode: the local modes read the numbered per-slot fields on player, while System Link and
 * Live use player for the local gamer and the networkPlayerN fields for the others. The menus read
 * menuSelection, a float, to place the bobbing cursor and to pick a table.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;
#endregion


namespace RENRERA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        // DRAW GAME ACTIVE
        public void DrawGameActive(GameTime gameTime)
        {
            // CLEAR BACKBUFFER 
            GraphicsDevice.Clear(Color.Pink);
            
            // SET 3D RENDER STATES
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // These states are set on every frame because SpriteBatch.Begin leaves its own blend,
            // depth and sampler states on the device. Without the reset, the terrain and models
            // would draw with sprite blending and no depth testing.
            GraphicsDevice.BlendState = BlendState.Opaque;
            // LinearWrap repeats texture coordinates outside 0..1 instead of clamping them the way
            // SpriteBatch's default sampler does.
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // DRAW TERRAIN
            DrawTerrain(terrain, Matrix.Identity);

            // DRAW TREES AND SKY
            trees.Draw(viewMatrix, projectionMatrix);
            sky.Draw(viewMatrix, projectionMatrix);
            // The lens flare stays off while a fade-in is running and is switched on only once
            // fadeIn reaches zero. The menu and high score screens switch it back off, so this
            // shared flag carries over from one screen to the next.
            if (fadeIn == 0)
                lensFlare.Enabled = true;

            // DRAW AVATARS
            if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
            {
                // In local modes an avatar is drawn only for a slot that has joined (playingN) and
                // still has lives, so a player who runs out of lives drops out of the scene while
                // their status box keeps showing.
                if (player.playing1 && player.lives1 > 0)
                    avatar1.Draw(viewMatrix, projectionMatrix);
                if (player.playing2 && player.lives2 > 0)
                    avatar2.Draw(viewMatrix, projectionMatrix);
                if (player.playing3 && player.lives3 > 0)
                    avatar3.Draw(viewMatrix, projectionMatrix);
                if (player.playing4 && player.lives4 > 0)
                    avatar4.Draw(viewMatrix, projectionMatrix);
            }

            // In networked modes slot 1 is always the local gamer, read from the single-gamer
            // fields on player. Slots 2 to 4 appear only once a remote gamer is assigned to them
            // and has lives left.
            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                if (player.lives > 0) avatar1.Draw(viewMatrix, projectionMatrix);
                if (networkPlayer2Assigned && networkPlayer2Lives > 0) avatar2.Draw(viewMatrix, projectionMatrix);
                if (networkPlayer3Assigned && networkPlayer3Lives > 0) avatar3.Draw(viewMatrix, projectionMatrix);
                if (networkPlayer4Assigned && networkPlayer4Lives > 0) avatar4.Draw(viewMatrix, projectionMatrix);
            }


            // DRAW HEDGES AND THEIR BILLBOARDS
            hedges.Draw(viewMatrix, projectionMatrix);

            
            // DRAW BOVINES AND THEIR BILLBOARDS
            bovines.Draw(viewMatrix, projectionMatrix);
            

            // DRAW LEVEL BOTTLES AND GATE
            level.Draw(viewMatrix, projectionMatrix);

            // BEGIN SPRITE BATCH DRAW
            spriteBatch.Begin();

            // STATUS BOX VARIABLES
            Vector2 sbLocation1;
            // The status boxes sit in the screen corners at 10% and 90% of the viewport. The right
            // and bottom boxes subtract the box width or height, so the box's far edge, not its
            // origin, lands on the 90% line.
            Vector2 sbLocation2;
            Vector2 sbLocation3;
            Vector2 sbLocation4;
            bool sbTalking;

            // PLAYER 1-4 INFO (SOLO AND LOCAL MULTI)
            if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
            {
                // The literal 1 to 4 passed after the lives count is the slot number handed to
                // DrawGameBoxLocal.
                if (player.playing1 == true)
                {
                    sbLocation1 = new Vector2(GraphicsDevice.Viewport.Width * 0.10f,
                                              GraphicsDevice.Viewport.Height * 0.10f);
                    statusBox.DrawGameBoxLocal(graphics, spriteBatch, sbLocation1, fontRegular, fontSmall,
                        player.name1, player.gamerPicture1, player.score1, player.lives1, 1, totalTime, trialMode);
                    
                }
                if (player.playing2 == true)
                {
                    // Example: on a 1280x720 viewport with a 300-pixel-wide box, X = 1280 * 0.90 -
                    // 300 = 852. The box then ends at pixel 1152, mirroring the 128-pixel left
                    // margin of box 1.
                    sbLocation2 = new Vector2(GraphicsDevice.Viewport.Width * 0.90f,
                                              GraphicsDevice.Viewport.Height * 0.10f) -
                                              new Vector2(statusBox.box.Width, 0);
                    statusBox.DrawGameBoxLocal(graphics, spriteBatch, sbLocation2, fontRegular, fontSmall,
                        player.name2, player.gamerPicture2, player.score2, player.lives2, 2, totalTime, trialMode);

                }
                if (player.playing3 == true)
                {
                    sbLocation3 = new Vector2(GraphicsDevice.Viewport.Width * 0.10f,
                        GraphicsDevice.Viewport.Height * 0.90f) - new Vector2(0, statusBox.box.Height);
                    statusBox.DrawGameBoxLocal(graphics, spriteBatch, sbLocation3, fontRegular, fontSmall,
                        player.name3, player.gamerPicture3, player.score3, player.lives3, 3, totalTime, trialMode);

                }
                if (player.playing4 == true)
                {
                    // Both width and height are subtracted so this box's lower-right corner sits
                    // at 90% on each axis.
                    sbLocation4 = new Vector2(GraphicsDevice.Viewport.Width * 0.90f,
                        GraphicsDevice.Viewport.Height * 0.90f) -
                        new Vector2(statusBox.box.Width, statusBox.box.Height);
                    statusBox.DrawGameBoxLocal(graphics, spriteBatch, sbLocation4, fontRegular, fontSmall,
                        player.name4, player.gamerPicture4, player.score4, player.lives4, 4, totalTime, trialMode);

                }
            }


            // SYSTEM LINK and XBOX LIVE INFO
            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // The local gamer's box is drawn with no assigned check. It uses name,
                // gamerPicture, score, lives and gamerRegion rather than the numbered local-mode
                // fields.
                sbLocation1 = new Vector2(GraphicsDevice.Viewport.Width * 0.10f,
                                          GraphicsDevice.Viewport.Height * 0.10f);
                // TALKING INDICATOR
                sbTalking = networkPlayer1Talking;
                statusBox.DrawGameBoxOnline(graphics, spriteBatch, sbLocation1, fontRegular, fontSmall,
                        player.name, player.gamerPicture, player.score, player.lives, totalTime, sbTalking, player.gamerRegion);

                // Remote boxes use the same corner layout as the local modes. sbTalking is
                // reloaded before each call, so every box shows its own gamer's talking state.
                if (networkPlayer2Assigned == true)
                {
                    sbLocation2 = new Vector2(GraphicsDevice.Viewport.Width * 0.90f,
                                              GraphicsDevice.Viewport.Height * 0.10f) -
                                              new Vector2(statusBox.box.Width, 0);
                    // TALKING INDICATOR
                    sbTalking = networkPlayer2Talking;
                    statusBox.DrawGameBoxOnline(graphics, spriteBatch, sbLocation2, fontRegular, fontSmall,
                        networkPlayer2Name, networkPlayer2Picture, networkPlayer2Score, networkPlayer2Lives,
                        totalTime, sbTalking, networkPlayer2Region);

                }
                if (networkPlayer3Assigned == true)
                {
                    sbLocation3 = new Vector2(GraphicsDevice.Viewport.Width * 0.10f,
                        GraphicsDevice.Viewport.Height * 0.90f) - new Vector2(0, statusBox.box.Height);
                    // TALKING INDICATOR
                    sbTalking = networkPlayer3Talking;
                    statusBox.DrawGameBoxOnline(graphics, spriteBatch, sbLocation3, fontRegular, fontSmall,
                        networkPlayer3Name, networkPlayer3Picture, networkPlayer3Score, networkPlayer3Lives,
                        totalTime, sbTalking, networkPlayer3Region);

                }
                if (networkPlayer4Assigned == true)
                {
                    sbLocation4 = new Vector2(GraphicsDevice.Viewport.Width * 0.90f,
                        GraphicsDevice.Viewport.Height * 0.90f) -
                        new Vector2(statusBox.box.Width, statusBox.box.Height);
                    // TALKING INDICATOR
                    sbTalking = networkPlayer4Talking;
                    statusBox.DrawGameBoxOnline(graphics, spriteBatch, sbLocation4, fontRegular, fontSmall,
                        networkPlayer4Name, networkPlayer4Picture, networkPlayer4Score, networkPlayer4Lives,
                        totalTime, sbTalking, networkPlayer4Region);
                }

                // In-game network messages are anchored at the left margin, 27% of the way down
                // the screen.
                networking.DrawInGameMessages(graphics, spriteBatch,
                    new Vector2(GraphicsDevice.Viewport.Width * 0.10f, GraphicsDevice.Viewport.Height * 0.27f),
                    fontRegular, fontSmall);

            }


            // LEVEL CLEAR / LEVEL FAIL OVERLAY
            level.DrawOverlays(graphics, spriteBatch, totalTime, fontVeryLarge, fontRegular, fontSmall);


            // DRAW SCREEN FADE
            DrawScreenFadeIn(gameTime);


            // END SPRITEBATCH DRAW
            spriteBatch.End();
        }


        /// <summary>
        /// Draws the "Cancel Level?" confirmation over the animated menu background. The cursor row
        /// follows menuSelection: 1 lands on Yes, 2 on No, and 3 on the unlock box that trial mode
        /// adds.
        /// </summary>
        public void DrawLevelCancel(GameTime gameTime)
        {

            // CLEAR BACKBUFFER 
            GraphicsDevice.Clear(Color.Black);

            // SET 3D RENDER STATES
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // DRAW BACKGROUND
            menuBackgroundCtrl.Draw();
            // Disabling the lens flare keeps it off while this screen is shown; DrawGameActive
            // turns it back on after the fade-in.
            lensFlare.Enabled = false;

            spriteBatch.Begin();
            
            // DRAW TITLE
            string title = "Cancel Level?";
            Vector2 titleSize = fontVeryLarge.MeasureString(title);
            Vector2 position;

            // The title is centered by subtracting half its measured size from the point at 50%
            // width and 28% height.
            position = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                            GraphicsDevice.Viewport.Height * 0.28f) - titleSize / 2;
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.DarkRed);
            // The DarkRed copy is drawn first and the Orange copy 2 pixels down and to the right
            // on top of it, so the red shows as a shadow edge.
            position = new Vector2(position.X + 2, position.Y + 2);
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.Orange);

            // MESSAGE BOX
            position = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                            GraphicsDevice.Viewport.Height * 0.45f);
            messageBox.DrawBox(graphics, spriteBatch, position, fontRegular, "Yes", "Return To Menu", " ");
            // Options are stacked 92 pixels apart from 45% of the height. The cursor math below
            // uses the same 92-pixel step, so changing one spacing means changing the other too.
            position = position + new Vector2(0, 92);
            messageBox.DrawBox(graphics, spriteBatch, position, fontRegular, "No", "Keep On Playing", " ");

            if (trialMode)
            {
                position = position + new Vector2(0, 92);
                messageBox.DrawBox(graphics, spriteBatch, position, fontSmall, "Unlock Full Game", " (Multiplayer / XBox Live)", " ");
            }


            // MENU CURSOR
            Vector2 cursorPosition;
            Vector2 cursorPosition2;
            // The cursor sits at 44.5% of the height plus 92 pixels per selection step, so
            // selection 1 is on the first box. The term sin(totalTime) * 5 bobs it up and down by
            // up to 5 pixels. For example, menuSelection 2 puts it 92 pixels lower, on No.
            cursorPosition = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                GraphicsDevice.Viewport.Height * 0.445f) +
                new Vector2(0, ((menuSelection - 1f) * 92f) + ((float)Math.Sin(totalTime) * 5.0f));
            // The cursor textures are drawn at half scale, so subtracting a quarter of the texture
            // size centers the scaled sprite. The -195 and +195 offsets place the two arrows on
            // either side of the box.
            position = cursorPosition - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) +
                new Vector2(-195, 0);
            spriteBatch.Draw(cursorLeft, position, null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            cursorPosition2 = cursorPosition - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) +
                new Vector2(195, 0);
            spriteBatch.Draw(cursorRight, cursorPosition2, null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);

            // DRAW SCREEN FADE IN
            DrawScreenFadeIn(gameTime);

            spriteBatch.End();


        }


        /// <summary>
        /// Draws the "End Game?" prompt for leaving a network game. Unlike the other screens here,
        /// it does not clear the back buffer, reset render states, draw a background or run the
        /// screen fade. Beneath its text it only draws the black texture at the top-left corner,
        /// tinted with alpha 220.
        /// </summary>
        public void DrawLeaveNetworkGame(GameTime gameTime)
        {
            
            spriteBatch.Begin();
            spriteBatch.Draw(black, Vector2.Zero, null,
                new Color(255, 255, 255, 220), 0, Vector2.Zero,
                1, SpriteEffects.None, 1f);

            // DRAW TITLE
            string title = "End Game?";
            Vector2 titleSize = fontVeryLarge.MeasureString(title);
            Vector2 position;

            position = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                            graphics.GraphicsDevice.Viewport.Height * 0.28f) - titleSize / 2;
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.DarkRed);
            position = new Vector2(position.X + 2, position.Y + 2);
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.Orange);

            // MESSAGE BOX
            position = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                            GraphicsDevice.Viewport.Height * 0.45f);
            // There are only two options here, so menuSelection 1 is Yes (disconnect) and 2 is No.
            // The cursor uses the same 44.5% plus 92-pixel formula as the cancel screen.
            messageBox.DrawBox(graphics, spriteBatch, position, fontRegular, "Yes", "Disconnect From Game", " ");
            position = position + new Vector2(0, 92);
            messageBox.DrawBox(graphics, spriteBatch, position, fontRegular, "No", "Keep On Playing", " ");

            // MENU CURSOR
            Vector2 cursorPosition;
            Vector2 cursorPosition2;
            cursorPosition = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                GraphicsDevice.Viewport.Height * 0.445f) +
                new Vector2(0, ((menuSelection - 1f) * 92f) + ((float)Math.Sin(totalTime) * 5.0f));
            position = cursorPosition - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) +
                new Vector2(-195, 0);
            spriteBatch.Draw(cursorLeft, position, null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            cursorPosition2 = cursorPosition - new Vector2(cursorLeft.Width / 4, cursorLeft.Height / 4) +
                new Vector2(195, 0);
            spriteBatch.Draw(cursorRight, cursorPosition2, null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            
            spriteBatch.End();


        }


        /// <summary>
        /// Draws one of four high score tables chosen by menuSelection: 1 solo, 2 local
        /// multiplayer, 3 Live, 4 System Link. Any other value leaves a blank title and empty name
        /// and score columns.
        /// </summary>
        public void DrawHighScores(GameTime gameTime)
        {
            // CLEAR BACKBUFFER 
            GraphicsDevice.Clear(Color.Black);

            // SET 3D RENDER STATES
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // DRAW BACKGROUND
            menuBackgroundCtrl.Draw();
            lensFlare.Enabled = false;

            spriteBatch.Begin();

            // DRAW TITLE
            string title = " ";
            if (menuSelection == 1f) title = "Solo";
            if (menuSelection == 2f) title = "Multiplayer";
            if (menuSelection == 3f) title = "XBox Live";
            if (menuSelection == 4f) title = "System Link";
            Vector2 titleSize = fontVeryLarge.MeasureString(title);
            Vector2 position;
            string playerPlaceText, playerNameText, playerScoreText;
            Vector2 playerPlaceLocation, playerNameLocation, playerScoreLocation;

            position = new Vector2(GraphicsDevice.Viewport.Width * 0.5f,
                GraphicsDevice.Viewport.Height * 0.18f) - titleSize / 2;
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.DarkRed);
            position = new Vector2(position.X + 2, position.Y + 2);
            spriteBatch.DrawString(fontVeryLarge, title, position, Color.Orange);

            position = new Vector2(GraphicsDevice.Viewport.Width * 0.1f,
                GraphicsDevice.Viewport.Height * 0.31f);
            // The translucent panel behind the table starts at 10% width and 31% height, just
            // above and to the left of the first row.
            spriteBatch.Draw(highScoreBox, position, null,
                new Color(255, 255, 255, 200), 0, Vector2.Zero,
                1, SpriteEffects.None, 0);

            // SIDE ARROWS
            position = new Vector2(GraphicsDevice.Viewport.Width * 0.15f,
                GraphicsDevice.Viewport.Height * 0.18f) -
                new Vector2(sideButtonLeft.Width / 2, sideButtonLeft.Height * 0.4f);
            // The side buttons flank the title at 15% and 85% width. Subtracting half the width
            // and 40% of the height positions each texture around that point.
            spriteBatch.Draw(sideButtonLeft, position, null,
                new Color(255, 255, 255, 200), 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            position = new Vector2(GraphicsDevice.Viewport.Width * 0.85f,
                GraphicsDevice.Viewport.Height * 0.18f) -
                new Vector2(sideButtonRight.Width / 2, sideButtonRight.Height * 0.4f);
            spriteBatch.Draw(sideButtonRight, position, null,
              new Color(255, 255, 255, 200), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            // HighScore Drawing
            playerPlaceText = " ";
            playerNameText = " ";
            playerScoreText = " ";
            // Rows start at 13% width and 33% height. The name column is 50 pixels to the right of
            // the place, and the score column a further 165 pixels.
            playerPlaceLocation = new Vector2(GraphicsDevice.Viewport.Width * 0.13f,
                GraphicsDevice.Viewport.Height * 0.33f);
            playerNameLocation = new Vector2(playerPlaceLocation.X + 50f, playerPlaceLocation.Y);
            playerScoreLocation = new Vector2(playerNameLocation.X + 165f, playerNameLocation.Y);

            // The loop bound comes from soloHighScores for every table, so the multiplayer, Live
            // and System Link arrays must be at least that long or the indexing below throws.
            for (int i = 0; i < soloHighScores.highScoreSize; i++)
            {
                // Ordinal suffix: index 0 gives 1st, 1 gives 2nd, 2 gives 3rd, and every later
                // index gets th, as in 4th.
                playerPlaceText = (i + 1).ToString();
                if (i == 0) playerPlaceText = playerPlaceText + "st";
                if (i == 1) playerPlaceText = playerPlaceText + "nd";
                if (i == 2) playerPlaceText = playerPlaceText + "rd";
                if (i > 2) playerPlaceText = playerPlaceText + "th";


                // The name is reset to a blank on each row, so a null slot in the chosen table
                // shows nothing rather than the previous row's name.
                playerNameText = " ";
                if (menuSelection == 1f)
                {
                    if (soloHighScores.playersNames[i] != null)
                        playerNameText = soloHighScores.playersNames[i];
                    playerScoreText = soloHighScores.playersScores[i].ToString();
                }
                if (menuSelection == 2f)
                {
                    if (multiHighScores.playersNames[i] != null)
                        playerNameText = multiHighScores.playersNames[i];
                    playerScoreText = multiHighScores.playersScores[i].ToString();
                }
                if (menuSelection == 3f)
                {
                    if (liveHighScores.playersNames[i] != null)
                        playerNameText = liveHighScores.playersNames[i];
                    playerScoreText = liveHighScores.playersScores[i].ToString();
                }
                if (menuSelection == 4f)
                {
                    if (linkHighScores.playersNames[i] != null)
                        playerNameText = linkHighScores.playersNames[i];
                    playerScoreText = linkHighScores.playersScores[i].ToString();
                }
 
                spriteBatch.DrawString(fontSmall, playerPlaceText, playerPlaceLocation, Color.DarkRed);
                spriteBatch.DrawString(fontSmall, playerPlaceText, playerPlaceLocation + Vector2.One, Color.Orange);
                
                if (playerNameText != null)
                {
                    spriteBatch.DrawString(fontSmall, playerNameText, playerNameLocation, Color.DarkRed);
                    spriteBatch.DrawString(fontSmall, playerNameText, playerNameLocation + Vector2.One, Color.Orange);
                }

                // A score of exactly 0 is not drawn, so an unused slot shows only its place number
                // and whatever name it holds.
                if (playerScoreText != "0")
                {
                    spriteBatch.DrawString(fontSmall, playerScoreText, playerScoreLocation, Color.DarkRed);
                    spriteBatch.DrawString(fontSmall, playerScoreText, playerScoreLocation + Vector2.One, Color.Orange);
                }

                playerPlaceLocation = new Vector2(playerPlaceLocation.X,
                    playerPlaceLocation.Y + 35);
                playerNameLocation = new Vector2(playerNameLocation.X,
                    playerNameLocation.Y + 35);
                playerScoreLocation = new Vector2(playerScoreLocation.X,
                    playerScoreLocation.Y + 35);

                // After the tenth entry (i == 9) the positions jump to a second column at 55%
                // width, back at 33% height, so entries 11 onward fill the right half. Any entries
                // past 20 keep extending that column downward in 35-pixel steps.
                if (i == 9)
                {
                    playerPlaceLocation = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.55f,
                     graphics.GraphicsDevice.Viewport.Height * 0.33f);
                    playerNameLocation = new Vector2(playerPlaceLocation.X + 50f, playerPlaceLocation.Y);
                    playerScoreLocation = new Vector2(playerNameLocation.X + 165f, playerNameLocation.Y);
                }


            }

            // DRAW SCREEN FADE
            DrawScreenFadeIn(gameTime);

            spriteBatch.End();
        }

    }
}
