/*
 * Server-side receiver for a session object, answering calls from SessionProxy. Receive reads the
 * module byte and the function id, then either passes a remove-ref amount to the connection
 * handler or calls UnregisterClient on Instance. Both cases reply with an empty buffer so that the
 * proxy's Send, which expects a response, completes.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi {
    internal class SessionStub 
        : IStub
    {
        internal SessionStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, ISession instance)
        {
        	mModuleId = ch.GetModuleId("rsi");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        } // constructor

        internal ISession Instance { get; }
        
        public int Id { get; }
        
        public object Key { get; }

        public bool LogCall(int methodId)
        {
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream tosend = null;

            byte module_id = ByteMarshaller.Decode(data.Reader, ch);

            int function = IntMarshaller.Decode(data.Reader, ch);
            FunctionID functionIndex = (FunctionID) function;

            switch (functionIndex)
            {

                case FunctionID.SESSION__REMOVE_REF:
                {
                    // The amount is the proxy's full reference count, sent when the proxy
                    // releases.
                    int reduceBy = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(reduceBy);

                    tosend = ch.Allocate(0);
                    ch.Free(data);
                }
                break;

                case FunctionID.SESSION_UNREGISTERCLIENT:
                {
                    // Unregister carries no arguments, so the request is freed before Instance is
                    // called.
                    ch.Free(data);

                    Instance.UnregisterClient( );

                    int retValBufSize = 0;

                    tosend = ch.Allocate(retValBufSize);

                } 
                break;

                default:
                    // Any id other than the two session ids stops the program.
                    Dus.Fatal($"Unsupported method: {function}");
                    break;
            } // switch( functionIndex )

            return tosend;
        } // Receive

        public void IncreaseReferenceCount()
        {
            ++mReferenceCount;
        }

        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            // Example: a count of 1 reduced by 1 leaves 0, and that value is returned to the
            // caller.
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }


        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(ISession));
        }

        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        
        
        private int mReferenceCount = 1;
        private readonly IInterfaceBrokers mBrokers;    
    } // Class
} // namespace Ixvera.IFace.Rsi
