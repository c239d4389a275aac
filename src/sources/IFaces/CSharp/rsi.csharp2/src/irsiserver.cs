using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Interface to the RSI server
    /// </summary>
    public interface IRSiServer
    {
        /// <summary>
        /// Register a clientsession
        /// </summary>
        ISession RegisterClient(IRsiClient client);
    }
}
