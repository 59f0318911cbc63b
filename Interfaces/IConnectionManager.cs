namespace Interfaces
{
    /// <summary>
    /// The host program's network connections.
    /// </summary>
    public interface IConnectionManager
    {
        bool IsInitialized { get; }

        bool IsConnected { get; set; }

        void Start();
    }
}
