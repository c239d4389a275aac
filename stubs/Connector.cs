// Stand-in for the Connector of Ixvera.Proglibs.Ipc2, the maker's IPC library, which no registry serves:
// a server listens on a TCP port of this machine and clients connect to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixvera.Proglibs.Ipc2
{
    /// <summary> Registers a server and connects clients to it.</summary>
    /// <remarks> The service listens on port 48650, or on the port that the environment variable IPC2_PORT names.
    /// On each connection the server first sends its name and the modules it offers.</remarks>
    public class Connector
    {
        /// <summary> Keeps the checksum of the protocol with the registration.</summary>
        public void SetProtocolChksum(string chksum)
        {
            mProtocolChksum = chksum;
        } // SetProtocolChksum

        /// <summary> Listens for the named service; each connection's stub 0 is made for the instance.</summary>
        /// <param name="allowRemote">true to listen on every interface, false for this machine only.</param>
        public void RegisterServerImpl(string name, bool allowRemote, Type type, object instance, StubFactory stubFactory, List<string> modules)
        {
            mListener = new TcpListener(allowRemote ? IPAddress.Any : IPAddress.Loopback, Port);
            mListener.Start();
            TcpListener listener = mListener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        ConnectionHandler ch = new ConnectionHandler(client, true, modules);
                        ch.GetOrCreateStub(instance, type, stubFactory);
                        BinaryWriter hello = new BinaryWriter(client.GetStream());
                        hello.Write(name);
                        hello.Write(string.Join(",", modules));
                        lock (mConnections)
                        {
                            mConnections.RemoveAll(known => !known.IsConnected);
                            mConnections.Add(ch);
                        }
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped
                }
            }) { IsBackground = true }.Start();
        } // RegisterServerImpl

        /// <summary> Stops listening and closes the server's connections.</summary>
        public void UnregisterServerImpl()
        {
            mListener.Stop();
            lock (mConnections)
            {
                foreach (ConnectionHandler ch in mConnections)
                    ch.Close();
                mConnections.Clear();
            }
        } // UnregisterServerImpl

        /// <summary> Connects to the named service on the host; null is this machine.</summary>
        /// <remarks> Fails when the server does not offer every module required.</remarks>
        public ConnectionHandler ConnectImpl(string name, string host, List<string> modules)
        {
            TcpClient client = new TcpClient(host ?? "localhost", Port);
            BinaryReader hello = new BinaryReader(client.GetStream());
            string served = hello.ReadString();
            List<string> offered = new List<string>(hello.ReadString().Split(','));
            if (served != name || !modules.TrueForAll(offered.Contains))
            {
                client.Close();
                Dus.Dus.Fatal($"The server {served} with modules {string.Join(",", offered)} does not offer {name} with {string.Join(",", modules)}");
            }
            return new ConnectionHandler(client, false, offered);
        } // ConnectImpl

        /// <summary> Closes a client's connection.</summary>
        public void DisconnectImpl(ConnectionHandler ch)
        {
            ch.Close();
        } // DisconnectImpl

        private static int Port => int.TryParse(Environment.GetEnvironmentVariable("IPC2_PORT"), out int port) ? port : 48650;

        private string mProtocolChksum;
        private TcpListener mListener;
        private readonly List<ConnectionHandler> mConnections = new List<ConnectionHandler>();
    } // Connector
} // namespace Ixvera.Proglibs.Ipc2
