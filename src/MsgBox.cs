/*
 * Draws a partly see-through dialog panel centred on a point, with an optional controller button
 * icon and two lines of two-tone text. The caller fills the public texture fields first and calls
 * DrawBox inside an open SpriteBatch Begin/End pair. DrawBox places everything from the box
 * texture's size and hands the icon to one of the DrawButton methods. Every draw uses layer depth
 * 0, so under the default deferred sort whatever is drawn later lands on top: box, then icon, then
 * text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    class MsgBox
    {
        /// <summary>
        /// Nothing here loads these textures; each must be set before DrawBox or the matching
        /// DrawButton method reads its size or draws it.
        /// </summary>
        public Texture2D box;
        public Texture2D buttonA;
        public Texture2D buttonB;
        public Texture2D buttonX;
        public Texture2D buttonY;
        public Texture2D buttonStart;
        public Texture2D buttonShadow;

        public void DrawBox(GraphicsDeviceManager graphics, SpriteBatch spriteBatch, Vector2 boxPosition,
                            SpriteFont font, string topMessage, string bottomMessage, string button) {
        
            //always center the message box on its position
            Vector2 boxOrigin = new Vector2(box.Width / 2, box.Height / 2);

            // Alpha 200 in the tint leaves the panel partly see-through, and an origin at half the
            // texture size makes boxPosition its centre.
            spriteBatch.Draw(box, boxPosition, null, new Color(255, 255, 255, 200), 0, boxOrigin, 1f, SpriteEffects.None, 0f);

            // The icon sits at the panel's top-left corner plus 15% of its width and 37% of its
            // height, so a 400x200 box at (640,360) has its top-left at (440,260) and the icon at
            // (500,334). Halving uses integer division, so odd sizes round down.
            Vector2 buttonPosition = boxPosition - new Vector2(box.Width / 2, box.Height / 2)
                                     + new Vector2(box.Width * 0.15f, box.Height * 0.37f); //put the button inside the box

            // Only A, B, X, Y and S draw an icon; any other string, a blank included, draws none.
            if (button == "A")
                DrawButtonA(spriteBatch, font, buttonPosition);
            if (button == "B")
                DrawButtonB(spriteBatch, font, buttonPosition);
            if (button == "X")
                DrawButtonX(spriteBatch, font, buttonPosition);
            if (button == "Y")
                DrawButtonY(spriteBatch, font, buttonPosition);
            if (button == "S")
                DrawButtonStart(spriteBatch, font, buttonPosition);


            //message position
            Vector2 textSize = font.MeasureString(topMessage);
            Vector2 topMessagePosition;
            // Only a single space selects the centred layout; every other value, even an unknown
            // code, uses the right-hand layout beside the icon. With the 400x200 box at (640,360),
            // the centred layout puts the top line's centre at (640,340) and the bottom line's
            // centre at (640,380).
            if (button==" ") 
                topMessagePosition = boxPosition - new Vector2(0, box.Height * 0.1f) - textSize / 2; //middle of box
            else
                topMessagePosition = boxPosition - new Vector2(box.Width / 2, box.Height / 2)
                                     + new Vector2(box.Width * 0.34f, box.Height * 0.3f ); //text is far right, at button height

            //colour
            spriteBatch.DrawString(font, topMessage, topMessagePosition, Color.DarkRed);
            // Drawing the orange copy one pixel down and right over the dark red one leaves a dark
            // edge along the upper-left of the letters.
            topMessagePosition = new Vector2(topMessagePosition.X + 1, topMessagePosition.Y + 1); 
            spriteBatch.DrawString(font, topMessage, topMessagePosition, Color.Orange);

            textSize = font.MeasureString(bottomMessage);
            Vector2 bottomMessagePosition;
            // The right-hand layout starts the bottom line at 35% of the width and 50% of the
            // height from the top-left, (580,360) in the 400x200 example, against (576,320) for
            // the top line.
            if (button == " ")
                bottomMessagePosition = boxPosition + new Vector2(0, box.Height * 0.1f) - textSize / 2; //middle of box
            else
                bottomMessagePosition = boxPosition - new Vector2(box.Width / 2, box.Height / 2)
                                        + new Vector2(box.Width * 0.35f, box.Height * 0.5f); //text is far right, at button height

            spriteBatch.DrawString(font, bottomMessage, bottomMessagePosition, Color.DarkRed);
            bottomMessagePosition = new Vector2(bottomMessagePosition.X + 1, bottomMessagePosition.Y + 1);
            spriteBatch.DrawString(font, bottomMessage, bottomMessagePosition, Color.Orange);

        }


        /// <summary>
        /// The shadow goes first, at alpha 50 and 4 pixels up and left, then the icon over it, then
        /// the letter centred on the icon by taking half its measured size off the icon's midpoint.
        /// </summary>
        public void DrawButtonA(SpriteBatch spriteBatch, SpriteFont font, Vector2 buttonAPosition) {
            //shadow
            Vector2 shadowPosition = buttonAPosition - new Vector2(4, 4); //offset
            spriteBatch.Draw(buttonShadow, shadowPosition, null, new Color(255, 255, 255, 50), 0f,
                             Vector2.Zero, 1f, SpriteEffects.None, 0f);
            //button
            spriteBatch.Draw(buttonA, buttonAPosition, null, Color.White, 0f, Vector2.Zero, 
                             1f, SpriteEffects.None, 0f);

            //text
            String text = "A";
            Vector2 textSize = font.MeasureString(text);
            Vector2 textPosition = buttonAPosition + new Vector2(buttonA.Width * 0.5f, buttonA.Height * 0.5f)
                                                          - textSize / 2;

            spriteBatch.DrawString(font, text, textPosition, Color.White);
        }   
        /// <summary>
        /// Same steps as DrawButtonA, except the shadow is offset only 3 pixels upward.
        /// </summary>
        public void DrawButtonB(SpriteBatch spriteBatch, SpriteFont font, Vector2 buttonBPosition)
        {
            //shadow
            Vector2 shadowPosition = buttonBPosition - new Vector2(4, 3); //offset
            spriteBatch.Draw(buttonShadow, shadowPosition, null, new Color(255, 255, 255, 50), 0f,
                             Vector2.Zero, 1f, SpriteEffects.None, 0f);
            //button
            spriteBatch.Draw(buttonB, buttonBPosition, null, Color.White, 0f, Vector2.Zero,
                             1f, SpriteEffects.None, 0f);

            //text
            String text = "B";
            Vector2 textSize = font.MeasureString(text);
            Vector2 textPosition = buttonBPosition + new Vector2(buttonB.Width * 0.5f, buttonB.Height * 0.5f)
                                                         - textSize / 2;

            spriteBatch.DrawString(font, text, textPosition, Color.White);
        }
        public void DrawButtonX(SpriteBatch spriteBatch, SpriteFont font, Vector2 buttonXPosition)
        {
            //shadow
            Vector2 shadowPosition = buttonXPosition - new Vector2(4, 4); //offset
            spriteBatch.Draw(buttonShadow, shadowPosition, null, new Color(255, 255, 255, 50), 0f,
                             Vector2.Zero, 1f, SpriteEffects.None, 0f);
            //button
            spriteBatch.Draw(buttonX, buttonXPosition, null, Color.White, 0f, Vector2.Zero,
                             1f, SpriteEffects.None, 0f);

            //text
            String text = "X";
            Vector2 textSize = font.MeasureString(text);
            Vector2 textPosition = buttonXPosition + new Vector2(buttonX.Width * 0.5f, buttonX.Height * 0.5f)
                                                         - textSize / 2;

            spriteBatch.DrawString(font, text, textPosition, Color.White);
        }
        /// <summary>
        /// Differs from DrawButtonA in tinting the icon 200 grey, which dims the texture's colours.
        /// </summary>
        public void DrawButtonY(SpriteBatch spriteBatch, SpriteFont font, Vector2 buttonYPosition)
        {
            //shadow
            Vector2 shadowPosition = buttonYPosition - new Vector2(4, 4); //offset
            spriteBatch.Draw(buttonShadow, shadowPosition, null, new Color(255, 255, 255, 50), 0f,
                             Vector2.Zero, 1f, SpriteEffects.None, 0f);
            //button
            spriteBatch.Draw(buttonY, buttonYPosition, null, new Color(200,200,200,255), 0f, Vector2.Zero,
                             1f, SpriteEffects.None, 0f);

            //text
            String text = "Y";
            Vector2 textSize = font.MeasureString(text);
            Vector2 textPosition = buttonYPosition + new Vector2(buttonY.Width * 0.5f, buttonY.Height * 0.5f)
                                                         - textSize / 2;

            spriteBatch.DrawString(font, text, textPosition, Color.White);
        }
        /// <summary>
        /// Start draws no letter, only a shadow offset 7 pixels up and the grey-tinted icon.
        /// </summary>
        public void DrawButtonStart(SpriteBatch spriteBatch, SpriteFont font, Vector2 buttonStartPosition)
        {
            //shadow
            Vector2 shadowPosition = buttonStartPosition - new Vector2(4, 7); //offset
            spriteBatch.Draw(buttonShadow, shadowPosition, null, new Color(255, 255, 255, 50), 0f,
                             Vector2.Zero, 1f, SpriteEffects.None, 0f);
            //button
            spriteBatch.Draw(buttonStart, buttonStartPosition, null, new Color(200, 200, 200, 255), 0f, Vector2.Zero,
                             1f, SpriteEffects.None, 0f);
        }
    }
}
