/*
 * Manages event-producer agents for data-source sensors over HTTP and posts sensor events to them.
 * findSensorsByProtocol asks the models client for persisted Data_Source nodes with a matching
 * protocol property, then fetches the running agents and pairs each node with the agent whose
 * data-source node id matches. startSensor and stopSensor create or stop one agent and store the
 * returned handler on the sensor, and the plural forms loop over an array. The simulation or real
 * mode sent with each call comes from the mode property of the project in the user's current
 * use-case context. sendEventOnJSONConnector posts to the external URL held by the sensor's agent
 * handler.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using fr_ixvitor_evremex_model;
using System.Xml;
using ralnovik;
using System.Text;
using belsaza;

namespace obtaza
{
    public class EventsDriverClient : IEvents
    {
        private readonly HttpClient client = new HttpClient();

        private String address;
        private SystemUser user;
        /// <summary>
        /// Used only by findSensorsByProtocol to look up data-source nodes.
        /// </summary>
        private ModelsDriverClient modelsClient;

        /// <summary>
        /// All three arguments are required, and each null throws before any field is set.
        /// </summary>
        public EventsDriverClient(String address, SystemUser user, ModelsDriverClient modelsClient)
        {
            if (address == null)
            {
                throw new Exception("address cannot be null !!!");
            }
            if (user == null)
            {
                throw new Exception("user cannot be null !!!");
            }
            if (modelsClient == null)
            {
                throw new Exception("modelsClient cannot be null !!!");
            }
            this.address = address;
            this.user = user;
            this.modelsClient = modelsClient;
        }

        public async Task<RealSensor[]> findSensorsByProtocol(Protocol protocol)
        {
            // Find all Data Sources matching the protocol
            XmlQualifiedName[] types = new XmlQualifiedName[] { 
                new XmlQualifiedName("Data_Source", "http://fr.ixvitor.evremex/core-model")
            };
            // The protocol's enum name becomes the property value by replacing underscores with
            // spaces, so JSON_Connector is matched as "JSON Connector".
            property[] properties = new property[] {
                new property{ name = "protocol", value = protocol.ToString().Replace("_", " ") }
            };
            // Only nodes of that type with that protocol value and the PERSISTED status come back.
            // Their count sets the length of the sensors array, one slot per node.
            node[] dataSources = await modelsClient.getNodesByTypesAndOrProperties(types, properties, statusType.PERSISTED);

            RealSensor[] sensors = new RealSensor[dataSources.Length];

            int index = 0;

            // Find all agents created for the data source sensors
            getInformationsResponse results;
            HTTPClientUtil.setHTTPHeader(client, user);

            // One request returns the information on all agents, and the matching is done locally
            // below. The call is therefore made once, however many data sources there are.
            HttpResponseMessage response = await client.GetAsync(address + "/eventProducerAgent/getInformations");
            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }
            results = JSONMarshaller.unmarshall<getInformationsResponse>(responseString);

            foreach (node dataSource in dataSources)
            {
                RealSensor sensor = null;
                // When no agents are reported, every data source becomes a sensor without an agent
                // handler.
                if (results.agentHandler != null && results.agentHandler.Length > 0)
                {
                    foreach (agentHandler agent in results.agentHandler)
                    {
                        // Every agent is compared and the loop does not break, so if several
                        // agents refer to the same node, the last one in the list wins.
                        if (dataSource.id == agent.dataSourceModel.node.id)
                        {
                            // DataSource accessed by protocol Connector and have started this agent
                            sensor = new RealSensor(dataSource, agent);
                        }
                    }
                }
                if (sensor == null)
                {
                    // DataSource not accessed by protocol Connector or not have started this agent
                    sensor = new RealSensor(dataSource);
                }
                // index advances with the foreach, so sensors keeps the order of dataSources and
                // every slot is filled.
                sensors[index++] = sensor;
            }
            return sensors;
        }

        /// <summary>
        /// Returns true only when a project is set and its mode property equals the name of
        /// ProjectMode.Simulate. A missing project, a null property or any other value counts as
        /// real mode.
        /// </summary>
        public bool isSimulation()
        {
            if (user.getUsecaseContext().getProject() != null)
            {
                property p = PropertyUtil.findPropertyByName("mode", user.getUsecaseContext().getProject().property, false);
                if (p != null && p.value == ProjectMode.Simulate.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sensors are started one after another, and later ones are still tried after one returns
        /// false. The result is true only if every start returned true, and an empty array gives
        /// true. An exception from any start stops the loop and propagates.
        /// </summary>
        public async Task<bool> startSensors(RealSensor[] sensors)
        {
            bool res = true;
            foreach (RealSensor sensor in sensors)
            {
                if (!await startSensor(sensor))
                {
                    res = false;
                }
            }          
			return res;
        }

        /// <summary>
        /// Same pattern as startSensors. A sensor whose handler status is not SUCCESS makes
        /// stopSensor return false, so the overall result becomes false.
        /// </summary>
        public async Task<bool> stopSensors(RealSensor[] sensors)
        {
            bool res = true;
            foreach (RealSensor sensor in sensors)
            {
                if (!await stopSensor(sensor))
                {
                    res = false;
                }
            }
            return res;
		}

        /// <summary>
        /// Asks the service to create and start an agent for the sensor's node in the current mode
        /// and stores the returned handler on the sensor. Returns true only when that handler's
        /// status is SUCCESS.
        /// </summary>
        public async Task<bool> startSensor(RealSensor sensor)
        {
            createEventProducerAgent createEventProducerAgent = new createEventProducerAgent();            
            createEventProducerAgent.dataSourceModel = new dataSourceModel()
            {
                node = sensor.getNode()
            };
            createEventProducerAgent.startEventProducerAgent = true;

            // isSimulation is read at call time, so a mode change on the project applies to the
            // next start.
            createEventProducerAgent.mode = isSimulation()? ModeType.SIMULATION: ModeType.REAL;

            // NOT USEFUL TO TRANSFER GEOLOCATION (an error is raised !!!)
            createEventProducerAgent.dataSourceModel.node.geolocation = null;

            HTTPClientUtil.setHTTPHeader(client, user);

            StringContent httpContent = new StringContent(JSONMarshaller.marshall<createEventProducerAgent>(createEventProducerAgent), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(address + "/eventProducerAgent/createEventProducer", httpContent);
                String responseString = await response.Content.ReadAsStringAsync();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(response.StatusCode.ToString() + ": " + responseString);
                }

                createEventProducerAgentResponse createEventProducerAgentResponse = JSONMarshaller.unmarshall<createEventProducerAgentResponse>(responseString);
                // The handler is stored before its status is checked, so a failed start still
                // leaves the sensor holding the returned handler.
                sensor.setAgentHandler(createEventProducerAgentResponse.agentHandler);

                if (sensor.getAgentHandler().status == StatusType1.SUCCESS)
                {
                    return true;
                }                
                return false;
            }
            catch (Exception e)
            {
                // Errors are written to the console and rethrown, so callers such as startSensors
                // see the exception rather than a false result.
                Console.WriteLine(e);
                throw e;
            }
        }
        
        /// <summary>
        /// Only a sensor whose handler status is SUCCESS is stopped, by posting the handler's
        /// internal URL together with the current mode. Any other status returns false without a
        /// request. A stop counts as successful when the returned handler is CLOSED.
        /// </summary>
        public async Task<bool> stopSensor(RealSensor sensor)
        {
            if (sensor.getAgentHandler().status == StatusType1.SUCCESS)
            {
                stopEventProducerAgent stopEventProducerAgent = new stopEventProducerAgent()
                {
                    url = sensor.getAgentHandler().internalUrl
                };
                stopEventProducerAgent.mode = isSimulation() ? ModeType.SIMULATION : ModeType.REAL;

                HTTPClientUtil.setHTTPHeader(client, user);

                StringContent httpContent = new StringContent(JSONMarshaller.marshall<stopEventProducerAgent>(stopEventProducerAgent), Encoding.UTF8, "application/json");
                try
                {
                    HttpResponseMessage response = await client.PostAsync(address + "/eventProducerAgent/stopEventProducer", httpContent);
                    String responseString = await response.Content.ReadAsStringAsync();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(response.StatusCode.ToString() + ": " + responseString);
                    }

                    stopEventProducerAgentResponse stopEventProducerAgentResponse = JSONMarshaller.unmarshall<stopEventProducerAgentResponse>(responseString);
                    // The new handler replaces the old one. After a successful stop its status is
                    // CLOSED, so a second stopSensor call returns false without contacting the
                    // service.
                    sensor.setAgentHandler(stopEventProducerAgentResponse.agentHandler);
                    
                    if (sensor.getAgentHandler().status == StatusType1.CLOSED)
                    {
                        return true;
                    }
                    return false;
                }   
                catch (Exception e)
                {
                    // Logged and rethrown, as in startSensor.
                    Console.WriteLine(e);
                    throw e;
                }
            }
            return false;
        }

        /// <summary>
        /// Posts one event to the sensor's agent. At most one of the body, presence or smoke
        /// arguments may be set, and a second one throws. With none set, the sensor type stays
        /// BODYSENSOR and jData stays null.
        /// </summary>
        public async Task<bool> sendEventOnJSONConnector(RealSensor sensor, position1 position = null, dataBody bodyEvent = null, dataPresence presenceEvent = null, dataSmoke smokeEvent = null)
        {
            // A sensor of any other protocol throws before the event is built.
            if (sensor.getProtocol() != Protocol.JSON_Connector)
            {
                throw new Exception("The sensor must be a JSON Connector");
            }
            
            SensorType sT = SensorType.BODYSENSOR;
            Object data = null;
            JObject jData = null;

			if (bodyEvent != null) {
				if (data != null) {
					throw new Exception("Event must be defined once time");
				}
				data = bodyEvent;
                // Each payload is wrapped under a key named after its kind; a body event becomes
                // an object whose single "body" member holds the marshalled dataBody.
                jData = JObject.Parse("{ \"" + "body" + "\": " + JSONMarshaller.marshall<dataBody>(bodyEvent) + "}");
                sT = SensorType.BODYSENSOR;
            }
			if (presenceEvent != null) {
				if (data != null) {
					throw new Exception("Event must be defined once time");
				}
				data = presenceEvent;
                jData = JObject.Parse("{ \"" + "presence" + "\": " + JSONMarshaller.marshall<dataPresence>(presenceEvent) + "}");
                sT = SensorType.PRESENCESENSOR;
            }
			if (smokeEvent != null) {
				if (data != null) {
					throw new Exception("Event must be defined once time");
				}
				data = smokeEvent;
                jData = JObject.Parse("{ \"" + "smoke" + "\": " + JSONMarshaller.marshall<dataSmoke>(smokeEvent) + "}");
                sT = SensorType.SMOKESENSOR;
            }

			sensorEvent sE = new sensorEvent();
			// The timestamp is local time taken when the event is built, not when the sensor
			// produced it.
			sE.date = DateTime.Now;
			sE.sensorId = sensor.getNode().id;
			sE.sensorType = sT;
			sE.position = position;

            // The event header is marshalled first, and the data object is then placed under the
            // data key, replacing any value the marshaller wrote there.
            JObject jsonEvent = JObject.Parse(JSONMarshaller.marshall<sensorEvent>(sE));
            jsonEvent["data"] = jData;

            // The event is posted to the handler's external URL, so a null URL throws before any
            // request is made.
            if (sensor.getAgentHandler().externalUrl == null)
            {
                throw new Exception("sensor.getAgentHandler().externalUrl is null !!! The project is not in real mode !!!");
            }

            HTTPClientUtil.setHTTPHeader(client, user);

            StringContent httpContent = new StringContent(jsonEvent.ToString(), Encoding.UTF8, "application/json");

            String url = sensor.getAgentHandler().externalUrl;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "http://" + url;
            }
            try
            {                
                HttpResponseMessage response = await client.PostAsync(url, httpContent);
                String responseString = await response.Content.ReadAsStringAsync();

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(response.StatusCode.ToString()+ ": " + responseString);
                }

                // The reply must parse as JSON, and a reply that does not throws and is logged
                // like any other error. The parsed value is dropped and true is returned.
                JObject.Parse(responseString);
            } 
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }

            return true;
        }
    }
}
