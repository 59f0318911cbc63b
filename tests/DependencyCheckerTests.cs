/*
 * Tests DependencyChecker against the real registry and file system. The Visual C++ test writes
 * and deletes keys under HKEY_LOCAL_MACHINE, so it needs write rights there. The library test
 * points the module at a temporary folder for its duration. DeleteVC2015Keys is shared with the
 * installer tests.
 */
using System;
using System.IO;
using DependencyModule;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class DependencyCheckerTests
    {
        private const string RuntimesKey = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64";
        private const string InstallerDependenciesKey = @"SOFTWARE\Classes\Installer\Dependencies";

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with these keys
        /// removed.
        /// </summary>
        public DependencyCheckerTests()
        {
            TestEnvironment.Prepare();
            DeleteVC2015Keys();
        }

        /// <summary>
        /// Passing false lets each deletion succeed when the key is absent; the whole Dependencies
        /// key goes, not only the entries these tests add.
        /// </summary>
        internal static void DeleteVC2015Keys()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes", false);
            Registry.LocalMachine.DeleteSubKeyTree(InstallerDependenciesKey, false);
        }

        private static void AddInstallerDependency(string keyName, string displayName)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(InstallerDependenciesKey + @"\" + keyName))
            {
                key.SetValue("DisplayName", displayName);
            }
        }

        [Fact]
        public void IsVC2015Installed_ReadsRuntimesKeysThenInstallerDependencies()
        {
            // Neither source reports the runtime yet.
            Assert.False(DependencyChecker.IsVC2015Installed());

            // The process is 64-bit, so only the x64 runtime counts.
            using (var key = Registry.LocalMachine.CreateSubKey(RuntimesKey.Replace("x64", "x86")))
            {
                key.SetValue("Installed", 1);
            }
            Assert.False(DependencyChecker.IsVC2015Installed());

            using (var key = Registry.LocalMachine.CreateSubKey(RuntimesKey))
            {
                key.SetValue("Installed", 1);
            }
            Assert.True(DependencyChecker.IsVC2015Installed());
            // Removes the runtime keys so the rest of the test exercises the installer
            // dependencies source on its own.
            DeleteVC2015Keys();

            // Three near misses that must not count: two x64 display names under keys that are not
            // runtime keys, and a runtime key for x86.
            AddInstallerDependency("Microsoft.NET.Framework,v4.8", "Microsoft Visual C++ 2015 x64 Runtime");
            AddInstallerDependency("dotnet-runtime-x64", "Microsoft Visual C++ 2015 x64 Runtime");
            AddInstallerDependency("Microsoft.VS.VC_RuntimeMinimumVSU_x86,v14", "Microsoft Visual C++ 2015 x86 Minimum Runtime");
            Assert.False(DependencyChecker.IsVC2015Installed());

            // Only the amd64 minimum runtime key with an x64 display name is expected to count.
            AddInstallerDependency("Microsoft.VS.VC_RuntimeMinimumVSU_amd64,v14", "Microsoft Visual C++ 2015 x64 Minimum Runtime");
            Assert.True(DependencyChecker.IsVC2015Installed());
        }

        [Fact]
        public void IsCipherLibsInstalled_NeedsBothLibrariesOfTheProcessArchitecture()
        {
            // A GUID-named folder cannot clash with the real libraries beside the tests.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string libPath = Path.Combine(directory, "CipherLibsV3", Environment.Is64BitProcess ? "x64" : "x86");
            Directory.CreateDirectory(libPath);
            DependencyProperties.CurrentDirectory = directory;

            try
            {
                File.WriteAllText(Path.Combine(libPath, "CCPPLib.dll"), string.Empty);
                // One of the two files is not enough.
                Assert.False(DependencyChecker.IsCipherLibsInstalled());

                // The wrapper library's name differs by architecture; the 64-bit one ends in
                // "_x64".
                File.WriteAllText(Path.Combine(libPath, Environment.Is64BitProcess ? "CipherWrapperCppLib_x64.dll" : "CipherWrapperCppLib.dll"), string.Empty);
                Assert.True(DependencyChecker.IsCipherLibsInstalled());
            }
            finally
            {
                // CurrentDirectory is restored before the folder is deleted, so later tests never
                // point at a missing folder.
                TestEnvironment.Prepare();
                Directory.Delete(directory, true);
            }
        }
    }
}
