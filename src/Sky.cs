/*
 * Draws the sky model by setting View, Projection and Texture on every effect of each mesh before
 * that mesh draws. The model's effects must expose those three parameters, and Model and Texture
 * must be set before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class Sky
    {
        public Model Model;
        public Texture Texture;
        public void Draw(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    // setting the values for the shader parameters 
                    currentEffect.Parameters["View"].SetValue(view);
                    currentEffect.Parameters["Projection"].SetValue(projection);
                    currentEffect.Parameters["Texture"].SetValue(Texture);
                }

                // draw current model mesh 
                mesh.Draw();
            }
        }
    }
}
