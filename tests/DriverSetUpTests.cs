/*
 * Checks that each way of building a RestDriver reaches the servers the shared fixture runs: from
 * a key/value config file, from four base addresses, from one base address, or from the user
 * alone. Reaching a server is tested with one call whose answer is known, the predefined usecase
 * definitions, of which the servers hold two. Other tests show that a config file missing a key is
 * refused and that version values come from the calling program's configuration. Another test
 * fires a thousand concurrent call pairs from two users to show that each driver keeps its own
 * credentials.
 */
using fr_ixvitor_evremex_model;
using gind_stand_in;
using obtaza;
using ralnovik;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace backend_tests
{
    /// <summary>
    /// xUnit gives every class in this collection the same fixture instance and does not run them
    /// in parallel, so the servers on fixture.ports are started once and shared.
    /// </summary>
    [Collection("stand-in")]
    public class DriverSetUpTests
    {
        private StandInFixture fixture;

        public DriverSetUpTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        private static async Task assertReaches(RestDriver driver)
        {
            // Passes only if the driver got an answer from the metamodel server; the count of two
            // is what the fixture's servers hold.
            Assert.Equal(2, (await driver.metaModelDriver.getPredefinedUsecaseDefinitions()).Count);
        }

        [Fact]
        public async Task everyWayToBuildTheDriverReachesTheServers()
        {
            SystemUser user = StandInFixture.newUser();
            int[] p = fixture.ports;
            string config = Path.GetTempFileName();
            File.WriteAllLines(config, new[] { "host = localhost", "r-ioda...port = " + p[0], "r-iose...port = " + p[1], "r-ioxo...port = " + p[2], "r-iota...port = " + p[3] });
            await assertReaches(RestDriver.createRestDriverFromConfigFile(config, user));
            await assertReaches(new RestDriver("http://localhost:" + p[0] + "/r-ioda", "http://localhost:" + p[1] + "/r-iose", "http://localhost:" + p[2] + "/r-ioxo", "http://localhost:" + p[3] + "/r-iota", user));
            await assertReaches(new RestDriver("http://localhost:" + p[0] + "/r-ioda", user));

            // The user-only constructor takes no address, so a second set of servers is started on
            // these fixed ports for it. stop runs in finally so the ports are freed even if the
            // assertion fails.
            StandIn onDefaultPorts = new StandIn(9102, 9110, 9126, 9108);
            await onDefaultPorts.start();
            try
            {
                await assertReaches(new RestDriver(user));
            }
            finally
            {
                await onDefaultPorts.stop();
            }
        }

        [Fact]
        public async Task driversOfTwoUsersCallWithTheirOwnCredentialsAtOnce()
        {
            RestDriver driver = fixture.driver(StandInFixture.newUser());
            // The second user carries a Base64 credential the servers do not accept. Its calls
            // must fail with Unauthorized while the valid user's calls, interleaved across a
            // thousand task pairs, keep succeeding. Any mixing of credentials between the two
            // drivers would break one of the two assertions.
            RestDriver intruder = fixture.driver(new SystemUser(Convert.ToBase64String(Encoding.UTF8.GetBytes("intruder:guess")), "u9"));
            // A usecase name the servers never loaded, so the valid user's check must answer
            // false.
            completeUsecaseDefinition unknown = new completeUsecaseDefinition { name = "Earthquake" };
            await Task.WhenAll(Enumerable.Range(0, 1000).SelectMany(i => new[]
            {
                Task.Run(async () => Assert.False(await driver.metaModelDriver.isAlreadyLoadedUsecase(unknown, "collab"))),
                Task.Run(async () => Assert.StartsWith("Unauthorized: ", (await Assert.ThrowsAsync<Exception>(() => intruder.metaModelDriver.isAlreadyLoadedUsecase(unknown, "collab"))).Message))
            }));
        }

        [Fact]
        public void configFileWithoutAKeyIsRefused()
        {
            string config = Path.GetTempFileName();
            // The iota port key is left out, and the refusal must name exactly that missing key.
            File.WriteAllLines(config, new[] { "host = localhost", "r-ioda...port = 1", "r-iose...port = 2", "r-ioxo...port = 3" });
            Exception e = Assert.Throws<Exception>(() => RestDriver.createRestDriverFromConfigFile(config, StandInFixture.newUser()));
            Assert.Equal("Impossible to find this property in config file: r-iota...port", e.Message);
        }

        [Fact]
        public void versionsComeFromTheCallingProgramsConfig()
        {
            RestDriver driver = fixture.driver(StandInFixture.newUser());
            // These values come from the test program's configuration, not from the servers; the
            // unity version has no entry, so the driver's fallback text comes back.
            Assert.Equal("1.4.2", driver.getVersion());
            Assert.Equal("2026-12-10", driver.getCreationDate());
            Assert.Equal("NOT DEFINED", driver.getUnityVersion());
        }
    }
}
