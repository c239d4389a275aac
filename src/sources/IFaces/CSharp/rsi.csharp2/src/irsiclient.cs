using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Interface sent by client to server
    /// </summary>
    public interface IRsiClient
    {
        /// <summary>
        /// Sets the e-shred configuration.
        /// </summary>
        void SetEShredConfiguration(Configuration config);
    }
}
