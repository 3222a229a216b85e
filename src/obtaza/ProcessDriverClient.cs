/*
 * Drives remote processes for one SystemUser. It sends JSON over HTTP to the rioda address for
 * deduction, supervision, exchange listing, pause, resume, cancel and delete, and to the rioxo
 * address for deploy, undeploy and exchange subscription; starting a run is a SOAP call to a
 * process endpoint. Every method shares one HttpClient and reapplies the user's headers to it
 * through HTTPClientUtil.setHTTPHeader before sending. Any HTTP status other than 200 OK becomes
 * an Exception carrying the status and body; an OK body is unmarshalled into its response type,
 * and bool methods then return true. runASync deploys first when no endpoint is given, and
 * subscribeExchangesByInstance keeps one websocket listener per process instance.
 */
using fr_ixvitor_evremex_model;
using obtaza_listeners;
using belsaza;
using ralnovik;
using ralnovik_websocket;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;

namespace obtaza
{
    public class ProcessDriverClient : IProcess
    {
        /// <summary>
        /// Shared by every request of this instance; each method passes it with the user to
        /// HTTPClientUtil.setHTTPHeader before sending.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Base for all /r-ioga/... endpoints; paths are joined by plain concatenation, so a
        /// trailing slash here gives a doubled slash in every URL.
        /// </summary>
        private string rioda_address;
        /// <summary>
        /// Base for the /r-ioxo/... endpoints and the source of the websocket host in
        /// subscribeExchangesByInstance, where its scheme and any /r-ioxo segment are stripped.
        /// </summary>
        private string rioxo_address;

        /// <summary>
        /// Supplies request headers and, in runASync, the node id and the use-case context names
        /// sent with the run.
        /// </summary>
        private SystemUser user;

        /// <summary>
        /// One listener per subscribed process instance id; Add throws on a second subscription
        /// with the same id, and an entry is removed only when the subscription request is answered
        /// with a non-OK status.
        /// </summary>
        Dictionary<string, WSockListenerManager> wsockManagerByProcessInstances = new Dictionary<string, WSockListenerManager>();

        /// <summary>
        /// Rejects any null argument with a plain Exception; empty strings are accepted.
        /// </summary>
        public ProcessDriverClient(string rioda_address, string rioxo_address, SystemUser user)
        {
            if (rioda_address == null)
            {
                throw new Exception("rioda address cannot be null !!!");
            }
            if (rioxo_address == null)
            {
                throw new Exception("rioxo address cannot be null !!!");
            }
            if (user == null)
            {
                throw new Exception("user cannot be null !!!");
            }

            this.rioda_address = rioda_address;
            this.rioxo_address = rioxo_address;
            this.user = user;
        }

        /// <summary>
        /// Asks the rioda server to deduce processes for the given strategy and returns the reports
        /// it sends back; a null strategy, including the default, throws "None strategy defined"
        /// before any request is made.
        /// </summary>
        public async Task<report[]> deduce(SatisfactionStrategy satisfactionStrategy = null)
        {
            ProcessStrategy processStrategy = null;
            JObject deduceProcessSpecificInputData = new JObject();
            if (satisfactionStrategy != null)
            {
                if (processStrategy == null)
                {
                    processStrategy = satisfactionStrategy;
                }
                else
                {
                    throw new Exception("Strategy alreday defined !!!");
                }

            }

            if (processStrategy == null)
            {
                throw new Exception("None strategy defined");
            }

            JArray propertyList = new JArray();
            // Each specific input is marshalled to JSON and reparsed so it nests as an object;
            // with no inputs the array stays empty and is still sent.
            if (processStrategy.getSpecificInputs() != null && processStrategy.getSpecificInputs().Length != 0)
            {
                foreach (var specificInput in processStrategy.getSpecificInputs())
                {
                    propertyList.Add(JObject.Parse(JSONMarshaller.marshall(specificInput)));
                }
            }

            if (satisfactionStrategy != null)
            {
                // With two inputs the object here becomes {"satisfactionProperties": [ {...},
                // {...} ]}.
                deduceProcessSpecificInputData["satisfactionProperties"] = propertyList;
            }



            JObject deduceProcessData = new JObject();
            // Both fields carry JSON text as string values, not nested objects: the generator
            // instance as marshalled, and the specific input object through ToString.
            deduceProcessData["processGeneratorInstance"] = JSONMarshaller.marshall(processStrategy.getProcessGeneratorInstance());
            deduceProcessData["specificInputData"] = deduceProcessSpecificInputData.ToString();

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent deduceContent = new StringContent(deduceProcessData.ToString(), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage deduceResponse = await client.PostAsync(rioda_address + "/r-ioga/processDeduction/deduceProcess", deduceContent);
            string deduceResponseBody = await deduceResponse.Content.ReadAsStringAsync();
            if (deduceResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(deduceResponse.StatusCode.ToString() + ": " + deduceResponseBody);
            }

            // Only the report array of the unmarshalled reports wrapper is returned.
            return JSONMarshaller.unmarshall<reports>(deduceResponseBody).report;

        }

        /// <summary>
        /// Builds a sampledProcess from the node's id and the value of its "name" property, then
        /// deploys it through deployProcess.
        /// </summary>
        public async Task<DeployResult> deploy(node processNode)
        {
            sampledProcess process = new sampledProcess();
            process.id = processNode.id;
            process.name = PropertyUtil.findPropertyByName("name", processNode.property).value;
            return await deployProcess(process);

        }

        /// <summary>
        /// Identifies the process by name only: id is sent as null, and the name is the local part
        /// of the qualified service name from the deployment.
        /// </summary>
        public async Task<bool> undeploy(DeployResult deployResult)
        {
            sampledProcess process = new sampledProcess();
            process.id = null;
            process.name = deployResult.serviceQName.Name;
            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent undeployContent = new StringContent(JSONMarshaller.marshall(process), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage undeployResponse = await client.PostAsync(rioxo_address + "/r-ioxo/process/undeploy", undeployContent);
            string undeployResponseBody = await undeployResponse.Content.ReadAsStringAsync();
            if (undeployResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(undeployResponse.StatusCode.ToString() + ": " + undeployResponseBody);
            }
            // The parsed result is discarded; true is returned once this call completes.
            JSONMarshaller.unmarshall<undeployResponse>(undeployResponseBody);
            return true;


        }

        /// <summary>
        /// Used by deploy and runASync: posts the sampled process to rioxo and builds a
        /// DeployResult from the reply.
        /// </summary>
        private async Task<DeployResult> deployProcess(sampledProcess sampledProcess)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent deployProcessContent = new StringContent(JSONMarshaller.marshall(sampledProcess), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage deployProcessResponse = await client.PostAsync(rioxo_address + "/r-ioxo/process/deploy", deployProcessContent);
            string deployProcessResponseBody = await deployProcessResponse.Content.ReadAsStringAsync();
            if (deployProcessResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(deployProcessResponse.StatusCode.ToString() + ": " + deployProcessResponseBody);
            }
            JObject response = JObject.Parse(deployProcessResponseBody);
            // deploymentDate is set client-side to the local time of receipt, replacing any value
            // the server sent, before the JSON is mapped onto DeployResult.
            response["deploymentDate"] = DateTime.Now;
            return JSONMarshaller.unmarshall<DeployResult>(response.ToString());
        }

        /// <summary>
        /// Starts a run over SOAP and returns the instance id that the endpoint reports. When the
        /// request has no endpointAddress, the process is deployed first and its new endpoint is
        /// used, so every such call deploys again.
        /// </summary>
        public async Task<string> runASync(RunProcessRequest runRequest, string callbackAddress)
        {
            string rioxoAddress = runRequest.endpointAddress;
            if (rioxoAddress == null)
            {

                rioxoAddress = (await deployProcess(runRequest.sampledProcess)).endpointAddress;
            }




            // The synchronous run descriptor is nested inside the asynchronous request; both carry
            // the collaboration and knowledge space names from the user's use-case context.
            runSync runSync = new runSync()
            {
                executionType = ExecType.Synchronous,
                collaborationName = user.getUsecaseContext().getCollaborationName(),
                knowledgeSpaceName = user.getUsecaseContext().getKnowledgeSpaceName()
            };



            runASync runASync = new runASync()
            {
                runSync = runSync,
                collaborationName = user.getUsecaseContext().getCollaborationName(),
                knowledgeSpaceName = user.getUsecaseContext().getKnowledgeSpaceName(),
                userId = user.getNodeId()
            };



            // Each property of each data item becomes its own XML element in the DefaultProcess
            // namespace, named after the property and holding its value as text. Properties a=1
            // and b=2 end as <a>1</a> then <b>2</b>, in that order.
            if (runRequest.sampledProcess.inputData != null)
            {
                foreach (var inputData in runRequest.sampledProcess.inputData)
                {
                    foreach (var data in inputData.data)
                    {
                        foreach (property2 pty in data.property)
                        {
                            string name = pty.property.name;
                            string value = pty.property.value;

                            XmlDocument propertyContent = new XmlDocument();
                            propertyContent.PreserveWhitespace = true;
                            XmlElement xmlElement = propertyContent.CreateElement(name, "http://www.ixvitor.evremex.fr/DefaultProcess/");
                            xmlElement.InnerText = value;
                            propertyContent.AppendChild(xmlElement);


                            // The array is rebuilt with the new element appended, starting from an
                            // empty array on the first property; with no properties, inputData
                            // stays null.
                            runSync.inputData = new runSyncInputData() { Any = (runSync.inputData?.Any ?? new XmlElement[0]).Append(propertyContent.DocumentElement).ToArray() };


                        }

                    }
                }
            }



            // User node serialized into the currentUser header, carrying the current collaboration
            // and knowledge space names as properties.
            node userInstance = new node();
            userInstance.id = user.getNodeId();
            userInstance.property = new property[] {
                    new property(){name = "currentCollaborationName", value = user.getUsecaseContext().getCollaborationName() },
                    new property(){name = "currentKnowledgeSpaceName", value = user.getUsecaseContext().getKnowledgeSpaceName() }
                  };

            var uri = new Uri(rioda_address);


            // SOAP header entries, keyed by qualified name, sent alongside the body;
            // runRequest.requestHeaderContext is dereferenced below and must not be null.
            Dictionary<XmlQualifiedName, string> requestHeaderContext = new Dictionary<XmlQualifiedName, string>();


            // Wraps the marshalled node as {"user": ...} inside a string value.
            requestHeaderContext[new XmlQualifiedName("currentUser", "http://fr.ixvitor.evremex/")] = "{ \"user\": " + JSONMarshaller.marshall(userInstance) + "}";
            requestHeaderContext[new XmlQualifiedName("withoutThread", "http://fr.ixvitor.evremex/")] = "false";
            requestHeaderContext[new XmlQualifiedName("activateMonitoring", "http://fr.ixvitor.evremex/")] = "true";
            requestHeaderContext[new XmlQualifiedName("onlyCurrentUser", "http://fr.ixvitor.evremex/")] = runRequest.requestHeaderContext.onlyCurrentUser.ToString();



            // The SOAP action is the DefaultProcess runASync operation; the outer XML of the reply
            // is unmarshalled into runASyncResponse.
            var responseOnPromise = await SOAPSender.send(XMLMarshaller.marshall(runASync), rioxoAddress, "http://www.ixvitor.evremex.fr/DefaultProcess/runASync", requestHeaderContext);
            string responseOnPromiseBody = responseOnPromise.OuterXml;

            var runASyncResponse = XMLMarshaller.unmarshall<runASyncResponse>(responseOnPromiseBody);
            return runASyncResponse.instanceId;

        }


        /// <summary>
        /// Sends the id as a one-element JSON array, for example ["42"], and expects a
        /// cloneASyncModelFromStatusResponse body.
        /// </summary>
        public async Task<bool> supervise(string processInstanceId)
        {

            JArray processInstanceIdsJSON = JArray.FromObject(new string[] { processInstanceId });




            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent superviseContent = new StringContent(processInstanceIdsJSON.ToString(), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage superviseResponse = await client.PostAsync(rioda_address + "/r-ioga/process/supervise", superviseContent);
            string superviseResponseBody = await superviseResponse.Content.ReadAsStringAsync();
            if (superviseResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(superviseResponse.StatusCode.ToString() + ": " + superviseResponseBody);
            }

            JSONMarshaller.unmarshall<cloneASyncModelFromStatusResponse>(superviseResponseBody);

            return true;
        }

        /// <summary>
        /// Opens a websocket listener for the instance with the given function, then posts a
        /// subscription request for that instance's exchanges to rioxo.
        /// </summary>
        public async Task<bool> subscribeExchangesByInstance(string processInstanceId, WSockMonitoringExchangeProgressionEvent function)
        {

            string protocol = "ws";
            if (rioxo_address.Contains("https://"))
            {
                protocol = "wss";
            }


            // Example: an https base with host h and path /r-ioxo and instance id 42 give scheme
            // wss, host h and path /ws/pubsub/rioxo/process_instance/42; Replace removes /r-ioxo
            // wherever it occurs.
            wsockManagerByProcessInstances.Add(processInstanceId, new WSockListenerManager(
                protocol + "://" + rioxo_address.Replace("https://", "").Replace("http://", "").Replace("/r-ioxo", "") + "/ws/pubsub/rioxo" + "/process_instance/" + processInstanceId
                , new List<WSockFunction> { function }));

            // Started before the HTTP subscription is posted.
            await wsockManagerByProcessInstances[processInstanceId].startAsync();



            HTTPClientUtil.setHTTPHeader(client, user);

            JObject subscribeOnExchangesOfInstance = new JObject();
            subscribeOnExchangesOfInstance.Add("processInstanceId", processInstanceId);
            // callbackAddress is sent as an explicit JSON null.
            subscribeOnExchangesOfInstance.Add("callbackAddress", null);

            StringContent subscribeOnExchangesOfInstanceContent = new StringContent(
               subscribeOnExchangesOfInstance.ToString(), System.Text.Encoding.UTF8, "application/json");

            HttpResponseMessage subscribeOnExchangesOfInstanceResponse = await client.PostAsync(rioxo_address + "/r-ioxo/process/subscribeExchangesByInstance/", subscribeOnExchangesOfInstanceContent);

            string subscribeOnExchangesOfInstanceResponseBody = await subscribeOnExchangesOfInstanceResponse.Content.ReadAsStringAsync();
            if (subscribeOnExchangesOfInstanceResponse.StatusCode != HttpStatusCode.OK)
            {
                // On a non-OK reply, the listener is stopped and its entry removed before
                // throwing, so the same id can be subscribed again.
                wsockManagerByProcessInstances[processInstanceId].stop();
                wsockManagerByProcessInstances.Remove(processInstanceId);
                throw new Exception(subscribeOnExchangesOfInstanceResponse.StatusCode.ToString() + ": " + subscribeOnExchangesOfInstanceResponseBody);
            }

            JSONMarshaller.unmarshall<subscribeOnExchangesOfInstanceResponse>(subscribeOnExchangesOfInstanceResponseBody);

            return true;

        }


        /// <summary>
        /// Returns the exchange array of getExchangesResponse; the instance id is appended to the
        /// path as it is, with no URL encoding.
        /// </summary>
        public async Task<exchange[]> exchangesByInstance(string processInstanceId)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            HttpResponseMessage exchangesByInstanceResponse = await client.GetAsync(rioda_address + "/r-ioga/process/exchangesByInstance/" + processInstanceId);
            string exchangesByInstanceResponseBody = await exchangesByInstanceResponse.Content.ReadAsStringAsync();
            if (exchangesByInstanceResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(exchangesByInstanceResponse.StatusCode.ToString() + ": " + exchangesByInstanceResponseBody);
            }
            return JSONMarshaller.unmarshall<getExchangesResponse>(exchangesByInstanceResponseBody).exchange;
        }


        /// <summary>
        /// Pause, resume and cancel are GET requests with the id in the path; delete uses the
        /// DELETE verb instead.
        /// </summary>
        public async Task<bool> pause(string processInstanceId)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            HttpResponseMessage pauseResponse = await client.GetAsync(rioda_address + "/r-ioga/process/pauseOrchestration/" + processInstanceId);
            string pauseResponseBody = await pauseResponse.Content.ReadAsStringAsync();
            if (pauseResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(pauseResponse.StatusCode.ToString() + ": " + pauseResponseBody);
            }
            JSONMarshaller.unmarshall<pauseResponse>(pauseResponseBody);
            return true;
        }

        public async Task<bool> resume(string processInstanceId)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            HttpResponseMessage resumeResponse = await client.GetAsync(rioda_address + "/r-ioga/process/resumeOrchestration/" + processInstanceId);
            string resumeResponseBody = await resumeResponse.Content.ReadAsStringAsync();
            if (resumeResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(resumeResponse.StatusCode.ToString() + ": " + resumeResponseBody);
            }
            JSONMarshaller.unmarshall<resumeResponse>(resumeResponseBody);

            return true;
        }


        /// <summary>
        /// Sent as an HTTP DELETE; an OK reply is parsed as deleteResponse.
        /// </summary>
        public async Task<bool> delete(string processInstanceId)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            HttpResponseMessage deleteResponse = await client.DeleteAsync(rioda_address + "/r-ioga/process/deleteOrchestration/" + processInstanceId);
            string deleteResponseBody = await deleteResponse.Content.ReadAsStringAsync();
            if (deleteResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(deleteResponse.StatusCode.ToString() + ": " + deleteResponseBody);
            }
            JSONMarshaller.unmarshall<deleteResponse>(deleteResponseBody);

            return true;
        }


        /// <summary>
        /// Same shape as pause, against cancelOrchestration.
        /// </summary>
        public async Task<bool> cancel(string processInstanceId)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            HttpResponseMessage cancelResponse = await client.GetAsync(rioda_address + "/r-ioga/process/cancelOrchestration/" + processInstanceId);
            string cancelResponseBody = await cancelResponse.Content.ReadAsStringAsync();
            if (cancelResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(cancelResponse.StatusCode.ToString() + ": " + cancelResponseBody);
            }
            JSONMarshaller.unmarshall<cancelResponse>(cancelResponseBody);

            return true;
        }
    }
}
