/*
 * Encodes and decodes one raw byte, and SizeOf returns 1 so the size a caller plans matches what
 * Encode writes and Decode consumes.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class ByteMarshaller
    {
        internal static int SizeOf(byte value)
        {
            return sizeof(byte);
        }

        internal static void Encode(BinaryWriter toSend, byte value, ConnectionHandler ch)
        {
            toSend.Write(value);
        }

        internal static byte Decode(BinaryReader data, ConnectionHandler ch)
        {
            return data.ReadByte();
        }
    }
}
