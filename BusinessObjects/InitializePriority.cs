namespace Garvifen.BusinessObjects.Enums
{
    /// <summary>
    /// The order in which the host program initializes its modules.
    /// </summary>
    public enum InitializePriority
    {
        DependencyInstaller
    }
}
