using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi
{
    /// <summary>
    /// Held by the server to call back into a client. Requests go to the client-side stub with
    /// StubId.
    /// </summary>
    internal class RsiClientProxy : IRsiClient, IProxy
    {
        internal RsiClientProxy( int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers )
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;

            mModuleId = mConnectionHandler.GetModuleId("rsi");
        }
        ~RsiClientProxy()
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
            // Set first so the finalizer sends no second release.
            mDisposed = true;

            if(mConnectionHandler.IsConnected)
            {    
                // 13 = the 9-byte header plus 4 bytes for the count.
                ByteStream tosend = mConnectionHandler.Allocate(13 /* StubId + module + function ID + ReferenceCount */);

                IntMarshaller.Encode(tosend.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(tosend.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(tosend.Writer, (int) FunctionID.RSICLIENT__REMOVE_REF, mConnectionHandler);

                // The whole count is sent so the client stub drops all of this proxy's references
                // at once.
                IntMarshaller.Encode(tosend.Writer, mReferenceCount, mConnectionHandler);

                ByteStream toRecv = mConnectionHandler.Send( tosend, true /* we expect a response maybe empty */ );

                mConnectionHandler.Free(toRecv);
            }

            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            lock(this)
            {
                ++mReferenceCount;
            }
        }

        public void SetEShredConfiguration( Configuration config )
        {
            // The 9-byte header plus whatever ConfigurationMarshaller.SizeOf reports. A null
            // config throws NullReferenceException there, before anything is sent.
            int marshalledSize = 9; /* "StubId", "ModuleId" and "FunctionId" */

            marshalledSize += ConfigurationMarshaller.SizeOf(config);

            ByteStream tosend = mConnectionHandler.Allocate(marshalledSize);

            IntMarshaller.Encode(tosend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(tosend.Writer, mModuleId, mConnectionHandler );
            IntMarshaller.Encode(tosend.Writer, (int) FunctionID.RSICLIENT_SETESHREDCONFIGURATION, mConnectionHandler);

            ConfigurationMarshaller.Encode(tosend.Writer, config, mConnectionHandler, mBrokers);

            // The proxy waits for the reply even though nothing is returned. The stub replies only
            // after SetEShredConfiguration has run.
            ByteStream toRecv = mConnectionHandler.Send( tosend, true );

            mConnectionHandler.Free(toRecv);
            System.GC.KeepAlive(this); // So it is still referenced if setEShredConfiguration has closed a connection

        } // SetEShredConfiguration

        private bool mDisposed = false;
        private ConnectionHandler mConnectionHandler;
        private int mReferenceCount = 1;   // To handle return values we need to set the reference count when we marshall an interface pointer as a return value
        private readonly IInterfaceBrokers mBrokers;    // To make instances of other types
        private byte mModuleId;

    } // RsiClientProxy
} // namespace Ixvera.IFace.Rsi
