/*
 * Turns a height-map picture into a terrain model and passes its heights on to the game. Process
 * reads the red channel of the top mipmap into a heights grid and makes one position per pixel. It
 * then adds two triangles per grid cell, with tiled texture coordinates and a texture found next
 * to the picture. The finished mesh goes through ModelProcessor, and the heights ride in the
 * model's Tag. HeightMapInfoWriter serializes them there in a fixed order that the runtime reader
 * must follow.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace RENRERA.Pipeline
{
    /// <summary>
    /// The terrain's heights, which the game reads back as a HeightMapInfo in the terrain model's Tag.
    /// </summary>
    public class HeightMapInfoContent
    {
        public HeightMapInfoContent(float[,] heights, float terrainScale)
        {
            Heights = heights;
            TerrainScale = terrainScale;
        }

        public float[,] Heights { get; private set; }
        public float TerrainScale { get; private set; }
    }

    /// <summary>
    /// Writes the triangle size, the width, the length, then the heights with x outermost.
    /// </summary>
    [ContentTypeWriter]
    public class HeightMapInfoWriter : ContentTypeWriter<HeightMapInfoContent>
    {
        protected override void Write(ContentWriter output, HeightMapInfoContent value)
        {
            output.Write(value.TerrainScale);
            // The width and length come before the values so the reader can size its array. For a
            // 2 by 3 grid, the values follow in the order [0,0], [0,1], [0,2], [1,0], [1,1],
            // [1,2].
            output.Write(value.Heights.GetLength(0));
            output.Write(value.Heights.GetLength(1));
            for (int x = 0; x < value.Heights.GetLength(0); x++)
                for (int z = 0; z < value.Heights.GetLength(1); z++)
                    output.Write(value.Heights[x, z]);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "RENRERA.HeightMapInfo, RENRERA";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "RENRERA.HeightMapInfoReader, RENRERA";
        }
    }

    /// <summary>
    /// Makes a terrain model from a height-map picture: one vertex per pixel, TerrainScale apart,
    /// centred on the world origin, a black pixel at TerrainBase and a white one TerrainBumpiness
    /// higher. The model is textured with TerrainTexture and carries its heights in its Tag.
    /// </summary>
    [ContentProcessor(DisplayName = "Terrain")]
    public class TerrainProcessor : ContentProcessor<Texture2DContent, ModelContent>
    {
        public float TerrainScale { get; set; } = 30;
        public float TerrainBase { get; set; } = -250;
        public float TerrainBumpiness { get; set; } = 400;
        public float TexCoordScale { get; set; } = 0.1f;
        public string TerrainTexture { get; set; } = "grass.png";

        public override ModelContent Process(Texture2DContent input, ContentProcessorContext context)
        {
            // The cast assumes the texture holds Color pixels, and another pixel format throws.
            // Only mipmap 0 is used.
            PixelBitmapContent<Color> picture = (PixelBitmapContent<Color>)input.Mipmaps[0];
            int width = picture.Width;
            int length = picture.Height;
            float[,] heights = new float[width, length];
            // The corner centres the grid on the origin. With width 257 and scale 30, the corner's
            // X is -(256 × 30 / 2) = -3840, so the vertices run from -3840 to 3840.
            Vector3 corner = new Vector3(-(width - 1) * TerrainScale / 2, 0, -(length - 1) * TerrainScale / 2);

            MeshBuilder builder = MeshBuilder.StartMesh("terrain");
            // Positions are made with z outer and x inner, so the pixel (x, z) has position index
            // x + z * width, which is the index AddVertex relies on.
            for (int z = 0; z < length; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Only red is read. With the defaults, R = 0 gives -250 and R = 255 gives -250
                    // + 400 = 150.
                    heights[x, z] = TerrainBase + picture.GetPixel(x, z).R / 255.0f * TerrainBumpiness;
                    builder.CreatePosition(corner + new Vector3(x * TerrainScale, heights[x, z], z * TerrainScale));
                }
            }

            BasicMaterialContent material = new BasicMaterialContent();
            // The texture name is resolved in the same folder as the height-map picture.
            string texturePath = Path.Combine(Path.GetDirectoryName(input.Identity.SourceFilename), TerrainTexture);
            material.Texture = new ExternalReference<TextureContent>(texturePath);
            builder.SetMaterial(material);

            int texCoordId = builder.CreateVertexChannel<Vector2>(VertexChannelNames.TextureCoordinate(0));
            // A w by l picture gives (w-1) × (l-1) cells. A picture only one pixel wide or long
            // makes no triangles.
            for (int z = 0; z < length - 1; z++)
            {
                for (int x = 0; x < width - 1; x++)
                {
                    // Each cell is split along its diagonal from (x, z) to (x+1, z+1). Both
                    // triangles share that diagonal and use the same winding.
                    AddVertex(builder, texCoordId, width, x, z);
                    AddVertex(builder, texCoordId, width, x + 1, z);
                    AddVertex(builder, texCoordId, width, x + 1, z + 1);

                    AddVertex(builder, texCoordId, width, x, z);
                    AddVertex(builder, texCoordId, width, x + 1, z + 1);
                    AddVertex(builder, texCoordId, width, x, z + 1);
                }
            }

            MeshContent terrainMesh = builder.FinishMesh();
            ModelContent model = context.Convert<MeshContent, ModelContent>(terrainMesh, new ModelProcessor());
            // The Tag is set on the converted model, and HeightMapInfoWriter later writes it.
            model.Tag = new HeightMapInfoContent(heights, TerrainScale);
            return model;
        }

        void AddVertex(MeshBuilder builder, int texCoordId, int width, int x, int z)
        {
            // MeshBuilder attaches the current channel value to the next triangle vertex, so this
            // must come before AddTriangleVertex. With a scale of 0.1, the texture repeats every
            // 10 pixels.
            builder.SetVertexChannelData(texCoordId, new Vector2(x, z) * TexCoordScale);
            builder.AddTriangleVertex(x + z * width);
        }
    }
}
