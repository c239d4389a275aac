using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi
{
    /// <summary>Internal IpcBroker for RSiServer.</summary> 
    /// <remarks>An InterfaceBroker is used to create proxies and stubs specialized for the interface. This 
    /// class is only used internally and should never be created manually.</remarks>
    public class InterfaceBroker
    {

        /// <summary> Makes an instance of RSiServerProxy.</summary>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <returns> The new proxy.</returns>
        public virtual IProxy MakeRSiServerProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // The proxy forwards every call over ch to the stub with this id. The brokers are
            // passed on so interface arguments use the same, possibly overridden, broker.
            return new RSiServerProxy(id, ch, brokers);
        } // MakeRSiServerProxy


        /// <summary> Makes an instance of RSiServerStub.</summary>
        /// <param name="key">The key (instance for which the stub was created to identify the stub) .</param>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <param name="instance">Instance of IRSiServer to use in stub.</param>
        /// <returns> The new stub.</returns>
        public virtual IStub MakeRSiServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IRSiServer instance)
        {
            // key is the instance passed to GetOrCreateStub, which identifies the stub by the
            // object it serves.
            return new RSiServerStub(key, id, ch, brokers, instance);
        } // MakeRSiServerStub


        /// <summary> Get the instance inside a RSiServerStub.</summary>
        /// <param name="stub">The stub.</param>
        /// <returns> Instance of IRSiServer.</returns>
        public virtual IRSiServer GetRSiServerInstance(IStub stub)
        {
            // The as cast yields null for any other stub type, so such a stub throws
            // NullReferenceException rather than InvalidCastException.
            return (stub as RSiServerStub).Instance;
        } // GetRSiServerStubInstance


        /// <summary> Makes an instance of SessionProxy.</summary>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <returns> The new proxy.</returns>
        public virtual IProxy MakeSessionProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Called from SessionMarshaller when a client decodes a session id it has no proxy for
            // yet.
            return new SessionProxy(id, ch, brokers);
        } // MakeSessionProxy


        /// <summary> Makes an instance of SessionStub.</summary>
        /// <param name="key">The key (instance for which the stub was created to identify the stub) .</param>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <param name="instance">Instance of ISession to use in stub.</param>
        /// <returns> The new stub.</returns>
        public virtual IStub MakeSessionStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ISession instance)
        {
            // Created on the server when RegisterClient returns a session that must be sent to the
            // client.
            return new SessionStub(key, id, ch, brokers, instance);
        } // MakeSessionStub


        /// <summary> Get the instance inside a SessionStub.</summary>
        /// <param name="stub">The stub.</param>
        /// <returns> Instance of ISession.</returns>
        public virtual ISession GetSessionInstance(IStub stub)
        {
            // As with the server stub, a stub of another type gives null and then a
            // NullReferenceException.
            return (stub as SessionStub).Instance;
        } // GetSessionStubInstance


        /// <summary> Makes an instance of RsiClientProxy.</summary>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <returns> The new proxy.</returns>
        public virtual IProxy MakeRsiClientProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Used on the server side, because IRsiClient objects live on the client.
            return new RsiClientProxy(id, ch, brokers);
        } // MakeRsiClientProxy


        /// <summary> Makes an instance of RsiClientStub.</summary>
        /// <param name="key">The key (instance for which the stub was created to identify the stub) .</param>
        /// <param name="id">The unique id of the stub.</param>
        /// <param name="ch">The connection handler to use.</param>
        /// <param name="brokers">Brokers to use when creating proxies and stubs.</param>
        /// <param name="instance">Instance of IRsiClient to use in stub.</param>
        /// <returns> The new stub.</returns>
        public virtual IStub MakeRsiClientStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IRsiClient instance)
        {
            // Created on the client when a local IRsiClient is passed to RegisterClient, so the
            // server can call it back.
            return new RsiClientStub(key, id, ch, brokers, instance);
        } // MakeRsiClientStub


        /// <summary> Get the instance inside a RsiClientStub.</summary>
        /// <param name="stub">The stub.</param>
        /// <returns> Instance of IRsiClient.</returns>
        public virtual IRsiClient GetRsiClientInstance(IStub stub)
        {
            // Reached on the client only, when an id for one of its own client stubs comes back. A
            // stub of another type throws NullReferenceException.
            return (stub as RsiClientStub).Instance;
        } // GetRsiClientStubInstance
    }
}
