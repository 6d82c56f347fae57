/*
 * Starts the game inside a using block, so it is disposed when Run returns, after registering a
 * handler that writes any unhandled exception's message and stack trace to the console.
 */
using System;
using Microsoft.Xna.Framework;


namespace Asphalt_Jungle
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }

        /// <summary>
        /// The handler only reports the error; it does not stop the process from terminating.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;

            Console.WriteLine("Fatal Error\n" + "Whoops! Please contact the developers (bugs@gamedev.example) with the following information:\n\n" +
                ex.Message + ex.StackTrace);
        }
    }
}
