/*
 * Declares the numbered choices for how instanced model vertices are drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    /// <summary>
    /// Specifies the method used to instance the vertices.
    /// </summary>
    public enum InstancingTechnique
    {
        VFetchInstancing = 0,
        NoInstancing = 1,
        NoInstancingOrStateBatching = 2
    }

    

}
