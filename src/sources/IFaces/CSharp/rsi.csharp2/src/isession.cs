using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Interface returned by clientsession management
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Unregister a registered client
        /// </summary>
        void UnregisterClient();
    }
}
