using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi {
    /// <summary>
    /// Entry interface that the server registers and that Connect returns as a proxy.
    /// </summary>
    public interface IRSiServer {
        /// <summary> This method registers the a client.</summary>
        /// <param name="client"> A wrapper containing the implemented methods.</param>
        ISession RegisterClient( IRsiClient client ); 
    }

    /// <summary>
    /// Returned by RegisterClient.
    /// </summary>
    public interface ISession {
        /// <summary> This method unregisters the client of this session.</summary>
        void UnregisterClient( ); 
    }

    /// <summary>
    /// Implemented on the client side and called by the server through a proxy.
    /// </summary>
    public interface IRsiClient {
        /// <summary> This method configures the client to select which shreds should be computed.</summary>
        /// <param name="config"> Input configuration.</param>
        void SetEShredConfiguration( Configuration config ); 
    }
}
