/*
 * Encodes and decodes a double as eight little-endian IEEE 754 bytes, and SizeOf returns 8 so
 * sizing, writing and reading agree.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class DoubleMarshaller
    {
        internal static int SizeOf(double value)
        {
            return sizeof(double);
        }

        internal static void Encode(BinaryWriter toSend, double value, ConnectionHandler ch)
        {
            toSend.Write(value);
        }

        internal static double Decode(BinaryReader data, ConnectionHandler ch)
        {
            return data.ReadDouble();
        }
    }
}
