/*
 * Encodes and decodes an int as four little-endian bytes through BinaryWriter and BinaryReader,
 * and SizeOf returns 4 to match what is written.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class IntMarshaller
    {
        internal static int SizeOf(int value)
        {
            return sizeof(int);
        }

        internal static void Encode(BinaryWriter toSend, int value, ConnectionHandler ch)
        {
            toSend.Write(value);
        }

        internal static int Decode(BinaryReader data, ConnectionHandler ch)
        {
            return data.ReadInt32();
        }
    }
}
