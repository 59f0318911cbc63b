using Garvifen.BusinessObjects.Enums;

namespace Interfaces.Modules
{
    /// <summary>
    /// A module that the host program initializes at start, in InitPriority order.
    /// </summary>
    public interface IInitializable
    {
        InitializePriority InitPriority { get; }

        bool IsInitialized { get; }

        bool Initialize();

        void Uninitialize();

        bool WaitForInitialization(int timeout);
    }
}
