// Stand-in for the ConnectionHandler of Ixvera.Proglibs.Ipc2, the maker's IPC library, which no registry serves:
// one TCP connection, carrying calls both ways, with its stubs and proxies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvera.Proglibs.Ipc2
{
    /// <summary> One end of a connection between a server and a client.</summary>
    /// <remarks> A frame is its length, a sequence number, whether it is a reply, and the message. A request's
    /// message starts with the id of the stub it goes to; each request is carried out on a thread of its own, so
    /// that a callee can call back while its caller waits.</remarks>
    public class ConnectionHandler
    {
        internal ConnectionHandler(TcpClient client, bool isServer, List<string> modules)
        {
            mClient = client;
            IsServer = isServer;
            mModules = modules;
            mReader = new BinaryReader(client.GetStream());
            mWriter = new BinaryWriter(new BufferedStream(client.GetStream()));
            new Thread(Read) { IsBackground = true }.Start();
        } // constructor

        /// <summary> True on the server's end.</summary>
        public bool IsServer { get; }

        /// <summary> False once the connection is closed.</summary>
        public bool IsConnected { get; private set; } = true;

        /// <summary> Gets the id of a module that the server offers, the same on both ends.</summary>
        public byte GetModuleId(string module)
        {
            return (byte) mModules.IndexOf(module);
        } // GetModuleId

        /// <summary> Gets an empty message.</summary>
        public ByteStream Allocate(int size)
        {
            return new ByteStream(new MemoryStream(size));
        } // Allocate

        /// <summary> Gives a message back; the garbage collector frees its memory.</summary>
        public void Free(ByteStream stream)
        {
        } // Free

        /// <summary> Sends a request and, when a response is expected, waits for it.</summary>
        /// <returns> The response, or null when none is expected or the connection is lost.</returns>
        public ByteStream Send(ByteStream stream, bool expectResponse)
        {
            TaskCompletionSource<ByteStream> response = new TaskCompletionSource<ByteStream>();
            int sequence;
            lock (mResponses)
            {
                if (!IsConnected)
                    return null;
                sequence = ++mLastSequence;
                if (expectResponse)
                    mResponses[sequence] = response;
            }
            Write(sequence, false, stream);
            return expectResponse ? response.Task.Result : null;
        } // Send

        /// <summary> Gets the stub made for the key and type, counting one more reference, or makes it.</summary>
        public IStub GetOrCreateStub(object key, Type type, StubFactory factory)
        {
            lock (mStubs)
            {
                if (mStubsByKey.TryGetValue((key, type), out IStub stub))
                {
                    stub.IncreaseReferenceCount();
                    return stub;
                }
                stub = factory(key, mNextStubId++, this);
                mStubsByKey[(key, type)] = stub;
                mStubs[stub.Id] = stub;
                return stub;
            }
        } // GetOrCreateStub

        /// <summary> Gets the stub with the id.</summary>
        public IStub GetStub(int id)
        {
            lock (mStubs)
                return mStubs[id];
        } // GetStub

        /// <summary> Counts references handed back to a stub, and drops it when none are left.</summary>
        public void DecreaseStubReferenceCount(IStub stub, int amount, Type type)
        {
            lock (mStubs)
            {
                if (stub.DecreaseReferenceCount(amount) == 0)
                {
                    mStubs.Remove(stub.Id);
                    mStubsByKey.Remove((stub.Key, type));
                }
            }
        } // DecreaseStubReferenceCount

        /// <summary> Gets the live proxy for the stub id, counting one more reference, or makes it.</summary>
        public IProxy GetOrCreateProxy(int id, ProxyFactory factory)
        {
            lock (mProxies)
            {
                if (mProxies.TryGetValue(id, out WeakReference<IProxy> known) && known.TryGetTarget(out IProxy proxy))
                {
                    proxy.IncreaseReferenceCount();
                    return proxy;
                }
                proxy = factory(id, this);
                mProxies[id] = new WeakReference<IProxy>(proxy);
                return proxy;
            }
        } // GetOrCreateProxy

        /// <summary> Forgets the proxy for the stub id.</summary>
        public void RemoveProxy(int id)
        {
            lock (mProxies)
                mProxies.Remove(id);
        } // RemoveProxy

        /// <summary> Closes the connection: waiting calls get null, and the stubs are dropped.</summary>
        internal void Close()
        {
            lock (mResponses)
            {
                if (!IsConnected)
                    return;
                IsConnected = false;
                foreach (TaskCompletionSource<ByteStream> response in mResponses.Values)
                    response.SetResult(null);
                mResponses.Clear();
            }
            mClient.Close();
            lock (mStubs)
            {
                mStubs.Clear();
                mStubsByKey.Clear();
            }
        } // Close

        private void Write(int sequence, bool isResponse, ByteStream stream)
        {
            byte[] message = stream.ToArray();
            try
            {
                lock (mWriter)
                {
                    mWriter.Write(message.Length);
                    mWriter.Write(sequence);
                    mWriter.Write(isResponse);
                    mWriter.Write(message);
                    mWriter.Flush();
                }
            }
            catch (Exception)
            {
                Close();
            }
        } // Write

        private void Read()
        {
            try
            {
                while (true)
                {
                    int length = mReader.ReadInt32();
                    int sequence = mReader.ReadInt32();
                    bool isResponse = mReader.ReadBoolean();
                    ByteStream data = new ByteStream(new MemoryStream(mReader.ReadBytes(length)));
                    if (isResponse)
                        Respond(sequence, data);
                    else
                        new Thread(() => Receive(sequence, data)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                Close();
            }
        } // Read

        private void Respond(int sequence, ByteStream data)
        {
            TaskCompletionSource<ByteStream> response;
            lock (mResponses)
                mResponses.Remove(sequence, out response);
            response?.SetResult(data);
        } // Respond

        private void Receive(int sequence, ByteStream data)
        {
            try
            {
                IStub stub = GetStub(data.Reader.ReadInt32());
                Write(sequence, true, stub.Receive(data, this));
            }
            catch (Exception)
            {
                Close();
            }
        } // Receive

        private readonly TcpClient mClient;
        private readonly List<string> mModules;
        private readonly BinaryReader mReader;
        private readonly BinaryWriter mWriter;
        private readonly Dictionary<int, TaskCompletionSource<ByteStream>> mResponses = new Dictionary<int, TaskCompletionSource<ByteStream>>();
        private int mLastSequence;
        private readonly Dictionary<int, IStub> mStubs = new Dictionary<int, IStub>();
        private readonly Dictionary<(object, Type), IStub> mStubsByKey = new Dictionary<(object, Type), IStub>();
        private int mNextStubId;
        private readonly Dictionary<int, WeakReference<IProxy>> mProxies = new Dictionary<int, WeakReference<IProxy>>();
    } // ConnectionHandler
} // namespace Ixvera.Proglibs.Ipc2
