// Stand-in for Windows' command interpreter, cmd.exe: runs the command line that follows /c, with its
// backslashes turned into slashes, and passes on its output and exit code.
using System;
using System.Diagnostics;

class Cmd
{
    static int Main(string[] args)
    {
        int start = Array.IndexOf(args, "/c") + 1;
        string commandLine = string.Join(" ", args, start, args.Length - start).Replace('\\', '/').Trim().Trim('"');
        int space = commandLine.IndexOf(' ');
        var startInfo = space < 0
            ? new ProcessStartInfo(commandLine)
            : new ProcessStartInfo(commandLine.Substring(0, space), commandLine.Substring(space + 1));
        startInfo.UseShellExecute = false;

        using (var process = Process.Start(startInfo))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
