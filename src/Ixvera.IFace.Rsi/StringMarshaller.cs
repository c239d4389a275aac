/*
 * Encodes a string as a four-byte int count of UTF-8 bytes followed by those bytes, and Decode
 * reads the same layout back.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    internal static class StringMarshaller
    {
        internal static int SizeOf(string value)
        {
            // For "héllo" the é takes two bytes, so the count is 6 and the size is 10.
            return sizeof(int) + System.Text.Encoding.UTF8.GetByteCount(value);
        }

        internal static void Encode(BinaryWriter toSend, string value, ConnectionHandler ch)
        {
            byte[] rawString = System.Text.Encoding.UTF8.GetBytes(value);
            // This is a fixed four-byte prefix, not BinaryWriter's own variable-length string
            // prefix.
            toSend.Write(rawString.Length);
            toSend.Write(rawString);
        }

        internal static string Decode(BinaryReader data, ConnectionHandler ch)
        {
            int keySize = data.ReadInt32();
            byte[] rawString = data.ReadBytes(keySize);
            return System.Text.Encoding.UTF8.GetString(rawString);
        }
    }
}
