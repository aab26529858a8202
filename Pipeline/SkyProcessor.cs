using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace RENRERA.Pipeline
{
    public class SkyContent
    {
        public ModelContent Model { get; set; }
        public TextureContent Texture { get; set; }
    }

    /// <summary>
    /// Makes the sky from its picture. The sky's model would need an effect with View, Projection
    /// and Texture parameters, and no effect can be compiled here, so the model holds no meshes.
    /// </summary>
    [ContentProcessor(DisplayName = "Sky")]
    public class SkyProcessor : ContentProcessor<TextureContent, SkyContent>
    {
        public override SkyContent Process(TextureContent input, ContentProcessorContext context)
        {
            SkyContent sky = new SkyContent();
            sky.Model = context.Convert<NodeContent, ModelContent>(new NodeContent { Name = "sky" }, new ModelProcessor());
            sky.Texture = context.Convert<TextureContent, TextureContent>(input, new TextureProcessor());
            return sky;
        }
    }

    [ContentTypeWriter]
    public class SkyWriter : ContentTypeWriter<SkyContent>
    {
        protected override void Write(ContentWriter output, SkyContent value)
        {
            output.WriteObject(value.Model);
            output.WriteObject(value.Texture);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "RENRERA.Sky, RENRERA";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "RENRERA.SkyReader, RENRERA";
        }
    }
}
