/*
 * Shows a fallback window after a fatal error: the constructor turns the exception's text into an
 * apology plus wrapped, line-capped details, and Draw prints that one prebuilt string each frame
 * on a black 1280x720 window. The font is loaded in LoadContent, which XNA runs from
 * base.Initialize, so it exists before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RENRERA
{
    public class ExceptionGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Wrap width in characters and the cap on counted output lines, where the count covers
        /// wrapped pieces, tails and the blank lines between source lines.
        /// </summary>
        const int MAX_CHARS_PER_LINE = 70;
        const int MAX_LINES = 32;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        SpriteFont spriteFont;

        string exceptionStr;
        public ExceptionGame(Exception exception) {
            // MonoGame leaves the failed game's GL context to be deleted in the next game's loop,
            // after SDL has closed the display that it came from, and Mesa crashes deleting it then.
            ((System.Collections.IList)typeof(GraphicsDevice).GetField("_disposeContexts",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            Content.RootDirectory = "Content";
            exceptionStr = "The game had an unexpected error and had to shut down. We're sorry for the inconvenience.\n" +
                       "Please use the guide button and exit to the dashboard.\n\nError Details:\n";
            
            int numLines = 0;
            string line;
            // Each source line uses one count per 70-character chunk, one for a non-empty tail and
            // one for the blank separator; for example, a 150-character line adds chunks of 70 and
            // 70, a 10-character tail and a blank, using 4 of the 32.
            foreach (string l in exception.ToString().Split('\n')) {
                // If the string is longer than we can fit within a single line 
                //  split it to be multiline, trimming to the max number of lines
                line = l;
                while (line.Length > MAX_CHARS_PER_LINE) {
                    exceptionStr += line.Substring(0, MAX_CHARS_PER_LINE) + "\n";
                    if (line.Length > MAX_CHARS_PER_LINE)
                        line = line.Substring(MAX_CHARS_PER_LINE);

                    // Leaving the inner loop early still trips one of the checks below, since
                    // numLines is already past the cap, so the outer loop ends too.
                    if (++numLines > MAX_LINES)
                        break;
                }
                if (line.Length > 0) {
                    if (++numLines > MAX_LINES)
                        break;
                    exceptionStr += line + "\n";
                }
                if (++numLines > MAX_LINES)
                    break;
                exceptionStr += "\n";
            }

            // The back buffer size is requested before the game runs, so the window opens at
            // 1280x720 and not full screen.
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;

            IsMouseVisible = true;
        }

        protected override void Initialize() {
            base.Initialize();
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            foreach (GameComponent component in Components) {
                component.Initialize();
            }
        }
        protected override void LoadContent() {
            spriteFont = Content.Load<SpriteFont>("MiramonteRegular");
            base.LoadContent();
        }

        protected override void Draw(GameTime gameTime) {
            graphics.GraphicsDevice.Clear(Color.Black);
            
            base.Draw(gameTime);

            spriteBatch.Begin();
            // Drawn after base.Draw so the message lands on top of any component output.
            spriteBatch.DrawString(spriteFont, exceptionStr, new Vector2(130, 80), Color.White, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.5f);
            spriteBatch.End();
        }
    }
}
