/*
 * Detects whether required native components are present for the bitness of the current process.
 * The VC++ 2015 check first reads the VisualStudio 14.0 runtime registry keys for that bitness and
 * accepts an Installed value of 1. If none qualifies, it falls back to scanning Windows Installer
 * dependency entries for a matching display name. The cipher library check only looks for the
 * expected DLL files in the extracted folder beside the executable.
 */
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Utilities;

namespace DependencyModule
{
    public static class DependencyChecker
    {
        public static bool IsVC2015Installed()
        {
            List<string> vcKeys = new List<string>
            {
                @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x86",
                @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64",
                @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\x86",
                @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\x64"
            };

            // Only two of the four keys are tried: the x64 key and its Wow6432Node counterpart for
            // a 64-bit process, otherwise the two x86 keys.
            foreach (var vcKey in vcKeys.Where(k => k.EndsWith(DependencyProperties.Is_x64_Process ? "x64" : "x86")))
            {
                using (var key = Registry.LocalMachine.OpenSubKey(vcKey))
                {
                    if (key != null)
                    {
                        var value = key.GetValue("Installed");

                        // The value is compared as text, so both a DWORD 1 and a string "1" pass.
                        if (value != null && value.ToString() == "1") 
                        {
                            return true;
                        }
                    }
                }
            }

            // Reached when no runtime key exists or none has Installed equal to 1; the installer
            // database then decides.
            return CheckWithInstaller();
        }

        private static bool CheckWithInstaller()
        {
            string dependenciesKeyName = @"SOFTWARE\Classes\Installer\Dependencies";

            using (RegistryKey dependenciesKey = Registry.LocalMachine.OpenSubKey(dependenciesKeyName))
            {
                if (dependenciesKey == null)
                {
                    return false;
                }

                // Отримуємо всі підключі, які відповідають вимогам
                List<string> matchingSubKeys = dependenciesKey.GetSubKeyNames()
                    .Where(n => !(n.ToLower().Contains("dotnet") || n.ToLower().Contains("microsoft")) || n.ToLower().Contains("vs.vc"))
                    .ToList();

                // Names containing neither dotnet nor microsoft always pass the filter above. A
                // name containing one of those words passes only if it also contains vs.vc,
                // compared case-insensitively.
                foreach (var keyName in matchingSubKeys)
                {
                    // Each subkey is opened by its full path; a subkey with a missing or empty
                    // DisplayName is skipped.
                    using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(dependenciesKeyName + @"\" + keyName))
                    {
                        string displayName = subKey.GetValue("DisplayName")?.ToString();

                        if (string.IsNullOrEmpty(displayName)) continue;

                        // The pattern needs "C++ 2015" followed anywhere later by the architecture
                        // tag, so "Visual C++ 2015 Redistributable (x64)" matches for a 64-bit
                        // process.
                        if (DependencyProperties.Is_x64_Process) // 64-бітний процес
                        {
                            // Перевіряємо тільки x64, бо 64-бітний процес завантажує лише x64 бібліотеки
                            if (Regex.IsMatch(displayName, @"C\+\+ 2015.*x64"))
                            {
                                return true; // Знайдено оновлення для 64-бітного процесу
                            }
                        }
                        else // 32-бітний процес
                        {
                            // Перевіряємо тільки x86 для 32-бітного процесу
                            if (Regex.IsMatch(displayName, @"C\+\+ 2015.*x86"))
                            {
                                return true; // Знайдено оновлення для 32-бітного процесу
                            }
                        }
                    }
                }
            }

            // Reached when no filtered entry's display name matched the pattern for this bitness.
            return false;
        }

        /// <summary>
        /// CCPPLib.dll and the bitness-specific wrapper must both exist in
        /// CurrentDirectory\CipherLibsV3\x64 or \x86; a 32-bit process, for example, needs
        /// CipherWrapperCppLib.dll there. Only existence is checked, not content or version.
        /// </summary>
        public static bool IsCipherLibsInstalled()
        {
            var libNames = new List<string> { "CCPPLib.dll" };

            libNames.Add(DependencyProperties.Is_x64_Process ? "CipherWrapperCppLib_x64.dll" : "CipherWrapperCppLib.dll");

            string currentArchitecture = DependencyProperties.Is_x64_Process ? "x64" : "x86";

            var libPath = Path.Combine(Path.Combine(DependencyProperties.CurrentDirectory, DependencyProperties.CipherLibsDir), currentArchitecture);

            return libNames.Select(f => Path.Combine(libPath, f)).All(f => File.Exists(f));
        }
    }
}
