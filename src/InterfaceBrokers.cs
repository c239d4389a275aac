using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rsi
{
    /// <summary> A broker to make instances of specialized classes to layer interface handlers into Ipc2.</summary>
    public class InterfaceBrokers : IInterfaceBrokers
    {
        /// <summary> Initializes a new instance of the <see cref="InterfaceBrokers" /> class.</summary>
        public InterfaceBrokers()
        {
            // Made once per InterfaceBrokers. The Connect and RegisterServer overloads without a
            // brokers argument each build a new one.
            Rsi = new InterfaceBroker();

        } // InterfaceBrokers


          /// <summary> The broker for interface Rsi. </summary>
        public InterfaceBroker Rsi { get; }

    } // InterfaceBroker
} // Ixvera.IFace.Rsi
