/*
 * A model drawn many times over, once for each transform handed in, as the trees, hedges, cows,
 * bottles and the gate are. No instancing shader can be built here, so every copy is drawn with
 * the model's own BasicEffects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class InstancedModel
    {
        Model model;
        Matrix[] boneTransforms;

        public InstancedModel(Model model)
        {
            this.model = model;
            boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);
        }

        /// <summary>
        /// Lights the model's effects, once its content has loaded.
        /// </summary>
        public void Initialize(GraphicsDevice device)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                    effect.EnableDefaultLighting();
            }
        }

        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Matrix instanceTransform in instanceTransforms)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.World = boneTransforms[mesh.ParentBone.Index] * instanceTransform;
                        effect.View = view;
                        effect.Projection = projection;
                    }
                    mesh.Draw();
                }
            }
        }
    }

    /// <summary>
    /// Reads the model that the content build wraps as an instanced model.
    /// </summary>
    public class InstancedModelReader : ContentTypeReader<InstancedModel>
    {
        protected override InstancedModel Read(ContentReader input, InstancedModel existingInstance)
        {
            return new InstancedModel(input.ReadObject<Model>());
        }
    }
}
