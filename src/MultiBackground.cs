/*
 * The moving picture behind every menu screen: a stack of BackgroundLayers, each scrolling
 * sideways at its own move rate and wrapping round, drawn over the whole viewport with the
 * deepest layer at the back.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    class MultiBackground
    {
        /// <summary>
        /// Pixels per second that a layer with a move rate of 1 scrolls.
        /// </summary>
        const float ScrollSpeed = 100.0f;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        List<BackgroundLayer> layers = new List<BackgroundLayer>();
        Vector2 moveDirection = Vector2.Zero;
        bool moving;

        public MultiBackground(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
        }

        public void AddLayer(Texture2D picture, float depth, float moveRate)
        {
            BackgroundLayer layer = new BackgroundLayer();
            layer.picture = picture;
            layer.depth = depth;
            layer.moveRate = moveRate;
            layer.pictureSize = new Vector2(picture.Width, picture.Height);
            layers.Add(layer);
        }

        public void SetMoveLeftRight()
        {
            moveDirection = new Vector2(1, 0);
        }

        public void StartMoving()
        {
            moving = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!moving)
                return;

            foreach (BackgroundLayer layer in layers)
            {
                layer.offset = moveDirection * layer.moveRate * ScrollSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                layer.position += layer.offset;
                layer.position.X %= layer.pictureSize.X;
                layer.position.Y %= layer.pictureSize.Y;
            }
        }

        /// <summary>
        /// Covers the viewport with every layer, tiling each picture from its scrolled position.
        /// </summary>
        public void Draw()
        {
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

            Viewport viewport = graphics.GraphicsDevice.Viewport;
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.LinearWrap, null, null);
            foreach (BackgroundLayer layer in layers)
            {
                Rectangle source = new Rectangle((int)layer.position.X, (int)layer.position.Y, viewport.Width, viewport.Height);
                spriteBatch.Draw(layer.picture, new Rectangle(0, 0, viewport.Width, viewport.Height), source,
                    layer.color, 0, Vector2.Zero, SpriteEffects.None, layer.depth);
            }
            spriteBatch.End();
        }
    }
}
