using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary> Helper class with encode/decode/sizeOf methods.</summary>
    /** This class is used internally when calling methods remotely to encode and decode datatypes.
    	The methods in this class is regenerated when the .if file is changed. You should not have to
    	deal with this class if you have not modified any .if files!
    </summary>
    */
    public static class SessionMarshaller
    {
        /// <summary>Get the size in bytes for the marshalled data</summary>
        /// <remarks>This method returns the number of bytes needed to send the datatype in a message.</remarks>
        /// <param name="value">The instance to retrieve the marshalled data size from.</param>
        /// <returns>Number of bytes needed to send this datatype in a message. </returns>
        public static int SizeOf(ISession value)
        {
            // Only the 4-byte stub id travels, never the object's state.
            int len = 4; // For storing the instance
            return len;

        } //SizeOf

        /// <summary> Encode the value and send it to the remote server or client.</summary>
        /// <param name="toSend">The BinaryWriter where the value shold be written.</param>
        /// <param name="session">The value to encode and send.</param>
        /// <param name="ch">The connection.</param>
        ///<param name="brokers">Local brokers used to create stubs in remote calls.</param>
        /// <remarks> This method is used internally when calling methods to encode datatypes and send
        ///	it to the server stub/client proxy.</remarks>
        public static void Encode(BinaryWriter toSend, ISession session, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Sessions live on the server, so the client always holds a proxy and sends its stub
            // id back. A non-proxy object throws InvalidCastException in the cast.
            if (ch.IsServer == false)
            {
                // Called by client
                IProxy proxy = (IProxy) session;
                toSend.Write( proxy.StubId );
            }
            else
            {
                // Called by server
                IStub stub = ch.GetOrCreateStub(session, typeof (ISession),
                    (key, id, handler) => brokers.Rsi.MakeSessionStub(key, id, handler, brokers, session));
                // The server gets or creates a stub for the session returned by RegisterClient and
                // sends its id.
                toSend.Write(stub.Id);
            }

        } // Encode

        /// <summary> Decodes a value from the remote system.</summary>
        /// <param name="data">The BinaryReader from which to get the encoded data.</param>
        /// <param name="ch">The connection.</param>
        /// <param name="brokers">Local brokers used to create proxies in remote calls.</param>
        /// <returns> The decoded value.</returns>
        /// <remarks> This method is used internally when calling methods to decode datatypes that we
        ///	receive from the server stub/client proxy.</remarks>
        public static ISession Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            ISession session = null;
            // The id always names a stub held on the server, whichever side reads it.
            int id =  data.ReadInt32();

            if (ch.IsServer == false)
            {
                // Called by client
                session = ch.GetOrCreateProxy(id,
                    (stubId, handler) => brokers.Rsi.MakeSessionProxy(stubId, handler, brokers)) as ISession;
            }
            else
            {
                // Called by server
                IStub stub = ch.GetStub(id);
                // On the server the id names a local stub, so the real session is returned instead
                // of a proxy.
                session = brokers.Rsi.GetSessionInstance(stub);
            }

            // Null only if the client-side lookup returns a proxy that is not an ISession.
            return session;
        } // Decode

    } // SessionMarshaller
} //namespace Ixvera.IFace.Rsi
