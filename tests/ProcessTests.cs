/*
 * Drives the process server through the driver's process and detection clients, in the order the
 * server needs. A process is deduced from objectives and deployed, then an instance is run,
 * supervised, paused, resumed, cancelled and deleted, and the process is undeployed. Progression
 * of an instance reaches the test in two ways: a WebSocket subscription per instance, and an HTTP
 * callback listener registered at login. Both ways collect events in concurrent queues that the
 * test polls. Other tests cover the errors for a missing strategy or objective, and an F-Score
 * detection over an instance's exchanges.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using obtaza_app;
using obtaza_listeners;
using ralnovik;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace backend_tests
{
    [Collection("stand-in")]
    public class ProcessTests
    {
        private StandInFixture fixture;

        public ProcessTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        private class Progression : WSockMonitoringExchangeProgressionEvent
        {
            public ConcurrentQueue<monitoringInstanceProgression> received = new ConcurrentQueue<monitoringInstanceProgression>();

            public override void onReceiveMonitoringProcessInstanceProgressionEvent(monitoringProcessInstanceProgressionEvent mpipe)
            {
                received.Enqueue(mpipe.monitoringInstanceProgression);
            }
        }

        [Fact]
        public async Task aDeducedProcessIsDeployedRunSupervisedAndEnded()
        {
            ProcessDriverClient processes = (await fixture.driverIn("Flood")).processDriver;
            node[] objectives = { StandInFixture.newNode("Objective", "evacuate"), StandInFixture.newNode("Objective", "protect") };
            // One report comes back. Its Item is a result whose model holds one Task node per
            // objective, in objective order, plus one Process node.
            report deduced = Assert.Single(await processes.deduce(new SatisfactionStrategy(objectives)));
            Assert.Equal("Satisfaction Strategy Process Deduction", deduced.name);
            result result = Assert.IsType<result>(deduced.Item);
            Assert.Equal(new[] { "evacuate", "protect" }, result.genericModel.node.Where(n => n.type.Name == "Task").Select(n => PropertyUtil.findPropertyByName("name", n.property).value));
            Assert.NotNull(result.analyticReport.description);

            // Only the Process node is deployed, and the deployed service's local name equals the
            // process's name property.
            node processNode = result.genericModel.node.Single(n => n.type.Name == "Process");
            DeployResult deployed = await processes.deploy(processNode);
            Assert.Equal(PropertyUtil.findPropertyByName("name", processNode.property).value, deployed.serviceQName.Name);
            RunProcessRequest request = new RunProcessRequest
            {
                sampledProcess = new sampledProcess { id = processNode.id },
                endpointAddress = deployed.endpointAddress,
                requestHeaderContext = new RequestHeaderContext { onlyCurrentUser = true }
            };
            // The returned instance id keys every later call on this run, from supervision and
            // subscription through to delete.
            string instanceId = await processes.runASync(request, null);
            Assert.True(await processes.supervise(instanceId));

            Progression progression = new Progression();
            // The subscription opens a channel named after the instance. The test waits for the
            // server to count that listener before changing state, so no progression event is sent
            // before it listens.
            Assert.True(await processes.subscribeExchangesByInstance(instanceId, progression));
            await StandInFixture.waitFor(() => fixture.standIn.listeners("rioxo/process_instance/" + instanceId) == 1);
            exchange running = Assert.Single(await processes.exchangesByInstance(instanceId));
            Assert.Equal(ProcessStatusType.RUNNING, running.processStatus);
            Assert.Equal(instanceId, running.processInstanceId);
            Assert.Equal("collab", running.collaborationName);
            // No input was sent, so the running exchange's input is an empty string, not null.
            Assert.Equal("", running.@in);

            Assert.True(await processes.pause(instanceId));
            Assert.Equal(ProcessStatusType.PAUSED, (await processes.exchangesByInstance(instanceId))[0].processStatus);
            Assert.True(await processes.resume(instanceId));
            Assert.True(await processes.cancel(instanceId));
            // Pause, resume and cancel give three progression events in that order, and resume
            // shows up as RUNNING.
            await StandInFixture.waitFor(() => progression.received.Count == 3);
            Assert.Equal(new[] { ProcessStatusType.PAUSED, ProcessStatusType.RUNNING, ProcessStatusType.CANCELLED }, progression.received.Select(p => p.processStatus));
            Assert.All(progression.received, p => Assert.Equal(instanceId, p.processInstanceId));

            Assert.True(await processes.delete(instanceId));
            // After delete, reading the instance's exchanges fails with NotFound. After undeploy,
            // running the same request again is refused.
            Exception e = await Assert.ThrowsAsync<Exception>(() => processes.exchangesByInstance(instanceId));
            Assert.StartsWith("NotFound: ", e.Message);
            Assert.True(await processes.undeploy(deployed));
            e = await Assert.ThrowsAsync<Exception>(() => processes.runASync(request, null));
            Assert.Contains("Process not deployed", e.Message);
        }

        [Fact]
        public async Task deductionAndDetectionNeedAStrategy()
        {
            RestDriver driver = fixture.driver(StandInFixture.newUser());
            // Both drivers refuse a missing strategy with the same message.
            Exception e = await Assert.ThrowsAsync<Exception>(() => driver.processDriver.deduce());
            Assert.Equal("None strategy defined", e.Message);
            e = await Assert.ThrowsAsync<Exception>(() => driver.detectionDriver.detect(null, "any"));
            Assert.Equal("None strategy defined", e.Message);
        }

        [Fact]
        public async Task aDeductionWithoutObjectiveGivesAnErrorReport()
        {
            ProcessDriverClient processes = (await fixture.driverIn("Flood")).processDriver;
            // An empty objective list still returns one report, carrying the error text in Item
            // rather than a result.
            report deduced = Assert.Single(await processes.deduce(new SatisfactionStrategy(new node[0])));
            Assert.Equal("Satisfaction Strategy Process Deduction", deduced.name);
            Assert.Equal("No objective to satisfy", deduced.Item);
        }

        [Fact]
        public async Task anInstanceIsDetectedFromItsExchanges()
        {
            RestDriver driver = await fixture.driverIn("Flood");
            string instanceId = await fixture.runProcess(driver, true);
            exchange run = Assert.Single(await driver.processDriver.exchangesByInstance(instanceId));
            // The run's input is a fragment of sibling elements, so it is wrapped in one root
            // before parsing.
            Assert.Equal(new[] { "zone=north", "level=3" }, XElement.Parse("<in>" + run.@in + "</in>").Elements().Select(e => e.Name.LocalName + "=" + e.Value));
            detectionReport detected = Assert.Single((await driver.detectionDriver.detect(new FScoreStrategy(), instanceId)).detectionReports);
            Assert.Equal("F-Score detection", detected.name);
            AnalyticDetectionReportType analytic = Assert.IsType<AnalyticDetectionReportType>(detected.Item);
            // With one exchange and none of them completed, the score is 0.
            Assert.Equal(0, analytic.score);
            Assert.Equal("0 of 1 exchanges completed", analytic.description);

            // An unknown instance id yields a report whose Item is an error text, not a thrown
            // exception.
            detected = Assert.Single((await driver.detectionDriver.detect(new FScoreStrategy(), "unknown")).detectionReports);
            Assert.Equal("F-Score detection", detected.name);
            Assert.Equal("Unknown process instance: unknown", detected.Item);
        }

        private class Monitor : MonitoringExchangeListener
        {
            public ConcurrentQueue<monitoringInstanceProgression> received = new ConcurrentQueue<monitoringInstanceProgression>();

            public Monitor(int port) : base(port, "monitoring")
            {
                // The base listens on the given port under the monitoring path. This loopback URL
                // of the same path is what gets handed to login as the callback.
                callbackAddress = "http://127.0.0.1:" + port + "/monitoring/";
            }

            public override void onReceiveMonitoringProcessInstanceProgressionEvent(monitoringProcessInstanceProgressionEvent mpipe)
            {
                received.Enqueue(mpipe.monitoringInstanceProgression);
            }
        }

        [Fact]
        public async Task aMonitoringListenerReceivesTheProgressionOfItsUsersInstances()
        {
            RestDriver driver = await fixture.driverIn("Flood");
            // The user with id u2 is logged in with the monitor's address, so the server sends
            // that user's instance progression to the monitor.
            AppUser bruno = (await driver.appUserTaskDriver.refreshUsers()).Single(u => u.getId() == "u2");
            Monitor monitor = new Monitor(StandInFixture.freePorts(1)[0]);
            monitor.start();
            Assert.True(monitor.isReady());
            await bruno.driverUser.login(bruno.user, monitor.callbackAddress);
            try
            {
                // A body that is not a notification gets a 500 from the listener. The listener
                // keeps serving, as the later events show.
                Assert.Equal(HttpStatusCode.InternalServerError, (await new HttpClient().PostAsync(monitor.callbackAddress, new StringContent("not a notification"))).StatusCode);
                string instanceId = await fixture.runProcess(driver, false);
                await driver.processDriver.pause(instanceId);
                // Two events are awaited after the run and the pause, all for this instance, with
                // one of them PAUSED.
                await StandInFixture.waitFor(() => monitor.received.Count == 2);
                Assert.All(monitor.received, p => Assert.Equal(instanceId, p.processInstanceId));
                Assert.Contains(monitor.received, p => p.processStatus == ProcessStatusType.PAUSED);
            }
            finally
            {
                // logout and stop run in finally so the callback registration and the port are
                // released even when an assertion fails; afterwards isReady reports false.
                await bruno.logout();
                monitor.stop();
            }
            Assert.False(monitor.isReady());
        }
    }
}
