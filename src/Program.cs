namespace TTOG
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // Dispose runs when Run returns, so the game's resources are released on exit.
            using (var game = new Controller())
                game.Run();
        }
    }
}
