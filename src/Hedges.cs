/*
 * Reads a level map texture and turns each pixel with both red and green above 10 into a hedge
 * position on a 20-unit grid. It then drops each position onto the terrain using the height map.
 * Draw builds one scale-and-translate matrix per position on each call and hands them all to the
 * instanced model, so LoadData must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace RENRERA
{
    class Hedges
    {
        public InstancedModel hedgeModel;
        public List<Vector3> hedgePositions;
        public Matrix[] hedgeModelTransforms;

        /// <summary>
        /// Grabs the hedge postions from the level map.
        /// </summary>
        public void LoadData(Texture2D levelMap, HeightMapInfo heightMapInfo)
        {
            int width = levelMap.Width;
            int height = levelMap.Height;

            Color[] data = new Color[width * height];
            levelMap.GetData(data);

            int x; //x-axis multiplier
            int z; //z-axis multiplier

            x = 20;
            z = 20;

            hedgePositions = new List<Vector3>();

            for (int x1 = 0; x1 < width; x1++)
            {
                for (int z1 = 0; z1 < height; z1++)
                {
                    // data is row-major, so pixel (x1, z1) is found at x1 + z1 * width.
                    if (data[x1 + z1 * width].R > 10 && data[x1 + z1 * width].G  > 10)
                    {
                        // X grows by 20 units per column, and Z is -20 * height - 150 + 20 * z1.
                        // With a 64-pixel-high map, row 0 sits at -1430 and row 63 at -170.
                        hedgePositions.Add(new Vector3(x * x1, -250, (-z * height - 150 + z * z1)));
                    }
                }
            }

            for (int i = 0; i < hedgePositions.Count; i++)
            {
                // Y is replaced by the terrain height at that X and Z minus one, so each hedge
                // sits one unit into the ground.
                float height1 =(heightMapInfo.GetHeight(hedgePositions[i])-1);
                hedgePositions[i] = new Vector3(hedgePositions[i].X, height1, hedgePositions[i].Z);
            }
        }

        /// <summary>
        /// Needed to draw the hedges.
        /// </summary>
        public void Draw(Matrix viewMatrix, Matrix projectionMatrix)
        {
            // Resizing on every call keeps exactly one matrix per position. Array.Resize also
            // creates the array when it is still null.
            Array.Resize(ref hedgeModelTransforms, hedgePositions.Count);

            for (int j = 0; j < hedgePositions.Count; j++)
            {
                // Each hedge is scaled by 5 about its own origin and then moved to its position.
                hedgeModelTransforms[j] = Matrix.CreateScale(5f) * Matrix.CreateTranslation(hedgePositions[j]);
            }

            hedgeModel.DrawInstances(hedgeModelTransforms, viewMatrix, projectionMatrix);
        }
    }
}
