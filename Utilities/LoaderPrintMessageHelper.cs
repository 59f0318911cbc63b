using System;

namespace Utilities
{
    /// <summary>
    /// Shows a message on the program's loading screen; this project has none, so the message goes to the console.
    /// </summary>
    public static class LoaderPrintMessageHelper
    {
        public static void PrintMessage(object sender, string message)
        {
            Console.WriteLine(message);
        }
    }
}
