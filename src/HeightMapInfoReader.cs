/*
 * Rebuilds terrain height data from compiled content: a triangle size, a width and a length, then
 * one height per grid point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            float triangleSize = input.ReadSingle();
            int terrainWidth = input.ReadInt32();
            int terrainLength = input.ReadInt32();

            float[,] heights = new float[terrainWidth, terrainLength];
            // Heights are read with x in the outer loop, so this order must match the order they
            // were written.
            for (int x = 0; x < terrainWidth; x++)
                for (int y = 0; y < terrainLength; y++)
                    heights[x, y] = input.ReadSingle();

            return new HeightMapInfo(heights, triangleSize);
        }
    }
}
