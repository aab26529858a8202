/*
 * Draws translucent per-player status panels: an in-game and a lobby version, each for local and
 * online players. Every element is placed at a fraction of the box texture's width and height, so
 * the layout scales with that texture. The public textures must be assigned before any draw call,
 * because `box` and `padInUse` are read for their sizes. Calls must come between
 * `SpriteBatch.Begin` and `End`. Most text is drawn twice, a dark copy and then a bright copy
 * shifted one pixel down-right, to give a drop shadow. Only `DrawGameBoxLocal` reads or changes
 * the instance's toggle state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RENRERA
{
    /// <summary>
    /// Because `showScore` and `toggleTime` live on the instance, one StatusBox drawing several
    /// players in a frame gives them the same phase. The first call past the deadline flips the
    /// state and moves `toggleTime`, so later calls in that frame see no new flip.
    /// </summary>
    class StatusBox
    {
        /// <summary>
        /// Panel background; its Width and Height are the reference for every offset in the draw
        /// methods.
        /// </summary>
        public Texture2D box;
        /// <summary>
        /// Shown for controller number 0. It is drawn using `padInUse`'s centre as origin, so it
        /// should match that texture's size.
        /// </summary>
        public Texture2D noPad;
        public Texture2D padInUse;
        /// <summary>
        /// One copy is drawn per remaining life, 22 pixels apart.
        /// </summary>
        public Texture2D heart;
        /// <summary>
        /// Used together with `buttonShadow` only in the unlock prompt that trial mode alternates
        /// with the score.
        /// </summary>
        public Texture2D buttonX;
        public Texture2D buttonShadow;

        /// <summary>
        /// Chooses between the score-and-hearts view and the unlock prompt in `DrawGameBoxLocal`.
        /// It is forced true whenever trial mode is off.
        /// </summary>
        public bool showScore;
        /// <summary>
        /// Holds the `totalTime` of the last flip. Starting at 0 means the first flip happens once
        /// `totalTime` exceeds 5.
        /// </summary>
        public float toggleTime;

        public StatusBox()
        {
            // Starting hidden means a trial player sees the unlock prompt first. Outside trial
            // mode, the first draw sets this to true.
            showScore = false;
            toggleTime = 0;
        }

        /// <summary>
        /// Draws the background, name, controller icon, picture, and then either the score with
        /// hearts or the unlock prompt. `totalTime` must be in the same unit as the 5-unit toggle
        /// interval.
        /// </summary>
        public void DrawGameBoxLocal(
            GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch,
            Vector2 boxPosition,
            SpriteFont fontRegular,
            SpriteFont fontSmall,
            string gamerName,
            Texture2D gamerPicture,
            float gamerScore,
            int gamerLives,
            float controllerNo,
            float totalTime,
            bool trialMode
            )
        {
            // Alpha 150 of 255 leaves the background partly see-through. The lobby panels use 200.
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,150), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 nameSize = fontRegular.MeasureString(gamerName);
                Color nameColor = Color.Orange;

                // Centres the name on the point at 50% width and 25% height. For example, a
                // 200x100 box and an 80x20 name give boxPosition + (100,25) − (40,10) =
                // boxPosition + (60,15).
                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - nameSize / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                // Because the bright copy moves down-right, the dark copy shows along the top-left
                // edges as a shadow.
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, nameColor);
            }

            Vector2 padPos = boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f);
            // Integer division, so an odd width such as 65 gives 32. Used as the rotation origin,
            // so `padPos` is the icon's centre and not its corner.
            Vector2 padCenter = new Vector2(padInUse.Width / 2, padInUse.Height / 2);

            // `controllerNo` is a float compared to exact whole numbers. Any value outside 0–4, or
            // a fraction, draws no icon. Values 1–4 rotate the same texture by 0°, 90°, 270° and
            // 180°.
            if (controllerNo == 0)
            {
                spriteBatch.Draw(noPad, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(0), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 1)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(0), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 2)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(90), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 3)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(270), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 4)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255, 255, 255, 200), MathHelper.ToRadians(180), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            Vector2 gamerPicPos = boxPosition + new Vector2(box.Width * 0.32f, box.Height * 0.45f);
            if (gamerPicture != null)
            {
                // Drawn from its top-left corner at half scale, unlike the centred pad icon.
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            if (trialMode)
            {
                // The comparison is strict. With toggleTime 0, a totalTime of 5.2 flips the view
                // and sets toggleTime to 5.2, and the next flip needs a time above 10.2.
                if (totalTime > toggleTime + 5)
                {
                    toggleTime = totalTime;
                    showScore = !showScore;
                }
            }
            else
            {
                // `toggleTime` is left as it is, so returning to trial mode flips at once if more
                // than 5 units have passed since the last flip.
                showScore = true;
            }

            if (showScore)
            {
                // Float formatting follows the current culture and shows any fraction, e.g. "Score
                // 12.5".
                string text = "Score " + gamerScore.ToString();
                Vector2 scorePos = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.38f);
                spriteBatch.DrawString(fontSmall, text, scorePos, Color.DarkRed);
                scorePos = new Vector2(scorePos.X + 1, scorePos.Y + 1);
                spriteBatch.DrawString(fontSmall, text, scorePos, Color.Orange);

                Vector2 heartPos = boxPosition + new Vector2(box.Width * 0.54f,box.Height * 0.63f);

                // Zero or negative lives draw no hearts. Three lives sit at x offsets 0, 22 and 44
                // from `heartPos`.
                for (int i = 0; i < gamerLives; i++)
                {
                    spriteBatch.Draw(heart, heartPos, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    heartPos += new Vector2(22, 0);
                }
            }

            // `showScore` is not changed after the check above, so exactly one of the two blocks
            // runs.
            if (!showScore)
            {
                Vector2 buttonPos = boxPosition + new Vector2(box.Width * 0.52f, box.Height * 0.48f);
                // The shadow sits 4 pixels up-left of the button at alpha 50.
                Vector2 shadowPos = buttonPos - new Vector2(4, 4);

                spriteBatch.Draw(buttonShadow, shadowPos, null, new Color(255,255,255,50), 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.Draw(buttonX, buttonPos, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

                string buttonXText = "X";
                Vector2 buttonXTextSize = fontSmall.MeasureString(buttonXText);
                // Centres the letter on the button texture's midpoint rather than on the box.
                Vector2 buttonXTextPos = buttonPos + new Vector2(buttonX.Width * 0.5f, buttonX.Height * 0.5f) - buttonXTextSize / 2;

                spriteBatch.DrawString(fontSmall, buttonXText, buttonXTextPos, Color.White);

                string unlockText = "Unlock";
                Vector2 unlockTextSize = fontSmall.MeasureString(unlockText);
                // "Unlock" and "Game" are each centred on their own point, near 80% width, so the
                // shorter word still lines up under the longer one.
                Vector2 unlockTextPos = boxPosition + new Vector2(box.Width * 0.8f, box.Height * 0.54f) - unlockTextSize/2;
                Color shadowColor = Color.DarkRed;
                Color textColor = Color.Orange;

                spriteBatch.DrawString(fontSmall, unlockText, unlockTextPos, shadowColor);
                unlockTextPos = new Vector2(unlockTextPos.X + 1, unlockTextPos.Y + 1);
                spriteBatch.DrawString(fontSmall, unlockText, unlockTextPos, textColor);

                string gameText = "Game";
                Vector2 gameTextSize = fontSmall.MeasureString(gameText);
                Vector2 gameTextPos = boxPosition + new Vector2(box.Width * 0.78f, box.Height * 0.73f) - gameTextSize / 2;

                spriteBatch.DrawString(fontSmall, gameText, gameTextPos, shadowColor);
                gameTextPos = new Vector2(gameTextPos.X + 1, gameTextPos.Y + 1);
                spriteBatch.DrawString(fontSmall, gameText, gameTextPos, textColor);
            }
        }

        /// <summary>
        /// Online in-game panel. It always shows the score and hearts and does not use or change
        /// the trial toggle state. It puts the region text where the local panel shows the
        /// controller icon.
        /// </summary>
        public void DrawGameBoxOnline(
            GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch,
            Vector2 boxPosition,
            SpriteFont fontRegular,
            SpriteFont fontSmall,
            string gamerName,
            Texture2D gamerPicture,
            float gamerScore,
            int gamerLives,
            float totalTime,
            bool talking,
            string region)
        {
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,150), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 nameSize = fontRegular.MeasureString(gamerName);
                Color nameColor = Color.Orange;

                // A talking player's name turns white while its dark shadow stays the same.
                if (talking) { nameColor = Color.White; }

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - nameSize / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, nameColor);
            }

            Vector2 gamerPicPos = boxPosition + new Vector2(box.Width * 0.32f, box.Height * 0.45f);
            if (gamerPicture != null)
            {
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            if (region != null)
            {
                Vector2 regionSize = fontSmall.MeasureString(region);
                // Centred on the same point, (22%, 63%), that the local panel uses as the pad
                // icon's centre.
                Vector2 regionPos= boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f) - regionSize / 2;
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.DarkRed);
                regionPos= new Vector2(regionPos.X + 1, regionPos.Y + 1);
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.Orange);
            }

            // Drawn at the same spot as in the local panel, but with no trial-mode alternative.
            string text = "Score " + gamerScore.ToString();
            Vector2 scorePos = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.38f);
            spriteBatch.DrawString(fontSmall, text, scorePos, Color.DarkRed);
            scorePos = new Vector2(scorePos.X + 1, scorePos.Y + 1);
            spriteBatch.DrawString(fontSmall, text, scorePos, Color.Orange);

            Vector2 heartPos = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.63f);

            for (int i = 0; i < gamerLives; i++)
            {
                spriteBatch.Draw(heart, heartPos, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                heartPos += new Vector2(22, 0);
            }
        }

        /// <summary>
        /// Lobby panel for a local player. It uses the same name, pad icon and picture layout as
        /// `DrawGameBoxLocal`, plus a status line in place of score and hearts.
        /// </summary>
        public void DrawLobbyBoxLocal(
            GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch,
            Vector2 boxPosition,
            SpriteFont fontRegular,
            SpriteFont fontSmall,
            string gamerName,
            Texture2D gamerPicture,
            float controllerNo,
            bool playing)
        {
            // Alpha 200, more solid than the in-game panels' 150.
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,200), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 nameSize = fontRegular.MeasureString(gamerName);

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - nameSize / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.Orange);
            }

            Vector2 padPos = boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f);
            Vector2 padCenter = new Vector2(padInUse.Width / 2, padInUse.Height / 2);

            // Same controller-to-rotation mapping as `DrawGameBoxLocal`. Values outside 0–4 draw
            // no icon.
            if (controllerNo == 0)
            {
                spriteBatch.Draw(noPad, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(0), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 1)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(0), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 2)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(90), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 3)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(270), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            if (controllerNo == 4)
            {
                spriteBatch.Draw(padInUse, padPos, null, new Color(255,255,255,200), MathHelper.ToRadians(180), padCenter, 0.5f, SpriteEffects.None, 0);
            }

            Vector2 gamerPicPos = boxPosition + new Vector2(box.Width * 0.32f, box.Height * 0.45f);
            if (gamerPicture != null)
            {
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            // Both states are centred at (70%, 60%) with a black shadow. Only the text and its
            // bright colour differ.
            if (playing)
            {
                string statusText = "Playing";
                Vector2 statusTextSize = fontSmall.MeasureString(statusText);
                Vector2 statusTextPos = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - statusTextSize/2;

                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.Black);
                statusTextPos = new Vector2(statusTextPos.X + 1, statusTextPos.Y + 1);
                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.GreenYellow);
            }
            else
            {
                string statusText = "Not Playing";
                Vector2 statusTextSize = fontSmall.MeasureString(statusText);
                Vector2 statusTextPos = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - statusTextSize/2;

                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.Black);
                statusTextPos = new Vector2(statusTextPos.X + 1, statusTextPos.Y + 1);
                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.DarkRed);
            }
        }

        /// <summary>
        /// Lobby panel for an online player, with region text instead of a controller icon.
        /// </summary>
        public void DrawLobbyBoxOnline(GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch,
            Vector2 boxPosition,
            SpriteFont fontRegular,
            SpriteFont fontSmall,
            string gamerName,
            Texture2D gamerPicture,
            string region)
        {
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,200), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 nameSize = fontRegular.MeasureString(gamerName);

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - nameSize / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.Orange);
            }

            Vector2 gamerPicPos = boxPosition + new Vector2(box.Width * 0.32f, box.Height * 0.45f);
            if (gamerPicture != null)
            {
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            if (region != null)
            {
                Vector2 regionSize = fontSmall.MeasureString(region);
                Vector2 regionPos= boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f) - regionSize / 2;
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.DarkRed);
                regionPos= new Vector2(regionPos.X + 1, regionPos.Y + 1);
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.Orange);
            }

                // Drawn whatever the player's state, since this method takes no status parameter.
                string statusText = "Ready";
                Vector2 statusTextSize = fontSmall.MeasureString(statusText);
                Vector2 statusTextPos = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - statusTextSize/2;

                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.Black);
                statusTextPos = new Vector2(statusTextPos.X + 1, statusTextPos.Y + 1);
                spriteBatch.DrawString(fontSmall, statusText, statusTextPos, Color.GreenYellow);
        }
    }
}
