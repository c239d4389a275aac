/*
 * The tests run RSiServerConnector over a real local TCP connection: a Server object is
 * registered, Connect returns a proxy for it, and calls go to the server's stub and back,
 * including a callback into the Client object while its caller waits. Every test that registers
 * also unregisters in a finally block, so the next test can listen on the same port again. Between
 * them they check the configuration each registration hands out, stub reuse and release, failures
 * after disconnecting and with no server, the broker hooks, and Configuration's value equality.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ixvera.IFace.Rsi;
using Ixvera.Proglibs.Ipc2;
using Xunit;

// The tests share the connector's static server and its port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixvera.IFace.Rsi.Tests
{
    public class RSiServerConnectorTests
    {
        /// <summary> Gives each client that registers the next number of passes, and itself as the session.</summary>
        private class Server : IRSiServer, ISession
        {
            public ISession RegisterClient(IRsiClient client)
            {
                // This call reaches back to the client while the client's RegisterClient request
                // is still waiting for its reply, which works because each request runs on a
                // thread of its own. Because of the prefix increment, the first client gets 1 pass
                // and the second gets 2.
                client.SetEShredConfiguration(new Configuration { Enabled = true, NbOfPasses = ++mRegistered });
                // The same object comes back on every call, so a second registration can find the
                // stub that already exists for it.
                return this;
            }

            public void UnregisterClient()
            {
                ++Unregistered;
            }

            public int Unregistered { get; private set; }
            private int mRegistered;
        } // Server

        private class Client : IRsiClient
        {
            public void SetEShredConfiguration(Configuration config)
            {
                Received = config;
            }

            public Configuration Received { get; private set; }
        } // Client

        /// <summary>
        /// Records whether this side made a proxy or a stub and then leaves the work to the base
        /// broker, so a test can see which factories each side used.
        /// </summary>
        private class Brokers : InterfaceBroker, IInterfaceBrokers
        {
            public InterfaceBroker Rsi => this;

            public override IProxy MakeRSiServerProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
            {
                Made.Add("proxy");
                return base.MakeRSiServerProxy(id, ch, brokers);
            }

            public override IStub MakeRSiServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IRSiServer instance)
            {
                Made.Add("stub");
                return base.MakeRSiServerStub(key, id, ch, brokers, instance);
            }

            public List<string> Made { get; } = new List<string>();
        } // Brokers

        [Fact]
        public void RegisterClientGetsItsConfigurationAndUnregisters()
        {
            Server server = new Server();
            RSiServerConnector.RegisterServer(server);
            try
            {
                IRSiServer proxy = RSiServerConnector.Connect();
                Client first = new Client();
                Client second = new Client();
                ISession session = proxy.RegisterClient(first);
                proxy.RegisterClient(second);
                Assert.Equal(new Configuration { Enabled = true, NbOfPasses = 1 }, first.Received);
                Assert.Equal(new Configuration { Enabled = true, NbOfPasses = 2 }, second.Received);

                session.UnregisterClient();
                Assert.Equal(1, server.Unregistered);
                RSiServerConnector.Disconnect(proxy);
            }
            finally
            {
                RSiServerConnector.UnregisterServer();
            }
        }

        [Fact]
        public void ReleasedReferencesFreeTheStub()
        {
            RSiServerConnector.RegisterServer(new Server());
            try
            {
                IRSiServer proxy = RSiServerConnector.Connect();
                Client client = new Client();
                IProxy session = (IProxy) proxy.RegisterClient(client);
                // The server returns the same session object, so its stub is found and counted
                // again. The client also still holds the live proxy for that stub id, so it gets
                // back the very same proxy.
                Assert.Same(session, proxy.RegisterClient(client));

                session.ReleaseReferences();
                // Once the references are handed back, the count reaches zero and the stub is
                // dropped. The next registration then makes a new stub, and stub ids come from a
                // counter that only rises, so the ids differ.
                Assert.NotEqual(session.StubId, ((IProxy) proxy.RegisterClient(client)).StubId);
                RSiServerConnector.Disconnect(proxy);
            }
            finally
            {
                RSiServerConnector.UnregisterServer();
            }
        }

        [Fact]
        public void CallsFailOnceDisconnectedAndConnectFailsWithoutServer()
        {
            RSiServerConnector.RegisterServer(new Server(), true);
            try
            {
                IRSiServer proxy = RSiServerConnector.Connect("localhost");
                RSiServerConnector.Disconnect(proxy);
                // The connection is closed by now, so Send returns null and the call is expected
                // to fail with an error about the lost connection.
                InvalidOperationException lost = Assert.Throws<InvalidOperationException>(() => proxy.RegisterClient(new Client()));
                Assert.StartsWith("The connection was lost", lost.Message);
            }
            finally
            {
                RSiServerConnector.UnregisterServer();
            }
            // After UnregisterServer stops the listener, nothing accepts on the port, so opening
            // the TCP client throws.
            Assert.Throws<SocketException>(() => RSiServerConnector.Connect());
        }

        [Fact]
        public void BrokersMakeTheProxiesAndStubs()
        {
            Brokers serverBrokers = new Brokers();
            Brokers clientBrokers = new Brokers();
            RSiServerConnector.RegisterServerUsingBrokers(new Server(), serverBrokers);
            try
            {
                RSiServerConnector.Disconnect(RSiServerConnector.ConnectUsingBrokers(clientBrokers));
                // No calls are made, so the server has made only the stub for its own instance and
                // the client only the proxy for it.
                Assert.Equal(new[] { "stub" }, serverBrokers.Made);
                Assert.Equal(new[] { "proxy" }, clientBrokers.Made);
            }
            finally
            {
                RSiServerConnector.UnregisterServer();
            }
        }

        [Fact]
        public void ConfigurationsCompareByValue()
        {
            Configuration config = new Configuration { Enabled = true, NbOfPasses = 3 };
            Configuration copy = new Configuration(config);
            Assert.True(copy == config && copy.Equals(config));
            // Comparing with null in either order, or through Equals, must be false and must not
            // throw.
            Assert.False(config == null || null == config || config.Equals(null));
            Assert.True((Configuration) null == null);

            copy.NbOfPasses = 4;
            Assert.True(copy != config);
            Assert.Equal("Configuration; enabled=True; nb_of_passes=3", config.ToString());
        }
    } // RSiServerConnectorTests
} // namespace Ixvera.IFace.Rsi.Tests
