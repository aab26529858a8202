/*
 * The sun's glow and its flares, drawn over the game screen when the sun is in view. Game1 sets
 * View and Projection every frame, switches Enabled on in play and off on the menus, and sets
 * fadeInEnabled once a screen's fade-in delay is over; nothing is drawn unless both are on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class LensFlareComponent : DrawableGameComponent
    {
        /// <summary>
        /// Where the sun stands, seen from the camera: low over the far end of the field.
        /// </summary>
        static readonly Vector3 SunDirection = Vector3.Normalize(new Vector3(0.25f, -0.25f, -1.0f));

        // Each flare's place on the line from the sun through the screen's centre, its size and tint.
        static readonly float[] flarePositions = { -0.5f, 0.3f, 1.2f, 1.5f };
        static readonly float[] flareScales = { 0.7f, 0.5f, 0.4f, 1.0f };
        static readonly Color[] flareColors =
        {
            new Color(50, 25, 50),
            new Color(100, 255, 200),
            new Color(50, 100, 25),
            new Color(50, 100, 50),
        };

        public Matrix View;
        public Matrix Projection;
        public bool fadeInEnabled;

        SpriteBatch spriteBatch;
        Texture2D glowSprite;
        Texture2D flareSprite;

        public LensFlareComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            glowSprite = Game.Content.Load<Texture2D>("glow");
            flareSprite = Game.Content.Load<Texture2D>("flare");
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Enabled || !fadeInEnabled)
                return;

            // The sun is as far as the sky, so only the camera's turn counts, not where it stands: it
            // is placed well inside the far plane along its direction from a camera at the origin.
            Matrix infiniteView = View;
            infiniteView.Translation = Vector3.Zero;

            Viewport viewport = GraphicsDevice.Viewport;
            Vector3 projected = viewport.Project(SunDirection * 1000, Projection, infiniteView, Matrix.Identity);
            Vector2 lightPosition = new Vector2(projected.X, projected.Y);
            if (projected.Z < 0 || projected.Z > 1 || !viewport.Bounds.Contains(lightPosition))
                return;

            Vector2 screenCenter = new Vector2(viewport.Width, viewport.Height) / 2;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            spriteBatch.Draw(glowSprite, lightPosition, null, new Color(255, 255, 200, 150), 0,
                new Vector2(glowSprite.Width, glowSprite.Height) / 2, 1.0f, SpriteEffects.None, 0);
            for (int i = 0; i < flarePositions.Length; i++)
            {
                Vector2 flarePosition = lightPosition + (screenCenter - lightPosition) * flarePositions[i];
                spriteBatch.Draw(flareSprite, flarePosition, null, flareColors[i], 0,
                    new Vector2(flareSprite.Width, flareSprite.Height) / 2, flareScales[i], SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
