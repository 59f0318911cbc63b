using System.Diagnostics;

namespace Utilities
{
    public static class CmdCommand
    {
        /// <summary>
        /// Runs the command line through cmd.exe, waits for it and returns what it printed.
        /// </summary>
        /// <param name="showWindow">Whether the command interpreter opens a window of its own.</param>
        public static string RunCmdCommand(string command, bool showWindow)
        {
            var startInfo = new ProcessStartInfo("cmd.exe", "/c \"" + command + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = !showWindow
            };

            using (var process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();

                process.WaitForExit();

                return output;
            }
        }
    }
}
