// Stand-in for the message buffer, proxy and stub types of Ixvera.Proglibs.Ipc2, the maker's IPC library,
// which no registry serves.
using System.IO;

namespace Ixvera.Proglibs.Ipc2
{
    /// <summary> A message: one buffer with a writer and a reader over it.</summary>
    public class ByteStream
    {
        internal ByteStream(MemoryStream buffer)
        {
            mBuffer = buffer;
            Writer = new BinaryWriter(buffer);
            Reader = new BinaryReader(buffer);
        } // constructor

        /// <summary> Writes at the end of the message.</summary>
        public BinaryWriter Writer { get; }

        /// <summary> Reads the message from its start.</summary>
        public BinaryReader Reader { get; }

        internal byte[] ToArray()
        {
            return mBuffer.ToArray();
        } // ToArray

        private readonly MemoryStream mBuffer;
    } // ByteStream

    /// <summary> The local side of a remote object: calls go to the stub with id StubId.</summary>
    public interface IProxy
    {
        /// <summary> The id of the remote stub.</summary>
        int StubId { get; }

        /// <summary> Hands the references that this proxy holds back to the stub.</summary>
        void ReleaseReferences();

        /// <summary> Counts one more reference received for the stub.</summary>
        void IncreaseReferenceCount();
    } // IProxy

    /// <summary> The remote side of an object: takes the calls of its proxies.</summary>
    public interface IStub
    {
        /// <summary> The id that the proxies name.</summary>
        int Id { get; }

        /// <summary> The object that the stub was made for.</summary>
        object Key { get; }

        /// <summary> Carries out a call and returns the reply.</summary>
        ByteStream Receive(ByteStream data, ConnectionHandler ch);

        /// <summary> Counts one more reference handed to the remote side.</summary>
        void IncreaseReferenceCount();

        /// <summary> Counts references handed back; returns those left.</summary>
        int DecreaseReferenceCount(int amount);
    } // IStub

    /// <summary> Makes the stub for an object.</summary>
    public delegate IStub StubFactory(object key, int id, ConnectionHandler ch);

    /// <summary> Makes the proxy for a remote stub.</summary>
    public delegate IProxy ProxyFactory(int stubId, ConnectionHandler ch);
} // namespace Ixvera.Proglibs.Ipc2
