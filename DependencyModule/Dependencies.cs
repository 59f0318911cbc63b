/*
 * Registers each required dependency as a name paired with a presence check and an install
 * routine; they are checked in list order.
 */
using System.Collections.Generic;

namespace DependencyModule
{
    internal static class Dependencies
    {
        public static List<Dependency> DependenciesList = new List<Dependency>
        {
            // Add new dependencies
            new Dependency("Microsoft Visual C++ 2015", DependencyChecker.IsVC2015Installed, DependenciesInstallers.InstallVC2015),
            new Dependency("CipherLibs", DependencyChecker.IsCipherLibsInstalled, DependenciesInstallers.InstallCipherLibs)
        };
    }
}
