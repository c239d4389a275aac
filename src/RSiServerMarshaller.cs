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
    public static class RSiServerMarshaller
    {
        /// <summary>Get the size in bytes for the marshalled data</summary>
        /// <remarks>This method returns the number of bytes needed to send the datatype in a message.</remarks>
        /// <param name="value">The instance to retrieve the marshalled data size from.</param>
        /// <returns>Number of bytes needed to send this datatype in a message. </returns>
        public static int SizeOf(IRSiServer value)
        {
            // Only the 4-byte stub id travels, never the object's state.
            int len = 4; // For storing the instance
            return len;

        } //SizeOf

        /// <summary> Encode the value and send it to the remote server or client.</summary>
        /// <param name="toSend">The BinaryWriter where the value shold be written.</param>
        /// <param name="rSiServer">The value to encode and send.</param>
        /// <param name="ch">The connection.</param>
        ///<param name="brokers">Local brokers used to create stubs in remote calls.</param>
        /// <remarks> This method is used internally when calling methods to encode datatypes and send
        ///	it to the server stub/client proxy.</remarks>
        public static void Encode(BinaryWriter toSend, IRSiServer rSiServer, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // IRSiServer objects live on the server, so the client always holds a proxy and sends
            // its stub id back. A non-proxy object throws InvalidCastException in the cast.
            if (ch.IsServer == false)
            {
                // Called by client
                IProxy proxy = (IProxy) rSiServer;
                toSend.Write( proxy.StubId );
            }
            else
            {
                // Called by server
                IStub stub = ch.GetOrCreateStub(rSiServer, typeof (IRSiServer),
                    (key, id, handler) => brokers.Rsi.MakeRSiServerStub(key, id, handler, brokers, rSiServer));
                // The server gets or creates a stub for this instance and sends its id, which the
                // client turns into a proxy.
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
        public static IRSiServer Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            IRSiServer connectorProxy = null;
            // The id always names a stub held on the server, whichever side reads it.
            int id =  data.ReadInt32();

            if (ch.IsServer == false)
            {
                // Called by client
                connectorProxy = ch.GetOrCreateProxy(id,
                    (stubId, handler) => brokers.Rsi.MakeRSiServerProxy(stubId, handler, brokers)) as IRSiServer;
            }
            else
            {
                // Called by server
                IStub stub = ch.GetStub(id);
                // On the server the id names a local stub, so the real instance is returned
                // instead of a proxy.
                connectorProxy = brokers.Rsi.GetRSiServerInstance(stub);
            }

            // Null only if the client-side lookup returns a proxy that is not an IRSiServer.
            return connectorProxy;
        } // Decode

    } // RSiServerMarshaller
} //namespace Ixvera.IFace.Rsi
