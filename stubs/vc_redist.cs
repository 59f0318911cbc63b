// Stand-in for the Visual C++ 2015 redistributable installer (vc_redist.x64.exe): given
// /install, it records the runtime under the registry key that the module reads first, and prints a line.
using System;
using Microsoft.Win32;

class VCRedist
{
    static int Main(string[] args)
    {
        if (Array.IndexOf(args, "/install") < 0)
        {
            Console.WriteLine("Usage: vc_redist /install [/passive] [/norestart]");
            return 1;
        }

        string architecture = Environment.Is64BitProcess ? "x64" : "x86";

        using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\" + architecture))
        {
            key.SetValue("Installed", 1);
        }

        Console.WriteLine("Microsoft Visual C++ 2015 Redistributable (" + architecture + ") installed.");
        return 0;
    }
}
