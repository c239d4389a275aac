using System.IO;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
	/// <summary> Internal helper class with encode/decode/sizeOf methods.</summary>
	/// <remarks> This class is used internally when calling methods remotely to encode and decode datatypes.
	/// The methods in this class is regenerated when the <c>.if</c> file is changed. You should not deal with 
	/// this class unless you have many datatypes, time is scarce, and you are an expert on C#.</remarks>
	
	public class ConfigurationMarshaller 
	{
        /// <summary>Computes the size in bytes required to encode the data.</summary>
        /// <remarks>This method returns the number of bytes needed to send the value.</remarks>
        /// <param name="value">The instance to retrieve the marshalled data size from.</param>
        /// <returns>Number of bytes needed to encode this value in an ByteStream. </returns>
        public static int SizeOf(Configuration value)
        {
            // Must sum exactly the fields Encode writes, because the result sizes the buffer
            // allocated for the call. A null value throws NullReferenceException here, before
            // anything is sent.
            int size = 0;
			size += BoolMarshaller.SizeOf(value.Enabled);
			size += IntMarshaller.SizeOf(value.NbOfPasses);
			return size;
        } // SizeOf

		/// <summary> Encodes the value and places the encoded data in the the BinaryWriter.</summary>
		/// <param name="toSend">The BinaryWriter where the encode value should be written.</param>
		/// <param name="config">The instance to encode.</param>
		/// <param name="ch">The ConnectionHandler to use when marshalling the value.</param>
		///<param name="brokers">Local brokers used to create stubs in remote calls.</param>
		/// <remarks> This method is used internally when calling methods to encode datatypes and send
		///	it to the server stub/client proxy.</remarks>
		public static void Encode(BinaryWriter toSend, Configuration config, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
			// The field order is the wire format: Decode reads Enabled, then NbOfPasses. Reorder
			// both methods or neither.
			BoolMarshaller.Encode(toSend, config.Enabled, ch); 
			IntMarshaller.Encode(toSend, config.NbOfPasses, ch); 
		} // Encode

		/// <summary> Decodes a value from the BinaryReader using the specified connection.</summary>
		/// <param name="data">The BinaryReader from which to read the encoded data.</param>
		/// <param name="ch">The ConnectionHandler to use when unmarshalling the value.</param>
		/// <param name="brokers">Local brokers used to create proxies in remote calls.</param>
		/// <returns> The decoded value.</returns>
		/// <remarks> This method is used internally when calling methods to decode datatypes that we
		///	receive from the server stub/client proxy.</remarks>
		public static Configuration Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
		{
            // Fields are read in the order Encode wrote them, which leaves the reader positioned
            // just after NbOfPasses.
            Configuration decoded = new Configuration();
            decoded.Enabled = BoolMarshaller.Decode(data, ch);
            decoded.NbOfPasses = IntMarshaller.Decode(data, ch);
			return decoded;
		} // Decode
	} // Marshaller
} // namespace Ixvera.IFace.Rsi
