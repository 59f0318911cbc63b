/*
 * Holds the shared paths, download server address and bitness flag used by the checker, the
 * installers and the cache cleaner. Downloads are stored under Dispatcher\Dependencies at the root
 * of the system drive, while extracted libraries go beside the entry assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DependencyModule
{
    public static class DependencyProperties
    {
        public static string FTPServerUrl = "http://files.example/dispatcher/archive/";

        public static string LocalDirectory
        {
            get
            {
                // SystemDirectory already ends with a separator, for example C:\, which gives
                // C:\Dispatcher\Dependencies\.
                return SystemDirectory + @"Dispatcher\Dependencies\";
            }
        }

        public static readonly string SystemDirectory = Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar);
        public const string DependenciesCatalog = "Dependencies";
        public const string CipherLibsDir = "CipherLibsV3";
        /// <summary>
        /// A pointer size of 8 bytes means a 64-bit process, whatever the bitness of the operating
        /// system.
        /// </summary>
        public static bool Is_x64_Process = IntPtr.Size == 8;
        public static string CurrentDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        /// <summary>
        /// Expression-bodied, so each access builds a new dictionary from the current paths. Its
        /// keys are the names ClearDependenciesCache accepts, and the first two match the names in
        /// Dependencies.
        /// </summary>
        public static Dictionary<string, List<string>> DependenciesCache => new Dictionary<string, List<string>>
        {
            //Add new cache pathes
            { "Microsoft Visual C++ 2015",  new List<string>()
                {
                    Path.Combine(LocalDirectory, Is_x64_Process ? "vc_redist.x64.exe" : "vc_redist.x86.exe")
                }
            },
            {"CipherLibs", new List<string>()
                {
                    Path.Combine(LocalDirectory, "CipherLibs"),
                    Path.Combine(CurrentDirectory, "CipherLibs")
                }
            },

            {"CipherLibsV2", new List<string>()
                {
                    Path.Combine(LocalDirectory, "CipherLibsV2"),
                    Path.Combine(CurrentDirectory, "CipherLibsV2")
                }
            },

            {"CipherLibsV3", new List<string>()
                {
                    Path.Combine(LocalDirectory, "CipherLibsV3"),
                    Path.Combine(CurrentDirectory, "CipherLibsV3")
                }
            }
        };
    }
}
