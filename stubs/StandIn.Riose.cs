// Stand-in for the GIND r-iose server: event producer agents for data sources, and their JSON connector.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace gind_stand_in
{
    public partial class StandIn
    {
        private Dictionary<string, JsonObject> agents = new Dictionary<string, JsonObject>();
        private Dictionary<string, List<JsonNode>> sensorEvents = new Dictionary<string, List<JsonNode>>();

        private void mapRiose(RouteGroupBuilder riose)
        {
            riose.MapGet("/eventProducerAgent/getInformations", () =>
            {
                lock (agents)
                {
                    return json(new JsonObject { ["agentHandler"] = new JsonArray(agents.Values.Select(a => a.DeepClone()).ToArray()) });
                }
            });
            riose.MapPost("/eventProducerAgent/createEventProducer", async (HttpRequest http) =>
            {
                JsonNode request = await body(http);
                JsonObject node = asServerNode(request["dataSourceModel"]["node"].DeepClone().AsObject());
                string agentId = newId();
                string url = http.Host + "/r-iose/eventProducerAgent/agents/" + agentId;
                JsonObject agent = new JsonObject
                {
                    ["dataSourceModel"] = new JsonObject { ["node"] = node },
                    ["status"] = "SUCCESS",
                    ["internalUrl"] = "http://" + url
                };
                if ((string)request["mode"] == "REAL")
                {
                    agent["externalUrl"] = url + "/events";
                }
                lock (agents)
                {
                    foreach (string old in agents.Where(a => (string)a.Value["dataSourceModel"]["node"]["id"] == (string)node["id"]).Select(a => a.Key).ToList())
                    {
                        agents.Remove(old);
                    }
                    agents[agentId] = agent;
                    return json(new JsonObject { ["agentHandler"] = agent.DeepClone() });
                }
            });
            riose.MapPost("/eventProducerAgent/stopEventProducer", async (HttpRequest http) =>
            {
                string url = (string)(await body(http))["url"];
                lock (agents)
                {
                    JsonObject agent = agents.Values.FirstOrDefault(a => (string)a["internalUrl"] == url);
                    if (agent == null)
                    {
                        return Results.NotFound("Unknown agent: " + url);
                    }
                    agent["status"] = "CLOSED";
                    return json(new JsonObject { ["agentHandler"] = agent.DeepClone() });
                }
            });
            riose.MapPost("/eventProducerAgent/agents/{agentId}/events", async (HttpRequest http, string agentId) =>
            {
                JsonNode sensorEvent = await body(http);
                string sensorId = (string)sensorEvent["sensorId"];
                lock (agents)
                {
                    if (!agents.TryGetValue(agentId, out JsonObject agent) || (string)agent["status"] != "SUCCESS")
                    {
                        return Results.NotFound("No running agent: " + agentId);
                    }
                    if (!sensorEvents.ContainsKey(sensorId))
                    {
                        sensorEvents[sensorId] = new List<JsonNode>();
                    }
                    sensorEvents[sensorId].Add(sensorEvent);
                    return json(new JsonObject { ["sensorId"] = sensorId, ["numberOfEvents"] = sensorEvents[sensorId].Count });
                }
            });
        }
    }
}
