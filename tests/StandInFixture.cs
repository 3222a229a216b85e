using fr_ixvitor_evremex_model;
using gind_stand_in;
using obtaza;
using ralnovik;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace backend_tests
{
    /// <summary>
    /// This name must match the Collection attribute on each test class for them to receive the
    /// same fixture instance.
    /// </summary>
    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }

    public class StandInFixture : IAsyncLifetime
    {
        public const string CORE = "http://fr.ixvitor.evremex/core-model";
        /// <summary>
        /// Set in InitializeAsync; the helpers that read it are only valid after that has run.
        /// </summary>
        public int[] ports;
        public StandIn standIn;

        public async Task InitializeAsync()
        {
            ports = freePorts(4);
            standIn = new StandIn(ports[0], ports[1], ports[2], ports[3]);
            await standIn.start();
        }

        public Task DisposeAsync()
        {
            return standIn.stop();
        }

        /// <summary>
        /// Binding each listener to port 0 makes the OS choose a port. All listeners stay open
        /// together, so the ports returned are distinct from one another.
        /// </summary>
        public static int[] freePorts(int count)
        {
            TcpListener[] listeners = Enumerable.Range(0, count).Select(i => new TcpListener(IPAddress.Loopback, 0)).ToArray();
            foreach (TcpListener listener in listeners)
            {
                listener.Start();
            }
            // LocalEndpoint reports the OS-assigned port only after Start.
            int[] result = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
            foreach (TcpListener listener in listeners)
            {
                listener.Stop();
            }
            return result;
        }

        public static SystemUser newUser()
        {
            // Each call returns a new SystemUser object built from the same fixed Base64-encoded
            // credentials.
            return new SystemUser(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("driver:secret")), "u1");
        }

        public RestDriver driver(SystemUser user)
        {
            // The ports are passed in the same order the StandIn constructor received them in
            // InitializeAsync.
            return RestDriver.createRestDriver("localhost", ports[0], ports[1], ports[2], ports[3], user);
        }

        public async Task<RestDriver> driverIn(string usecase, SystemUser user = null)
        {
            // A null user falls back to a fresh newUser.
            RestDriver restDriver = driver(user ?? newUser());
            completeUsecaseDefinition definition = await restDriver.metaModelDriver.findPredefinedUsecaseDefinitionByName(usecase);
            await restDriver.metaModelDriver.loadUsecase(definition, "collab");
            return restDriver;
        }

        public string wsAddress(string channel)
        {
            // The third reserved port serves the WebSocket pub/sub channels.
            return "ws://localhost:" + ports[2] + "/ws/pubsub/" + channel;
        }

        public async Task<string> runProcess(RestDriver restDriver, bool onlyCurrentUser)
        {
            // The process name gets an 8-hex-digit random suffix so that repeated runs deploy
            // distinct names.
            node processNode = newNode("Process", "process-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            DeployResult deployed = await restDriver.processDriver.deploy(processNode);
            RunProcessRequest request = new RunProcessRequest
            {
                sampledProcess = new sampledProcess
                {
                    id = processNode.id,
                    name = deployed.serviceQName.Name,
                    inputData = new[] { new sampledProcessInputData { data = new[] { new sampledProcessInputDataData { property = new[] { new property2 { property = new property { name = "zone", value = "north" } }, new property2 { property = new property { name = "level", value = "3" } } } } } } }
                },
                endpointAddress = deployed.endpointAddress,
                requestHeaderContext = new RequestHeaderContext { onlyCurrentUser = onlyCurrentUser }
            };
            return await restDriver.processDriver.runASync(request, null);
        }

        public static node newNode(string type, string name, params property[] properties)
        {
            return new node
            {
                id = Guid.NewGuid().ToString("N"),
                type = new XmlQualifiedName(type, CORE),
                property = new[] { new property { name = "name", value = name } }.Concat(properties).ToArray()
            };
        }

        /// <summary>
        /// Polls every 50 ms. The condition is checked before the deadline, so a condition that is
        /// already true returns at once. A false result after about 10 s fails the test.
        /// </summary>
        public static async Task waitFor(Func<Task<bool>> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!await condition())
            {
                Assert.True(DateTime.Now < end, "condition not met within 10 s");
                await Task.Delay(50);
            }
        }

        public static Task waitFor(Func<bool> condition)
        {
            // Wraps a synchronous condition so both overloads share one polling loop.
            return waitFor(() => Task.FromResult(condition()));
        }
    }
}
