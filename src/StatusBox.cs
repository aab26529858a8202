using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RENRERA
{
    class StatusBox
    {
        public Texture2D box;
        public Texture2D noPad;
        public Texture2D padInUse;
        public Texture2D heart;
        public Texture2D buttonX;
        public Texture2D buttonShadow;

        public bool showScore;
        public float toggleTime;

        public StatusBox()
        {
            showScore = false;
            toggleTime = 0;
        }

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
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,150), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 c = fontRegular.MeasureString(gamerName);
                Color col = Color.Orange;

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - c / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, col);
            }

            Vector2 padPos = boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f);
            Vector2 padCenter = new Vector2(padInUse.Width / 2, padInUse.Height / 2);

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
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            if (trialMode)
            {
                if (totalTime > toggleTime + 5)
                {
                    toggleTime = totalTime;
                    showScore = !showScore;
                }
            }
            else
            {
                showScore = true;
            }

            if (showScore)
            {
                string text = "Score " + gamerScore.ToString();
                Vector2 scorePos = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.38f);
                spriteBatch.DrawString(fontSmall, text, scorePos, Color.DarkRed);
                scorePos = new Vector2(scorePos.X + 1, scorePos.Y + 1);
                spriteBatch.DrawString(fontSmall, text, scorePos, Color.Orange);

                Vector2 lp = boxPosition + new Vector2(box.Width * 0.54f,box.Height * 0.63f);

                for (int i = 0; i < gamerLives; i++)
                {
                    spriteBatch.Draw(heart, lp, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    lp += new Vector2(22, 0);
                }
            }

            if (!showScore)
            {
                Vector2 bp = boxPosition + new Vector2(box.Width * 0.52f, box.Height * 0.48f);
                Vector2 bs = bp - new Vector2(4, 4);

                spriteBatch.Draw(buttonShadow, bs, null, new Color(255,255,255,50), 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.Draw(buttonX, bp, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

                string buttonXText = "X";
                Vector2 xc = fontSmall.MeasureString(buttonXText);
                Vector2 xp = bp + new Vector2(buttonX.Width * 0.5f, buttonX.Height * 0.5f) - xc / 2;

                spriteBatch.DrawString(fontSmall, buttonXText, xp, Color.White);

                string ut = "Unlock";
                Vector2 uc = fontSmall.MeasureString(ut);
                Vector2 up = boxPosition + new Vector2(box.Width * 0.8f, box.Height * 0.54f) - uc/2;
                Color uc1 = Color.DarkRed;
                Color uc2 = Color.Orange;

                spriteBatch.DrawString(fontSmall, ut, up, uc1);
                up = new Vector2(up.X + 1, up.Y + 1);
                spriteBatch.DrawString(fontSmall, ut, up, uc2);

                string g = "Game";
                Vector2 gc = fontSmall.MeasureString(g);
                Vector2 gp = boxPosition + new Vector2(box.Width * 0.78f, box.Height * 0.73f) - gc / 2;

                spriteBatch.DrawString(fontSmall, g, gp, uc1);
                gp = new Vector2(gp.X + 1, gp.Y + 1);
                spriteBatch.DrawString(fontSmall, g, gp, uc2);
            }
        }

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
                Vector2 c = fontRegular.MeasureString(gamerName);
                Color col = Color.Orange;

                if (talking) { col = Color.White; }

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - c / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, col);
            }

            Vector2 gamerPicPos = boxPosition + new Vector2(box.Width * 0.32f, box.Height * 0.45f);
            if (gamerPicture != null)
            {
                spriteBatch.Draw(gamerPicture, gamerPicPos, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }

            if (region != null)
            {
                Vector2 c = fontSmall.MeasureString(region);
                Vector2 regionPos= boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f) - c / 2;
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.DarkRed);
                regionPos= new Vector2(regionPos.X + 1, regionPos.Y + 1);
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.Orange);
            }

            string text = "Score " + gamerScore.ToString();
            Vector2 scorePos = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.38f);
            spriteBatch.DrawString(fontSmall, text, scorePos, Color.DarkRed);
            scorePos = new Vector2(scorePos.X + 1, scorePos.Y + 1);
            spriteBatch.DrawString(fontSmall, text, scorePos, Color.Orange);

            Vector2 lp = boxPosition + new Vector2(box.Width * 0.54f, box.Height * 0.63f);

            for (int i = 0; i < gamerLives; i++)
            {
                spriteBatch.Draw(heart, lp, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                lp += new Vector2(22, 0);
            }
        }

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
            spriteBatch.Draw(box, boxPosition, null, new Color(255,255,255,200), 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            if (gamerName != null)
            {
                Vector2 c = fontRegular.MeasureString(gamerName);

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - c / 2;
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.DarkRed);
                namePos = new Vector2(namePos.X + 1, namePos.Y + 1);
                spriteBatch.DrawString(fontRegular, gamerName, namePos, Color.Orange);
            }

            Vector2 padPos = boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f);
            Vector2 padCenter = new Vector2(padInUse.Width / 2, padInUse.Height / 2);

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

            if (playing)
            {
                string pt = "Playing";
                Vector2 pc = fontSmall.MeasureString(pt);
                Vector2 pp = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - pc/2;

                spriteBatch.DrawString(fontSmall, pt, pp, Color.Black);
                pp = new Vector2(pp.X + 1, pp.Y + 1);
                spriteBatch.DrawString(fontSmall, pt, pp, Color.GreenYellow);
            }
            else
            {
                string pt = "Not Playing";
                Vector2 pc = fontSmall.MeasureString(pt);
                Vector2 pp = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - pc/2;

                spriteBatch.DrawString(fontSmall, pt, pp, Color.Black);
                pp = new Vector2(pp.X + 1, pp.Y + 1);
                spriteBatch.DrawString(fontSmall, pt, pp, Color.DarkRed);
            }
        }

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
                Vector2 c = fontRegular.MeasureString(gamerName);

                Vector2 namePos = boxPosition + new Vector2(box.Width * 0.50f, box.Height * 0.25f) - c / 2;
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
                Vector2 c = fontSmall.MeasureString(region);
                Vector2 regionPos= boxPosition + new Vector2(box.Width * 0.22f, box.Height * 0.63f) - c / 2;
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.DarkRed);
                regionPos= new Vector2(regionPos.X + 1, regionPos.Y + 1);
                spriteBatch.DrawString(fontSmall, region, regionPos, Color.Orange);
            }

                string pt = "Ready";
                Vector2 pc = fontSmall.MeasureString(pt);
                Vector2 pp = boxPosition + new Vector2(box.Width * 0.7f, box.Height * 0.6f) - pc/2;

                spriteBatch.DrawString(fontSmall, pt, pp, Color.Black);
                pp = new Vector2(pp.X + 1, pp.Y + 1);
                spriteBatch.DrawString(fontSmall, pt, pp, Color.GreenYellow);
        }
    }
}
