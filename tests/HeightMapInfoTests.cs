/*
 * Checks that HeightMapInfo reads heights between grid points, holds a point off the grid to the
 * grid's nearest edge, and reports which points lie on the map. It also checks that the heights
 * built with the terrain model match the model's own vertices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace RENRERA.Tests
{
    public class HeightMapInfoTests
    {
        [Fact]
        public void HeightsAreReadBetweenTheGridPointsOfAGridCentredOnTheOrigin()
        {
            // heights[x, z] = 10x + z, one grid point every 10 units from -10 to 10
            HeightMapInfo map = new HeightMapInfo(new float[,] { { 0, 1, 2 }, { 10, 11, 12 }, { 20, 21, 22 } }, 10);

            // (-10, -10) is grid point [0, 0], and Y plays no part in the reading. (-5, -5) lies
            // halfway between the heights 0, 1, 10 and 11, so it reads 5.5. X = 50 is past the
            // edge, and it reads 21, the height at the last X grid point and Z = 0.
            Assert.Equal(0, map.GetHeight(new Vector3(-10, 0, -10)));
            Assert.Equal(11, map.GetHeight(new Vector3(0, 500, 0)));
            Assert.Equal(5.5f, map.GetHeight(new Vector3(-5, 0, -5)), 4);
            Assert.Equal(21, map.GetHeight(new Vector3(50, 0, 0)));

            Assert.True(map.IsOnHeightmap(new Vector3(9, 0, -9)));
            // The upper edge at 10 already counts as off the map.
            Assert.False(map.IsOnHeightmap(new Vector3(10, 0, 0)));
            Assert.False(map.IsOnHeightmap(new Vector3(0, 0, -11)));
        }

        [Fact]
        public void TheBuiltTerrainsHeightsMatchItsModelAndLayTheFieldAt250Down()
        {
            Model terrain = Driver.SharedGame.Content.Load<Model>("terrain");
            HeightMapInfo heights = (HeightMapInfo)terrain.Tag;
            ModelMeshPart part = terrain.Meshes[0].MeshParts[0];
            VertexDeclaration declaration = part.VertexBuffer.VertexDeclaration;
            // Finds where the Position element sits inside each vertex, so that the vertex data
            // can be read by its offset and stride.
            VertexElement position = System.Array.Find(declaration.GetVertexElements(), e => e.VertexElementUsage == VertexElementUsage.Position);
            Vector3[] vertices = new Vector3[part.NumVertices];
            part.VertexBuffer.GetData(position.Offset, vertices, 0, vertices.Length, declaration.VertexStride);

            // The mesh is a 129 by 129 grid, and each vertex's Y must equal the height read at
            // that vertex's X and Z, to two decimal places.
            Assert.Equal(129 * 129, vertices.Length);
            foreach (Vector3 vertex in vertices)
                Assert.Equal(vertex.Y, heights.GetHeight(vertex), 2);
            Assert.Equal(-250, heights.GetHeight(new Vector3(50, 0, -350)));
            Assert.Equal(-250, heights.GetHeight(new Vector3(1600, 0, 310)));
            Assert.True(heights.GetHeight(new Vector3(-1800, 0, -1800)) > -150);
        }
    }
}
