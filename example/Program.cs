/*
 * Runs one side of the RSi registration exchange, chosen by the first argument. In server mode the
 * remaining arguments fill a Configuration, a Server holding it is registered with
 * RSiServerConnector, and the main thread blocks until Ctrl+C before unregistering. In client mode
 * a Client registers with the server that Connect returns, unregisters through the returned
 * session, and disconnects. Server.RegisterClient pushes its configuration to each client before
 * returning a Session.
 */
using System;
using System.Threading;

namespace Ixvera.IFace.Rsi.Example
{
    /// <summary> An RSi server, or a client of it, in a process of its own.</summary>
    public static class Program
    {
        /// <summary> Runs "server [enabled] [passes]" until Ctrl+C, or "client [host]" once.</summary>
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "";
            if (mode == "server")
            {
                Configuration config = new Configuration
                {
                    Enabled = args.Length < 2 || bool.Parse(args[1]),
                    NbOfPasses = args.Length < 3 ? 1 : int.Parse(args[2]),
                };
                ManualResetEvent stop = new ManualResetEvent(false);
                // Setting Cancel keeps the process alive, so WaitOne returns and UnregisterServer
                // still runs.
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                RSiServerConnector.RegisterServer(new Server(config));
                Console.WriteLine($"Serving {config}; Ctrl+C stops");
                stop.WaitOne();
                RSiServerConnector.UnregisterServer();
            }
            else if (mode == "client")
            {
                // Null is passed when no host argument is given.
                IRSiServer server = RSiServerConnector.Connect(args.Length < 2 ? null : args[1]);
                ISession session = server.RegisterClient(new Client());
                Console.WriteLine("Registered");
                session.UnregisterClient();
                Console.WriteLine("Unregistered");
                RSiServerConnector.Disconnect(server);
            }
            else
            {
                Console.WriteLine("Usage: server [enabled] [passes] | client [host]");
                return 1;
            }
            return 0;
        } // Main
    } // Program

    /// <summary> Sends each client that registers the configuration of the command line.</summary>
    internal class Server : IRSiServer
    {
        internal Server(Configuration config)
        {
            mConfig = config;
        }

        public ISession RegisterClient(IRsiClient client)
        {
            Console.WriteLine("A client registered");
            // The client receives the configuration during registration, before it gets its
            // session.
            client.SetEShredConfiguration(mConfig);
            return new Session();
        } // RegisterClient

        private readonly Configuration mConfig;
    } // Server

    internal class Session : ISession
    {
        public void UnregisterClient()
        {
            // Only logs; the session holds no state tied to its client.
            Console.WriteLine("A client unregistered");
        } // UnregisterClient
    } // Session

    internal class Client : IRsiClient
    {
        public void SetEShredConfiguration(Configuration config)
        {
            Console.WriteLine($"Received {config}");
        } // SetEShredConfiguration
    } // Client
} // namespace Ixvera.IFace.Rsi.Example
