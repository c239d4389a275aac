/*
 * Encodes and decodes a long as eight little-endian bytes, and SizeOf returns 8 so a caller's size
 * estimate matches the bytes written.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class LongMarshaller
    {
        internal static int SizeOf(long value)
        {
            return sizeof(long);
        }

        internal static void Encode(BinaryWriter toSend, long value, ConnectionHandler ch)
        {
            toSend.Write(value);
        }

        internal static long Decode(BinaryReader data, ConnectionHandler ch)
        {
            return data.ReadInt64();
        }
    }
}
