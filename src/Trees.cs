/*
 * Draws a fixed double ring of trees around the play field with one instanced call, rebuilding the
 * same placement matrices on every call. Each loop lays one straight row at 100-unit spacing, all
 * at height -250 and scaled by 25. Inner rows sit nearer the field, with longer outer rows behind
 * them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    class Trees
    {
        public InstancedModel instancedModel;
        public Matrix[] instanceTransforms;

        public void Draw(Matrix viewMatrix, Matrix projectionMatrix)
        {
            // The loops write slots in order through i, so the trees placed must fit within these
            // 200 entries.
            Array.Resize(ref instanceTransforms, 200);

            int i = 0;

            // Inner row at Z = -1090, from X = -200 to 1300.
            for (int x = 1; x <= 16; x++)
            {
                int xVal = x * 100 - 300;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(xVal, -250, -1090));
                i++;
            }

            // Outer row at Z = -1290, from X = -350 to 1550.
            for (int x = 1; x <= 20; x++)
            {
                int xVal = x * 100 - 450;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(xVal, -250, -1290));
                i++;
            }

            // Inner row on the far side at Z = 110, with the same X range as the first row.
            for (int x = 1; x <= 16; x++)
            {
                int xVal = x * 100 - 300;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(xVal, -250, 110));
                i++;
            }

            // Outer row at Z = 310, with the same X range as the second row.
            for (int x = 1; x <= 20; x++)
            {
                int xVal = x * 100 - 450;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(xVal, -250, 310));
                i++;
            }

            // Inner row at X = -200, from Z = -1090 to 10.
            for (int x = 1; x <= 12; x++)
            {
                int zVal = x * 100 - 1190;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(-200, -250, zVal));
                i++;
            }

            // Outer row at X = -400, from Z = -1340 to 260.
            for (int x = 1; x <= 17; x++)
            {
                int zVal = x * 100 - 1440;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(-400, -250, zVal));
                i++;
            }

            // The last two rows mirror the previous pair, at X = 1400 and X = 1600.
            for (int x = 1; x <= 12; x++)
            {
                int zVal = x * 100 - 1190;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(1400, -250, zVal));
                i++;
            }

            for (int x = 1; x <= 17; x++)
            {
                int zVal = x * 100 - 1440;
                instanceTransforms[i] =
                    Matrix.CreateScale(25.0f) *
                    Matrix.CreateTranslation(
                        new Vector3(1600, -250, zVal));
                i++;
            }

            instancedModel.DrawInstances(instanceTransforms, viewMatrix, projectionMatrix);
        }
    }
}
