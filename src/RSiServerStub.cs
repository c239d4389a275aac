/*
 * Server-side receiver for the remote server object. Receive reads the module byte and the
 * function id in the order RSiServerProxy writes them, runs the matching case against Instance,
 * and returns the reply buffer that the proxy's Send waits for. The connect reply carries this
 * stub's id and SERVER_VERSION, and ConnectUsingBrokers asserts that the version matches its own.
 * Remove-ref requests are passed to the connection handler together with the interface type.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi {
    internal class RSiServerStub 
        : IStub
    {
        internal RSiServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IRSiServer instance)
        {
        	mModuleId = ch.GetModuleId("rsi");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        } // constructor

        internal IRSiServer Instance { get; }
        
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
				// The reply size is summed before allocating: 4 bytes for the stub id plus the
				// encoded version string.
				case FunctionID.RSISERVER__CONNECT:
				{
					int retValBufSize = 0; // self
					retValBufSize += RSiServerMarshaller.SizeOf(Instance);
					retValBufSize += StringMarshaller.SizeOf( SERVER_VERSION );
					tosend = ch.Allocate(retValBufSize);

					// The request is freed only after all of its fields have been read. Nothing
					// below reads it again.
					ch.Free(data);

					// On the server side the marshaller finds or creates the stub for Instance and
					// writes its id.
					RSiServerMarshaller.Encode(tosend.Writer, Instance, ch, mBrokers);
					StringMarshaller.Encode( tosend.Writer, SERVER_VERSION, ch);
				}
				break;

                case FunctionID.RSISERVER__REMOVE_REF:
                {
                    // The amount is the proxy's whole reference count, so one message drops every
                    // reference that proxy held.
                    int reduceBy = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(reduceBy);

                    // An empty reply is still sent because the proxy calls Send expecting a
                    // response.
                    tosend = ch.Allocate(0);
                    ch.Free(data);
                }
                break;

                case FunctionID.RSISERVER_REGISTERCLIENT:
                {
                  // On the server side decoding returns a proxy for the client's stub id, reusing
                  // one if it exists.
                  IRsiClient client = RsiClientMarshaller.Decode(data.Reader, ch, mBrokers);
                  ch.Free(data);

                  ISession res = Instance.RegisterClient(client);

                    int retValBufSize = 0;

                    // A session is always encoded as its 4-byte stub id.
                    retValBufSize += SessionMarshaller.SizeOf(res);
                    tosend = ch.Allocate(retValBufSize);

                    SessionMarshaller.Encode(tosend.Writer, res, ch, mBrokers);
                } 
                break;

                default:
                    // Any other id, including client or session function ids, is fatal here.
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
            // Example: the count starts at 1, and a proxy releasing 1 brings it to 0. Releasing 2
            // would trip the assert.
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }


        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IRSiServer));
        }

        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        
        const string SERVER_VERSION = "1.0.0";
        
        private int mReferenceCount = 1;
        private readonly IInterfaceBrokers mBrokers;    
    } // Class
} // namespace Ixvera.IFace.Rsi
