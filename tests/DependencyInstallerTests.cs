/*
 * Tests DependencyInstaller end to end against the archive server that TestEnvironment configures.
 * Each test registers a fresh ConnectionManager first, so the installer can resolve one. One test
 * removes every dependency and expects Initialize to reinstall both. The other checks which files
 * each ClearDependenciesCache name removes and what an unknown name reports.
 */
using System;
using System.IO;
using DependencyModule;
using Example;
using Interfaces;
using Utilities;
using Xunit;

namespace Tests
{
    public class DependencyInstallerTests
    {
        private readonly ConnectionManager connectionManager = new ConnectionManager();
        private readonly DependencyInstaller dependencyInstaller = new DependencyInstaller();

        public DependencyInstallerTests()
        {
            TestEnvironment.Prepare();
            // DependencyManager keeps one service per type, so this registration replaces the
            // previous test's.
            DependencyManager.Register<IConnectionManager>(connectionManager);
        }

        [Fact]
        public void Initialize_InstallsEachMissingDependency()
        {
            string message;
            // "all" together with the registry cleanup leaves both dependencies missing.
            Assert.True(dependencyInstaller.ClearDependenciesCache("all", out message));
            DependencyCheckerTests.DeleteVC2015Keys();

            Assert.True(dependencyInstaller.Initialize());

            // Expected true even with a zero timeout, because Initialize has already returned.
            Assert.True(dependencyInstaller.WaitForInitialization(0));
            Assert.True(DependencyChecker.IsVC2015Installed());
            Assert.True(DependencyChecker.IsCipherLibsInstalled());
            // Start is the only member that sets IsConnected, so this shows the installer never
            // started the connection.
            Assert.False(connectionManager.IsConnected);
        }

        [Fact]
        public void ClearDependenciesCache_DeletesTheNamedDependencyOrAll()
        {
            string message;
            string archiveFolder = Path.Combine(DependencyProperties.LocalDirectory, "CipherLibsV3");
            string libFolder = Path.Combine(DependencyProperties.CurrentDirectory, "CipherLibsV3");
            string vcRedist = Path.Combine(DependencyProperties.LocalDirectory, Environment.Is64BitProcess ? "vc_redist.x64.exe" : "vc_redist.x86.exe");
            Directory.CreateDirectory(archiveFolder);
            Directory.CreateDirectory(libFolder);
            // An empty file is enough to be cleared.
            File.WriteAllText(vcRedist, string.Empty);

            Assert.True(dependencyInstaller.ClearDependenciesCache("CipherLibsV3", out message));
            Assert.False(Directory.Exists(archiveFolder));
            Assert.False(Directory.Exists(libFolder));
            // Clearing CipherLibsV3 removes its archive folder and its extracted libraries but
            // leaves the redistributable installer.
            Assert.True(File.Exists(vcRedist));

            Assert.True(dependencyInstaller.ClearDependenciesCache("all", out message));
            Assert.False(File.Exists(vcRedist));

            Assert.False(dependencyInstaller.ClearDependenciesCache("nothing", out message));
            // An unknown name returns false, and the message shows that name in parentheses.
            Assert.Contains("(nothing)", message);
        }
    }
}
