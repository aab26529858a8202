/*
 * A try of the full game by hand, for its networked and multiplayer modes: it starts the game as
 * the README's command does, but with the trial stand-in switched to paid, as only tests may.
 *   dotnet run --project tests/RENRERA.Tests.csproj
 */
using Microsoft.Xna.Framework.GamerServices;

namespace RENRERA.Tests
{
    static class FullGame
    {
        static void Main()
        {
            Guide.IsTrialMode = false;
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
