using System;

namespace SillyText
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (SillyTextGame game = new SillyTextGame())
            {
                game.Run();
            }
        }
    }
}
