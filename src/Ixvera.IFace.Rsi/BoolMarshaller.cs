/*
 * Encodes and decodes a bool as a single byte through BinaryWriter and BinaryReader, and SizeOf
 * reports that same byte count so callers can size a message before encoding.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class BoolMarshaller
    {
        internal static int SizeOf(bool value)
        {
            return sizeof(bool);
        }

        internal static void Encode(BinaryWriter toSend, bool value, ConnectionHandler ch)
        {
            toSend.Write(value);
        }

        internal static bool Decode(BinaryReader data, ConnectionHandler ch)
        {
            return data.ReadBoolean();
        }
    }
}
