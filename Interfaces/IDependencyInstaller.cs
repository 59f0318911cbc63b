/*
 * Installs missing dependencies and deletes a named dependency's cached files.
 */
namespace Interfaces.DependencyInstaller
{
    public interface IDependencyInstaller
    {
        void CheckAndInstallDependencies();

        bool ClearDependenciesCache(string dependencyName, out string message);
    }
}
