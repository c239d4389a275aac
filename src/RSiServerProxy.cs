using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi
{
    internal class RSiServerProxy : IRSiServer, IProxy
    {
        internal RSiServerProxy( int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers )
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;

            // Looked up once here. Every request carries this module byte after the stub id.
            mModuleId = mConnectionHandler.GetModuleId("rsi");
        }
        ~RSiServerProxy()
        { 
            // An exception escaping a finalizer ends the process, so any failure during a late
            // release is swallowed.
            try
            {
                if(false == mDisposed)
                {
                    ReleaseReferences();
                }
            }
            catch(System.Exception)
            {
                // Everything may have been released already so we just ignore any exceptions here
            }
        }

        public int StubId { get; }

        public void ReleaseReferences()
        {
            // Set first so the finalizer sends no second release for the same proxy.
            mDisposed = true;

            if(mConnectionHandler.IsConnected)
            {    
                // 13 = the 9-byte header plus 4 bytes for the count.
                ByteStream tosend = mConnectionHandler.Allocate(13 /* StubId + module + function ID + ReferenceCount */);

                IntMarshaller.Encode(tosend.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(tosend.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(tosend.Writer, (int) FunctionID.RSISERVER__REMOVE_REF, mConnectionHandler);

                // The whole count is sent at once, so the stub drops every reference this proxy
                // held in a single request.
                IntMarshaller.Encode(tosend.Writer, mReferenceCount, mConnectionHandler);

                ByteStream toRecv = mConnectionHandler.Send( tosend, true /* we expect a response maybe empty */ );

                mConnectionHandler.Free(toRecv);
            }

            // Runs even when disconnected, so the handler forgets this proxy whether or not the
            // release reached the server.
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            lock(this)
            {
                ++mReferenceCount;
            }
        }

        public ConnectionHandler GetConnectionHandler()
        {
            return mConnectionHandler;
        }


        public ISession RegisterClient( IRsiClient client )
        {
            // 9 = 4 for the stub id, 1 for the module id and 4 for the function id. The client id
            // adds 4 more, 13 bytes in all.
            int marshalledSize = 9; /* "StubId", "ModuleId" and "FunctionId" */

            marshalledSize += RsiClientMarshaller.SizeOf(client);

            ByteStream tosend = mConnectionHandler.Allocate(marshalledSize);

            IntMarshaller.Encode(tosend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(tosend.Writer, mModuleId, mConnectionHandler );
            IntMarshaller.Encode(tosend.Writer, (int) FunctionID.RSISERVER_REGISTERCLIENT, mConnectionHandler);

            // The client goes out as a stub id created on this side, so the server can call it
            // back.
            RsiClientMarshaller.Encode(tosend.Writer, client, mConnectionHandler, mBrokers);

            ByteStream toRecv = mConnectionHandler.Send( tosend, true );

            // A void call may get no reply, but this one must decode a session from it.
            Dus.Assert(toRecv != null, "The connection was lost unexpectedly during method call but 'RSiServer.RegisterClient' has a return value or out params!");

            // Get return value

            ISession res = SessionMarshaller.Decode(toRecv.Reader, mConnectionHandler, mBrokers);

            mConnectionHandler.Free(toRecv);

            System.GC.KeepAlive(client); // So it is still referenced if setClient has closed a connection
            System.GC.KeepAlive(this); // So it is still referenced if setClient has closed the connection
            return res;
        } // RegisterClient

        private bool mDisposed = false;
        private ConnectionHandler mConnectionHandler;
        private int mReferenceCount = 1;   // To handle return values we need to set the reference count when we marshall an interface pointer as a return value
        private readonly IInterfaceBrokers mBrokers;    // To make instances of other types
        private byte mModuleId;

    } // RSiServerProxy
} // namespace Ixvera.IFace.Rsi
