using System;

namespace RENRERA
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// Any exceptions are handed to an exception game.
        /// </summary>
        static void Main(string[] args)
        {
#if !DEBUG
            try
#endif
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
#if !DEBUG
            catch (Exception e)
            {
                using (ExceptionGame game = new ExceptionGame(e))
                {
                    game.Run();
                }
            }
#endif
        }
    }
}
