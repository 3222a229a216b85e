/*
 * Tests take a JSON Connector sensor through its lifecycle on the shared StandIn server, and check
 * the errors that sendEventOnJSONConnector raises. The first test pushes a Data_Source node into a
 * loaded Flood use case and finds it again as a RealSensor by name. It then starts the sensor,
 * sends two events, stops it, and expects a second stop and any later send to fail. The second
 * test loads no use case: it builds RealSensor objects directly and checks each refusal message in
 * turn.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using System;
using System.Threading.Tasks;
using Xunit;

namespace backend_tests
{
    [Collection("stand-in")]
    public class SensorTests
    {
        private StandInFixture fixture;

        public SensorTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task aJsonConnectorSensorIsStartedFedAndStopped()
        {
            RestDriver driver = await fixture.driverIn("Flood");
            // The random suffix makes the name lookup below match only this test's node, even when
            // the shared server already holds nodes from earlier tests.
            string name = "gauge-" + Guid.NewGuid().ToString("N");
            node source = StandInFixture.newNode("Data_Source", name, new property { name = "protocol", value = "JSON Connector" });
            // pushpull must finish before the lookup, because the sensor is found through the
            // server's protocol query and not from the local node.
            await driver.modelDriver.pushpull(new genericModel { node = new[] { source } });

            RealSensor sensor = RealSensorHelper.findRealSensorByName(name, await driver.eventDriver.findSensorsByProtocol(Protocol.JSON_Connector));
            Assert.Equal(source.id, sensor.getNode().id);
            Assert.Equal(Protocol.JSON_Connector, sensor.getProtocol());
            Assert.False(driver.eventDriver.isSimulation());

            Assert.True(await driver.eventDriver.startSensors(new[] { sensor }));
            Assert.Equal(StatusType1.SUCCESS, sensor.getAgentHandler().status);
            // The sensor is looked up again after starting, to check that the server now reports
            // the same externalUrl as the started handler.
            RealSensor running = RealSensorHelper.findRealSensorByName(name, await driver.eventDriver.findSensorsByProtocol(Protocol.JSON_Connector));
            Assert.Equal(sensor.getAgentHandler().externalUrl, running.getAgentHandler().externalUrl);
            position1 position = new position1 { Item = new point { latitude = 43.6, longitude = 1.44 } };
            // Each send carries exactly one event kind; the position goes along with the body
            // event here.
            Assert.True(await driver.eventDriver.sendEventOnJSONConnector(sensor, position, bodyEvent: new dataBody { heartRate = 72, temperature = 37.2 }));
            Assert.True(await driver.eventDriver.sendEventOnJSONConnector(sensor, smokeEvent: new dataSmoke { density = 0.4 }));

            Assert.True(await driver.eventDriver.stopSensors(new[] { sensor }));
            Assert.Equal(StatusType1.CLOSED, sensor.getAgentHandler().status);
            // Stopping a sensor that is already CLOSED returns false instead of throwing.
            Assert.False(await driver.eventDriver.stopSensor(sensor));
            await Assert.ThrowsAsync<Exception>(() => driver.eventDriver.sendEventOnJSONConnector(sensor, presenceEvent: new dataPresence { presence = true }));
        }

        [Fact]
        public async Task eventsAreRefusedWhenTheSensorCannotTakeThem()
        {
            EventsDriverClient events = fixture.driver(StandInFixture.newUser()).eventDriver;
            node twitterNode = StandInFixture.newNode("Data_Source", "feed", new property { name = "protocol", value = "TWITTER" });
            // The protocol check fails first, so the body event is never examined.
            Exception e = await Assert.ThrowsAsync<Exception>(() => events.sendEventOnJSONConnector(new RealSensor(twitterNode), bodyEvent: new dataBody()));
            Assert.Equal("The sensor must be a JSON Connector", e.Message);

            RealSensor notStarted = new RealSensor(StandInFixture.newNode("Data_Source", "gauge", new property { name = "protocol", value = "JSON Connector" }));
            // Passing two event kinds fails on the count check before the externalUrl check is
            // reached, so it does not yet matter that this sensor was never started.
            e = await Assert.ThrowsAsync<Exception>(() => events.sendEventOnJSONConnector(notStarted, bodyEvent: new dataBody(), smokeEvent: new dataSmoke()));
            Assert.Equal("Event must be defined once time", e.Message);
            // With exactly one event, the next check reached is the missing externalUrl of a
            // sensor that was never started.
            e = await Assert.ThrowsAsync<Exception>(() => events.sendEventOnJSONConnector(notStarted, presenceEvent: new dataPresence()));
            Assert.Equal("sensor.getAgentHandler().externalUrl is null !!! The project is not in real mode !!!", e.Message);
            // A Data_Source node with no protocol property maps to Protocol.UNDEFINED.
            Assert.Equal(Protocol.UNDEFINED, new RealSensor(StandInFixture.newNode("Data_Source", "unknown")).getProtocol());
        }
    }
}
