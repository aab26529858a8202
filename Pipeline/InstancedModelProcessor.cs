/*
 * Builds a model from a node tree after giving every mesh a BasicMaterialContent.
 * UseBasicMaterials walks the whole tree first, and then the standard ModelProcessor converts it.
 * The result is wrapped in InstancedModelContent. The writer writes the wrapped model as a nested
 * object, using its own type writer, for the runtime type and reader it names.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace RENRERA.Pipeline
{
    public class InstancedModelContent
    {
        public InstancedModelContent(ModelContent model)
        {
            Model = model;
        }

        public ModelContent Model { get; private set; }
    }

    /// <summary>
    /// Builds a model to be drawn with BasicEffects, for the game to read as an InstancedModel.
    /// </summary>
    [ContentProcessor(DisplayName = "Instanced Model")]
    public class InstancedModelProcessor : ContentProcessor<NodeContent, InstancedModelContent>
    {
        public override InstancedModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            // This has to run before Convert, because ModelProcessor builds each mesh's effect
            // from the material it finds.
            UseBasicMaterials(input);
            return new InstancedModelContent(context.Convert<NodeContent, ModelContent>(input, new ModelProcessor()));
        }

        /// <summary>
        /// The importer gives each mesh a plain material; a BasicEffect needs a basic one, with the
        /// same diffuse colour.
        /// </summary>
        static void UseBasicMaterials(NodeContent node)
        {
            MeshContent mesh = node as MeshContent;
            if (mesh != null)
            {
                foreach (GeometryContent geometry in mesh.Geometry)
                {
                    // Null materials and materials that are already basic are left as they are.
                    if (geometry.Material != null && !(geometry.Material is BasicMaterialContent))
                    {
                        BasicMaterialContent material = new BasicMaterialContent { Name = geometry.Material.Name };
                        object diffuseColor;
                        // Only DiffuseColor is carried over, and the cast assumes it is stored as
                        // a Vector3. Any other opaque data on the old material is dropped.
                        if (geometry.Material.OpaqueData.TryGetValue("DiffuseColor", out diffuseColor))
                            material.DiffuseColor = (Vector3)diffuseColor;
                        geometry.Material = material;
                    }
                }
            }
            // The recursion reaches every descendant, including the children of mesh nodes.
            foreach (NodeContent child in node.Children)
                UseBasicMaterials(child);
        }
    }

    [ContentTypeWriter]
    public class InstancedModelWriter : ContentTypeWriter<InstancedModelContent>
    {
        protected override void Write(ContentWriter output, InstancedModelContent value)
        {
            output.WriteObject(value.Model);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "RENRERA.InstancedModel, RENRERA";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "RENRERA.InstancedModelReader, RENRERA";
        }
    }
}
