using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    public static class ConfigurationMarshaller
    {
        /// <summary>
        /// evaluate the space needed to encode the parameter
        /// </summary>
        public static int SizeOf(Configuration value)
        {
            // Must sum exactly the fields Encode writes, or the size disagrees with the bytes
            // written.
            return 0 +
                BoolMarshaller.SizeOf(value.Enabled) +
                 IntMarshaller.SizeOf(value.NbOfPasses);
        }

        /// <summary>
        /// encode parameter as a byte stream
        /// </summary>
        public static void Encode(System.IO.BinaryWriter toSend, Configuration item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Field order is the wire format: Decode must read Enabled, then NbOfPasses, in this
            // order.
            BoolMarshaller.Encode(toSend, item.Enabled, ch);
            IntMarshaller.Encode(toSend, item.NbOfPasses, ch);
        }

        /// <summary>
        /// decode parameter from a byte stream
        /// </summary>
        public static Configuration Decode(System.IO.BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Object initializers run top to bottom, so the reads follow the encoded order.
            return new Configuration()
            {

                        Enabled = BoolMarshaller.Decode(data, ch),
                        NbOfPasses = IntMarshaller.Decode(data, ch),

            };
        }
    }
}
