/*
 * Holds the settings for one scrolling background picture as public fields that other code reads
 * and updates; nothing here moves or draws it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    class BackgroundLayer
    {
        public Texture2D picture; // required
	    public Vector2 position = Vector2.Zero;
	    public float depth; // the depth at which the picture is drawn. 0.0f front, 1.0f back
	    public float moveRate; // the rate at which the picture moves with respect to player's displacement
	    public Vector2 offset = Vector2.Zero; // the amount that the picture has moved in one update
        public Vector2 pictureSize = Vector2.Zero; // the size of the picture (calculated on creation)
        /// <summary>
        /// White leaves the picture's own colours unchanged when used as a SpriteBatch tint.
        /// </summary>
        public Color color = Color.White; // color tint (useful for night scenes)
    }
}
