using System;
using DependencyModule;
using Interfaces;
using Interfaces.DependencyInstaller;
using Interfaces.Modules;
using log4net.Config;
using Utilities;

namespace Example
{
    /// <summary>
    /// Does the host program's part: registers its services and initializes the dependency module,
    /// or with "clear NAME" clears a cached dependency.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            BasicConfigurator.Configure();
            DependencyProperties.FTPServerUrl = Environment.GetEnvironmentVariable("ARCHIVE_SERVER_URL") ?? DependencyProperties.FTPServerUrl;

            DependencyManager.Register<IConnectionManager>(new ConnectionManager());
            var dependencyInstaller = new DependencyInstaller();
            DependencyManager.Register<IDependencyInstaller>(dependencyInstaller);
            IInitializable module = dependencyInstaller;

            if (args.Length == 2 && args[0] == "clear")
            {
                string message;
                bool cleared = DependencyManager.Resolve<IDependencyInstaller>().ClearDependenciesCache(args[1], out message);
                Console.WriteLine("Cache cleared: " + cleared + " " + message);
            }
            else
            {
                module.Initialize();
                Console.WriteLine("Module initialized: " + module.IsInitialized);
            }

            module.Uninitialize();
            return 0;
        }
    }
}
