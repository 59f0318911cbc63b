using Interfaces;

namespace Example
{
    /// <summary>
    /// The host's connection manager: initialized at once, connected once it is started.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        public bool IsInitialized => true;

        public bool IsConnected { get; set; }

        public void Start()
        {
            IsConnected = true;
        }
    }
}
