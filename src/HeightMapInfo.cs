/*
 * The terrain's heights, for finding the ground under a point. The content build writes them from
 * the same height-map picture as the terrain model: a grid of width by length heights, one every
 * terrainScale units, centred on the world origin as the model is.
 */
using System;
using Microsoft.Xna.Framework;

namespace RENRERA
{
    public class HeightMapInfo
    {
        float terrainScale;
        float[,] heights;
        Vector3 heightmapPosition;
        float heightmapWidth;
        float heightmapHeight;

        public HeightMapInfo(float[,] heights, float terrainScale)
        {
            this.terrainScale = terrainScale;
            this.heights = heights;

            heightmapWidth = (heights.GetLength(0) - 1) * terrainScale;
            heightmapHeight = (heights.GetLength(1) - 1) * terrainScale;

            heightmapPosition.X = -heightmapWidth / 2;
            heightmapPosition.Z = -heightmapHeight / 2;
        }

        public bool IsOnHeightmap(Vector3 position)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;

            return (positionOnHeightmap.X > 0 &&
                positionOnHeightmap.X < heightmapWidth &&
                positionOnHeightmap.Z > 0 &&
                positionOnHeightmap.Z < heightmapHeight);
        }

        /// <summary>
        /// The height under a point, read between the four grid heights around it. A point off
        /// the grid takes the height at the nearest edge.
        /// </summary>
        public float GetHeight(Vector3 position)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;
            float x = MathHelper.Clamp(positionOnHeightmap.X / terrainScale, 0, heights.GetLength(0) - 1);
            float z = MathHelper.Clamp(positionOnHeightmap.Z / terrainScale, 0, heights.GetLength(1) - 1);

            int left = Math.Min((int)x, heights.GetLength(0) - 2);
            int top = Math.Min((int)z, heights.GetLength(1) - 2);
            float xNormalized = x - left;
            float zNormalized = z - top;

            float topHeight = MathHelper.Lerp(heights[left, top], heights[left + 1, top], xNormalized);
            float bottomHeight = MathHelper.Lerp(heights[left, top + 1], heights[left + 1, top + 1], xNormalized);

            return MathHelper.Lerp(topHeight, bottomHeight, zNormalized);
        }
    }
}
