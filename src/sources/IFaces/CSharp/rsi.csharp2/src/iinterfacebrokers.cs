using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Interface that give access to interface brokers
    /// </summary>
    public interface IInterfaceBrokers
    {
        #region Data

        /// <summary>
        /// Return interface broker of the interface
        /// </summary>
        InterfaceBroker Rsi
        {
            // Read-only; an implementation of this interface is passed into every marshaller's
            // Encode and Decode.
            get;
        }

        #endregion
    }
}
