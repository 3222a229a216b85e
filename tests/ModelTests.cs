/*
 * Exercises the model server through ModelsDriverClient and its WebSocket notifications. The first
 * test pushes nodes and an edge and reads them back. It queries them by MATCH text and by type and
 * property, then removes them and checks that reads of removed ids fail with NotFound. The
 * listener tests register one handler per event kind on a WSockListenerManager and check that each
 * event reaches only its own handler. The last test sends frames from a bare HttpListener socket
 * to show that a message the manager cannot read does not stop it from handling the next one.
 */
using fr_ixvitor_evremex_model;
using Newtonsoft.Json.Linq;
using obtaza;
using obtaza_listeners_models;
using ralnovik;
using ralnovik_websocket;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace backend_tests
{
    [Collection("stand-in")]
    public class ModelTests
    {
        private StandInFixture fixture;

        public ModelTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task modelsArePushedReadQueriedAndRemoved()
        {
            SystemUser user = StandInFixture.newUser();
            ModelsDriverClient models = (await fixture.driverIn("Flood", user)).modelDriver;
            node truck = StandInFixture.newNode("Vehicle", "truck & trailer");
            node boat = StandInFixture.newNode("Vehicle", "boat");
            // Ids are fresh compact GUIDs, so tests sharing the fixture's servers do not collide
            // on node or edge ids.
            edge carries = new edge { id = Guid.NewGuid().ToString("N"), type = new XmlQualifiedName("carries", StandInFixture.CORE), source = truck.id, target = boat.id };

            // pushpull returns the server's copy, so type name and namespace are checked on what
            // came back rather than on the local objects.
            genericModel pulled = await models.pushpull(new genericModel { node = new[] { truck, boat }, edge = new[] { carries } });
            Assert.Contains(pulled.node, n => n.id == truck.id && n.type.Name == "Vehicle" && n.type.Namespace == StandInFixture.CORE);
            Assert.Contains(pulled.edge, e => e.id == carries.id && e.source == truck.id && e.target == boat.id);

            node helicopter = StandInFixture.newNode("Vehicle", "helicopter");
            await models.push(new genericModel { node = new[] { helicopter } });
            Assert.Contains((await models.reload()).node, n => n.id == helicopter.id);
            // The client is pointed at the second port with the first server's path, a route that
            // server lacks, so the push fails with NotFound.
            Exception e = await Assert.ThrowsAsync<Exception>(() => new ModelsDriverClient("http://localhost:" + fixture.ports[1] + "/r-ioda", user).push(new genericModel()));
            Assert.StartsWith("NotFound: ", e.Message);

            // Subset lets vehicles left by other tests on the shared servers appear in the result
            // without failing the check.
            Assert.Subset(new HashSet<string> { truck.id, boat.id, helicopter.id }, (await models.query("MATCH (v:Vehicle) RETURN v")).node.Select(n => n.id).ToHashSet());
            // The ampersand in the name must survive both the property filter and the quoted query
            // text.
            node[] found = await models.getNodesByTypesAndOrProperties(new[] { truck.type }, new[] { new property { name = "name", value = "truck & trailer" } }, statusType.PERSISTED);
            Assert.Equal(truck.id, Assert.Single(found).id);
            Assert.Equal(truck.id, Assert.Single((await models.query("MATCH (v:Vehicle {name: 'truck & trailer'}) RETURN v")).node).id);

            Assert.Equal("boat", PropertyUtil.findPropertyByName("name", (await models.getNodeById(boat.id)).property).value);
            Assert.Equal(boat.id, (await models.getEdgeById(carries.id)).target);
            // Each remove call answers with the removed item, whose id is checked.
            Assert.Equal(carries.id, (await models.removeEdgeById(carries.id)).id);
            Assert.Equal(boat.id, (await models.removeNodeById(boat.id)).id);
            e = await Assert.ThrowsAsync<Exception>(() => models.getNodeById(boat.id));
            Assert.StartsWith("NotFound: ", e.Message);
            await Assert.ThrowsAsync<Exception>(() => models.getEdgeById(carries.id));
        }

        private class Added : WSockAddNodeEvent
        {
            /// <summary>
            /// A concurrent queue, because the handler runs on a thread other than the test thread
            /// that polls Count.
            /// </summary>
            public ConcurrentQueue<node> received = new ConcurrentQueue<node>();

            public override void onAddNodeEvent(addNodeEvent addNode)
            {
                received.Enqueue(addNode.node);
            }
        }

        private class Updated : WSockUpdateNodeEvent
        {
            public ConcurrentQueue<node> received = new ConcurrentQueue<node>();

            public override void onUpdateNodeEvent(updateNodeEvent updateNode)
            {
                received.Enqueue(updateNode.node);
            }
        }

        private class Removed : WSockRemoveNodeEvent
        {
            public ConcurrentQueue<node> received = new ConcurrentQueue<node>();

            public override void onRemoveNodeEvent(removeNodeEvent removeNode)
            {
                received.Enqueue(removeNode.node);
            }
        }

        [Fact]
        public async Task modelChangesReachOnlyTheirOwnListeners()
        {
            ModelsDriverClient models = (await fixture.driverIn("Flood")).modelDriver;
            Added added = new Added();
            Updated updated = new Updated();
            Removed removed = new Removed();
            // One handler is passed at construction and two are added before startAsync. The
            // server then counts a single listener on the models channel, so the three handlers
            // share one connection.
            WSockListenerManager manager = new WSockListenerManager(fixture.wsAddress("models"), new List<WSockFunction> { added });
            manager.addFunction(updated);
            manager.addFunction(removed);
            await manager.startAsync();
            // Waiting until the server sees the listener keeps the add event from being sent
            // before anyone listens.
            await StandInFixture.waitFor(() => fixture.standIn.listeners("models") == 1);

            node siren = StandInFixture.newNode("Alarm", "siren");
            await models.pushpull(new genericModel { node = new[] { siren } });
            await StandInFixture.waitFor(() => added.received.Count == 1);
            // Pushing the same node id again with a changed name is what makes the second pushpull
            // an update event rather than an add.
            siren.property[0].value = "loud siren";
            await models.pushpull(new genericModel { node = new[] { siren } });
            await StandInFixture.waitFor(() => updated.received.Count == 1);
            await models.removeNodeById(siren.id);
            await StandInFixture.waitFor(() => removed.received.Count == 1);
            manager.stop();

            Assert.Equal("siren", PropertyUtil.findPropertyByName("name", added.received.Single().property).value);
            Assert.Equal("loud siren", PropertyUtil.findPropertyByName("name", updated.received.Single().property).value);
            Assert.Equal(siren.id, removed.received.Single().id);
            // After stop, the server must drop the listener from its count.
            await StandInFixture.waitFor(() => fixture.standIn.listeners("models") == 0);
        }

        [Fact]
        public async Task aListenerGoesOnAfterAMessageItCannotRead()
        {
            // A bare HttpListener plays the server, so the test controls every frame that is sent.
            int port = StandInFixture.freePorts(1)[0];
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://localhost:" + port + "/");
            server.Start();
            Added added = new Added();
            WSockListenerManager manager = new WSockListenerManager("ws://localhost:" + port + "/", new List<WSockFunction> { added });
            // startAsync is not awaited yet, because the connection completes only once the server
            // side accepts the WebSocket.
            Task connecting = manager.startAsync();
            WebSocket socket = (await (await server.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket;
            await connecting;
            // Each frame is an object whose content field holds JSON text. Inside that,
            // getResult.jsonResult is JSON text again, so the node event is serialized twice. The
            // first frame's content {} has none of this structure.
            string nodeAdded = new JObject { ["getResult"] = new JObject { ["jsonResult"] = new JObject { ["event"] = new JObject { ["addNodeEvent"] = new JObject { ["node"] = new JObject { ["id"] = "n1" } } } }.ToString() } }.ToString();
            foreach (string content in new[] { "{}", nodeAdded })
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(new JObject { ["content"] = content }.ToString()), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            // Exactly the second message's node arrives, so the unreadable first message neither
            // stopped the manager nor produced an event.
            await StandInFixture.waitFor(() => added.received.Count == 1);
            Assert.Equal("n1", added.received.Single().id);
            manager.stop();
            server.Stop();
        }
    }
}
