using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi
{
	/// <summary> A broker to make up brokers.</summary>
	/// <remarks> An IBroker knows how to create specialized IpcBrokers. Because an InterfaceBrokers
	/// is based on IBroker, and there is just one instance of InterfaceBrokers, each method 
	/// of a IBroker is virtual, so that you can subclass a specific broker by passing an instance 
	/// of a subclass of InterfaceBrokers to a constructor or other method creating proxies and 
	/// stubs.
	/// Another reason for creating an individual subclass of every interface broker instead of one 
	/// mother class is to decrease the size the vtable function for every method. </remarks>
	public interface IInterfaceBrokers {
		/// <summary>Internal broker to create proxies and stubs.</summary>
		/// <returns>The protocol broker.</returns>
		InterfaceBroker Rsi { get; }
	} // class IInterfaceBrokers

	/// <summary>
	/// Each value travels as a 4-byte int after the stub id and module byte. Both sides must agree
	/// on every number, so never renumber or reuse one.
	/// </summary>
	public enum FunctionID {
		/// <summary>
		/// Sent by RSiServerConnector with stub id 0 before any proxy exists.
		/// </summary>
		RSISERVER__CONNECT = 0x0,
		RSISERVER__REMOVE_REF = 0x1,
		RSISERVER_REGISTERCLIENT = 0x2,
		SESSION__REMOVE_REF = 0x3,
		SESSION_UNREGISTERCLIENT = 0x4,
		RSICLIENT__REMOVE_REF = 0x5,
		RSICLIENT_SETESHREDCONFIGURATION = 0x6,
	}; // enum FunctionID
} // Ixvera.IFace.Rsi
