/*
 * Talks to the rioda service's generic-application endpoints over HTTP to find, fetch, delete,
 * publish and extract graph models, nodes and edges. Every public method first refreshes the
 * shared client's headers through HTTPClientUtil.setHTTPHeader. It then sends JSON, a query string
 * or a path id. Any status other than 200 throws an Exception carrying the status code and the
 * reply body. Otherwise the reply JSON is turned into model objects through PatchModelHelper. The
 * three synchronize-based methods differ only in the publish and extract flags, in whether a model
 * is sent and in how the model JSON is wrapped.
 */
using belsaza;
using fr_ixvitor_evremex_model;
using ralnovik;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace obtaza
{
    public class ModelsDriverClient : IModels
    {
        private string rioda_address;
        private SystemUser user;

        /// <summary>
        /// Both arguments are required; a null address or user throws at once, so the request
        /// methods never meet a null base address or user.
        /// </summary>
        public ModelsDriverClient(string rioda_address, SystemUser user)
        {
            if(rioda_address == null)
            {
                throw new Exception("address cannot be null !!!");
            }
            if(user == null)
            {
                throw new Exception("user cannot be null !!!");
            }
            this.rioda_address = rioda_address;
            this.user = user;
        }

        /// <summary>
        /// One HttpClient serves every request of this instance, and its default headers are
        /// rewritten by setHTTPHeader rather than set per request.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Builds a search body with three fields: types as strings, properties as a JSON array and
        /// the status name. types must not be null, since its length sizes the name array. Null or
        /// empty properties send an empty array, and the default status is sent as the name
        /// UNDEFINED.
        /// </summary>
        public async Task<node[]> getNodesByTypesAndOrProperties(XmlQualifiedName[] types, property[] properties = null, statusType node_status = statusType.UNDEFINED)
        {
            HTTPClientUtil.setHTTPHeader(client, user);

            JArray jarray = new JArray();
            if(properties != null && properties.Length > 0)
            {
                foreach (property p in properties)
                {
                    // Each property is marshalled to a JSON string and parsed back, so it nests as
                    // an object rather than as an escaped string.
                    JObject pjobject = JObject.Parse(JSONMarshaller.marshall<property>(p));
                    jarray.Add(pjobject);
                }
            }
            string[] java_qnames = new string[types.Length];
            int i = 0;
            foreach(XmlQualifiedName qname in types)
            {
                // Qualified names are written as the namespace in braces followed by the local
                // name. Namespace "urn:a" with name "Sensor" gives "{urn:a}Sensor", while an empty
                // namespace leaves just "Sensor".
                if(!String.IsNullOrEmpty(qname.Namespace))
                {
                    java_qnames[i] = "{" + qname.Namespace + "}" + qname.Name;
                } else
                {
                    java_qnames[i] = qname.Name;
                }
                i += 1;
            }
            JObject jo = new JObject(new JProperty("types", java_qnames), new JProperty("properties", jarray), new JProperty("status", node_status.ToString()));
            string json_string = jo.ToString();
            StringContent start_content = new StringContent(json_string, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(this.rioda_address + "/generic-application/core/nodes/findNodesByTypesAndOrProperties", start_content);
            // The body is read before the status check so the thrown message can include the
            // server's explanation.
            string java_json_result = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + java_json_result);
            }
            // The reply must be a JSON array; each element is patched into a node and kept in
            // reply order, so an empty array yields an empty result.
            JArray jsonNodes = JArray.Parse(java_json_result);
            node[] nodes = new node[jsonNodes.Count];
            i = 0;
            foreach (JToken token in jsonNodes)
            {
                node n = PatchModelHelper.convertAndPatchNode((JObject) token);
                nodes[i] = n;
                i++;
            }
            return nodes;
        }

        /// <summary>
        /// Publishes the model without extracting anything back: publish is true and extract false,
        /// and the mode is persistence with notifications and pre- and post-treatment left on.
        /// </summary>
        public async Task push(genericModel model)
        {
            synchronizeRequest request = new synchronizeRequest();
            request.extractionStatus = fr_ixvitor_evremex_model.statusType.UNDEFINED;
            request.publish = true;
            request.extract = false;
            // The domain is the name of the user's effective domain in its use-case context, read
            // again on every call.
            request.domain = user.getUsecaseContext().getEffectiveDomain().name;
            request.effectivePackage = null;
            request.optionalParameters = new optionalParameters
            {
                publication = new optionalParametersPublication
                {
                    mode = ConnexionModeType.PERSIST,
                    publishOptions = new publishOptions
                    {
                        desactivateNotification = false,
                        desactivatePreAndPostTreament = false
                    }
                }
            };
            request.label = new string[] { "instance" };
            // Unlike pushpull, the marshalled model is wrapped in an object under a "genericModel"
            // key before being placed in the request.
            request.jsonModel = "{ \"genericModel\": " + JSONMarshaller.marshall<genericModel>(model) + " }";

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent start_content = new StringContent(JSONMarshaller.marshall<synchronizeRequest>(request), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(rioda_address + "/generic-application/models/synchronize", start_content);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
        }

        /// <summary>
        /// Publishes the model and extracts the result in one synchronize call, optionally scoped
        /// to a package; the returned model comes from the reply's extraction part.
        /// </summary>
        public async Task<genericModel> pushpull(genericModel model, XmlQualifiedName packageQName = null)
        {
            synchronizeRequest request = new synchronizeRequest();
            request.extractionStatus = fr_ixvitor_evremex_model.statusType.UNDEFINED;
            request.publish = true;
            request.extract = true;
            request.domain = user.getUsecaseContext().getEffectiveDomain().name;
            request.effectivePackage = packageQName;
            request.optionalParameters = null;
            request.label = new string[] { "instance" };
            // Here the model JSON goes into the request unwrapped.
            request.jsonModel = JSONMarshaller.marshall<genericModel>(model);

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent start_content = new StringContent(JSONMarshaller.marshall<synchronizeRequest>(request), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(rioda_address + "/generic-application/models/synchronize", start_content);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            genericModel result = null;
			// An empty reply body skips parsing and returns null rather than failing.
			if(responseStr.Length > 0)
			{
                JObject responseJson = JObject.Parse(responseStr);
                JObject syncResponse = (JObject) responseJson.GetValue("syncResponse");
                if (syncResponse == null) // it means that answer comes from upstream
                {
                    syncResponse = (JObject) responseJson.GetValue("Item");
                }
                // Each level syncResponse (or Item), then extractSyncModelResponse, then
                // genericModel is assumed present; a missing level throws.
                JObject extractSyncModelResponse = (JObject) syncResponse.GetValue("extractSyncModelResponse");

                JObject jsonModel = (JObject)extractSyncModelResponse.GetValue("genericModel");
                result = PatchModelHelper.convertAndPatchGenericModel(jsonModel);
			}
            Console.Write(result);
            return result;
        }

        /// <summary>
        /// Extracts without publishing: no model is sent, publish is false and extract true, so the
        /// reply carries the model of the user's domain, optionally limited to a package.
        /// </summary>
        public async Task<genericModel> reload(XmlQualifiedName packageQName = null)
        {
            synchronizeRequest request = new synchronizeRequest();
            request.extractionStatus = fr_ixvitor_evremex_model.statusType.UNDEFINED;
            request.publish = false;
            request.extract = true;
            request.domain = user.getUsecaseContext().getEffectiveDomain().name;
            request.effectivePackage = packageQName;
            request.optionalParameters = null;
            request.label = new string[] { "instance" };

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent start_content = new StringContent(JSONMarshaller.marshall<synchronizeRequest>(request), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(rioda_address + "/generic-application/models/synchronize", start_content);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            // Unlike pushpull, the body is parsed unconditionally, so an empty reply throws
            // instead of returning null.
            JObject responseJson = JObject.Parse(responseStr);
            JObject syncResponse = (JObject)responseJson.GetValue("syncResponse");
            if(syncResponse == null) // it means that http is disabled upstream and answer comes from websocket
            {
                syncResponse = (JObject)responseJson.GetValue("Item");
            }
            JObject extractSyncModelResponse = (JObject) syncResponse.GetValue("extractSyncModelResponse");

            JObject jsonModel = (JObject)extractSyncModelResponse.GetValue("genericModel");
            genericModel dotnetModel = PatchModelHelper.convertAndPatchGenericModel(jsonModel);

            Console.Write(dotnetModel);
            return dotnetModel;
        }

        /// <summary>
        /// Sends the query as a URL-escaped query-string parameter of a GET, so spaces or
        /// ampersands in it reach the server intact, and reads the whole reply object as one
        /// generic model.
        /// </summary>
        public async Task<genericModel> query(string cypherQuery)
        {
            HTTPClientUtil.setHTTPHeader(client, user);

            HttpResponseMessage response = await client.GetAsync(rioda_address + "/generic-application/models/query?query=" + Uri.EscapeDataString(cypherQuery));
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            JObject json = JObject.Parse(responseStr);
            genericModel dotnetModel = PatchModelHelper.convertAndPatchGenericModel(json);

            Console.Write(dotnetModel);
            return dotnetModel;
        }

        public async Task<node> getNodeById(string id)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            // The id is wrapped in a getNode request object and sent as JSON in a POST body.
            getNode getNode = new getNode();
            getNode.id = id;

            // JSON data to be sent as POST request
            StringContent start_content = new StringContent(JSONMarshaller.marshall<getNode>(getNode), Encoding.UTF8, "application/json");
            
            HttpResponseMessage response = await client.PostAsync(rioda_address + "/generic-application/core/nodes/getNode", start_content);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            JObject j = JObject.Parse(responseStr);
            // Yields null when the reply has no "node" property or it is not a JSON object, so an
            // absent node is told apart from a failed request, which throws.
            if (j.GetValue("node") is JObject j2)
            {
                var result = PatchModelHelper.convertAndPatchNode(j2);
                Console.Write(result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Mirrors getNodeById for edges: posts a getEdge body and yields null unless the reply's
        /// "edge" property is a JSON object.
        /// </summary>
        public async Task<edge> getEdgeById(string id)
        {
            HTTPClientUtil.setHTTPHeader(client, user);
            getEdge getEdge = new getEdge();
            getEdge.id = id;

            // JSON data to be sent as POST request
            StringContent start_content = new StringContent(JSONMarshaller.marshall<getEdge>(getEdge), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(rioda_address + "/generic-application/core/edges/getEdge", start_content);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }

            JObject j = JObject.Parse(responseStr);
            if (j.GetValue("edge") is JObject j2)
            {
                var result = PatchModelHelper.convertAndPatchEdge(j2);
                Console.Write(result);
                return result;
            }
            return null;
        }

        public async Task<node> removeNodeById(string id)
        {
            HTTPClientUtil.setHTTPHeader(client, user);

            // The id is appended as the last path segment of a DELETE; unlike the lookups, the
            // whole reply object is read as the removed node.
            HttpResponseMessage response = await client.DeleteAsync(rioda_address + "/generic-application/core/nodes/" + id);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            JObject j = JObject.Parse(responseStr);
            var result = PatchModelHelper.convertAndPatchNode(j);
            Console.Write(result);
            return result;
        }

        /// <summary>
        /// Same as removeNodeById but against the edges path, with the reply read as the removed
        /// edge.
        /// </summary>
        public async Task<edge> removeEdgeById(string id)
        {
            HTTPClientUtil.setHTTPHeader(client, user);

            HttpResponseMessage response = await client.DeleteAsync(rioda_address + "/generic-application/core/edges/" + id);
            string responseStr = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseStr);
            }
            JObject j = JObject.Parse(responseStr);
            var result = PatchModelHelper.convertAndPatchEdge(j);
            Console.Write(result);
            return result;
        }
    }
}
