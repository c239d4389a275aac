using System.Collections.Generic;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi {
    /// <summary> This is the connector class for clients of the RSiServer interface. </summary>
    public class RSiServerConnector 
        : Connector
    {
    	/// <summary>
    	/// Compared with the version string the server sends back on connect, so it must change
    	/// together with SERVER_VERSION in RSiServerStub.
    	/// </summary>
    	private const string CLIENT_VERSION = "1.0.0";

        /// <summary> Registers the instance as a remote method call server for the interface. </summary>
        /** This method should be called in order to be able to call methods via the connector. </summary>
        */
        public new static void RegisterServer(IRSiServer instance)
        {
            // Only local connections are accepted. Use the overload taking allowRemote to accept
            // remote ones.
            RegisterServerUsingBrokers(instance, false, new InterfaceBrokers());
        }

        /// <summary> Registers the instance as a remote method call server for the protocol. </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="allowRemote">true to allow remote connections to IpcTcp servers that accept all connections.</param>
        /// <remarks> This method should be called in order to be able to call methods via the connector. </remarks>
        public new static void RegisterServer(IRSiServer instance, bool allowRemote)
        {
            RegisterServerUsingBrokers(instance, allowRemote, new InterfaceBrokers());
        }

        /// <summary> Registers the server using brokers. </summary>
        /// <remarks> This method is used intenally to create proxies and stubs using an interface broker. </remarks>
        /// <param name="instance">The instance.</param>
        /// <param name="brokers">Brokers that create specalized proxies and stubs.</param>
        public static void RegisterServerUsingBrokers(IRSiServer instance, IInterfaceBrokers brokers)
        {
            RegisterServerUsingBrokers(instance, false, brokers);
        }

        /// <summary> Registers the server using brokers. </summary>
        /// <remarks> This method is used intenally to create proxies and stubs using an interface broker. </remarks>
        /// <param name="instance">The instance.</param>
        /// <param name="allowRemote">true to allow remote connections to IpcTcp servers that accept all connections.</param>
        /// <param name="brokers">Brokers that create specalized proxies and stubs.</param>
        public static void RegisterServerUsingBrokers(IRSiServer instance, bool allowRemote, IInterfaceBrokers brokers)
        {
            // Set before RegisterServerImpl below. The checksum is not computed here, so it must
            // change together with the protocol it names.
            sInstance.SetProtocolChksum( @"9B0A1DF6D484CA75C479DC50A37D37D9" );

            List<string> extension_modules_required = new List<string>();
            // Same module name that proxies and stubs resolve with GetModuleId("rsi").
            extension_modules_required.Add( "rsi" );

        	// The delegate builds the stub for the registered instance through brokers, so an
        	// overridden broker also picks the server's stub class.
        	sInstance.RegisterServerImpl(Defines.ModuleName, allowRemote, typeof (IRSiServer), instance,
        		delegate(object key, int id, ConnectionHandler ch)
        		{
        			return brokers.Rsi.MakeRSiServerStub(key, id, ch, brokers, instance);
        		}
             , extension_modules_required);
        } // RegisterServerUsingBrokers

        /// <summary> Unregisters the server.</summary>
        /// <remarks> This method should be called when you intent to close the application.</remarks>
        public new static void UnregisterServer()
        {
            sInstance.UnregisterServerImpl();
        }
        /// <summary> Connects to a specifc host.</summary>
        /// <remarks> This method should be called in order to call methods via the connector. It will
        /// 	return an interface pointer which can be used to call methods on the remote server. If host
        /// 	name is 'null' it connects to the localhost.</remarks>
        /// <returns> An interface pointer to the IRSiServer.</returns>
        public static IRSiServer Connect()
        {
            // A null host connects to the localhost.
            return ConnectUsingBrokers(null, new InterfaceBrokers());
        }

        /// <summary> Connects to a specifc host.</summary>
        /// <remarks> This method should be called in order to call methods via the connector. It will
        /// 	return an interface pointer which can be used to call methods on the remote server. If host
        /// 	name is 'null' it connects to the localhost.</remarks>
        /// <param name="host">The hostname on which the server is running.</param>
        /// <returns> An interface pointer to the IRSiServer.</returns>
        public static IRSiServer Connect(string host)
        {
            return ConnectUsingBrokers(host, new InterfaceBrokers());
        }

        /// <summary> Connects using the provided broker to create specialized proxies and stubs.</summary>
        /// <remarks> This method is used internally to provide a way to use overridden proxies and stubs.</remarks>
        /// <param name="brokers">The brokers.</param>
        /// <returns> An interface pointer to the IRSiServer.</returns>
        public static IRSiServer ConnectUsingBrokers(IInterfaceBrokers brokers)
        {
            return ConnectUsingBrokers(null, brokers);
        }

        /// <summary> Connects using the provided broker to create specialized proxies and stubs.</summary>
        /// <remarks> This method is used internally to provide a way to use overridden proxies and stubs.</remarks>
        /// <param name="host">The hostname on which the server is running.</param>
        /// <param name="brokers">The brokers.</param>
        /// <returns> An interface pointer to the IRSiServer.</returns>
        public static IRSiServer ConnectUsingBrokers(string host, IInterfaceBrokers brokers)
        {
            List<string> required_extension_modules = new List<string>();
            required_extension_modules.Add( "rsi" );

			// The required module list must match what the server registered, here only "rsi".
			ConnectionHandler ch = sInstance.ConnectImpl(Defines.ModuleName, host, required_extension_modules);
            // 9 bytes: 4 for the stub id, 1 for the module id, 4 for the function id. The connect
            // request has no arguments.
            ByteStream tosend = ch.Allocate(9);
            // Stub id 0 and module 0 are used because no proxy and no module id exist yet.
            IntMarshaller.Encode(tosend.Writer, 0, ch);
            ByteMarshaller.Encode(tosend.Writer, 0, ch);
            IntMarshaller.Encode(tosend.Writer, (int) FunctionID.RSISERVER__CONNECT, ch);
            // The reply holds the server's stub id followed by its version string, in the order
            // RSiServerStub writes them.
            ByteStream toRecv = ch.Send(tosend, true);
            // Decoding the id creates the client proxy. It must be read before the version string,
            // which follows it in the reply.
            IRSiServer _ifp = RSiServerMarshaller.Decode(toRecv.Reader, ch, brokers);
            string _version = StringMarshaller.Decode(toRecv.Reader, ch);
            // The reply buffer goes back to the handler after both values are read, and toRecv
            // must not be read after this.
            ch.Free(toRecv);

            // Only exact string equality passes, so "1.0" and "1.0.0" count as different versions.
            Dus.Assert(_version == CLIENT_VERSION, "Server version differs from client version (" + _version + " != " + CLIENT_VERSION + ")");
			return _ifp;
        } // ConnectUsingBrokers

        /// <summary> Disconnects the specified ConnectorProxy.</summary>
        /// <remarks> This method should be called when you want to disconnect. It removes all stuff
        ///	related to one connection.</remarks>
        /// <param name="connectorProxy">Specifies the proxy to disconnect.</param>
        public static void Disconnect(IRSiServer connectorProxy)
        {
            // Only a proxy returned by Connect works here. Any other IRSiServer makes the as cast
            // null and throws NullReferenceException.
            sInstance.DisconnectImpl((connectorProxy as RSiServerProxy).GetConnectionHandler());
        }

        /// <summary>
        /// The static initializer runs before any static method above can use sInstance.
        /// </summary>
        private static RSiServerConnector sInstance = new RSiServerConnector();
    } // Connector Class
} // namespace Ixvera.IFace.Rsi
