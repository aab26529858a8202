/*
 * Reads the sky that the content build writes: its model, then its texture.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class SkyReader : ContentTypeReader<Sky>
    {
        protected override Sky Read(ContentReader input, Sky existingInstance)
        {
            Sky sky = new Sky();
            sky.Model = input.ReadObject<Model>();
            sky.Texture = input.ReadObject<Texture2D>();
            return sky;
        }
    }
}
