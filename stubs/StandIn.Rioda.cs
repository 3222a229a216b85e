// Stand-in for the GIND r-ioda server: use cases and projects, the model store, process deduction and supervision.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace gind_stand_in
{
    public partial class StandIn
    {
        private Dictionary<string, JsonObject> projects = new Dictionary<string, JsonObject>();
        private Dictionary<string, JsonObject> nodes = new Dictionary<string, JsonObject>();
        private Dictionary<string, JsonObject> edges = new Dictionary<string, JsonObject>();

        private void mapRioda(RouteGroupBuilder rioda)
        {
            rioda.MapGet("/generic-application/context/applicationContext", () =>
            {
                JsonArray usecases = new JsonArray();
                foreach (JsonNode usecase in data["usecases"].AsArray())
                {
                    usecases.Add(new JsonObject { ["name"] = (string)usecase["name"] });
                }
                return json(new JsonObject { ["usecases"] = usecases });
            });
            rioda.MapPost("/r-ioga/projects/loadProjectFromUsecase", async (HttpRequest http) =>
            {
                string name = (string)(await body(http))["name"];
                if (findUsecase(name) == null)
                {
                    return Results.NotFound("Unknown use case: " + name);
                }
                JsonObject project = new JsonObject
                {
                    ["id"] = newId(),
                    ["type"] = "{http://fr.ixvitor.evremex/collaborative-model}Project",
                    ["property"] = new JsonArray(property("name", name), property("mode", "Real"))
                };
                lock (projects)
                {
                    projects[name] = project;
                }
                return json(new JsonObject { ["projectId"] = (string)project["id"] });
            });
            rioda.MapGet("/r-ioga/projects/getProjectByNameInCollaboration", (string projectName, string collaborationName) =>
            {
                lock (projects)
                {
                    return projects.TryGetValue(projectName, out JsonObject project) ? json(project) : Results.NoContent();
                }
            });
            rioda.MapGet("/r-ioga/projects/findEffectiveDomainByProjectId", (string projectId) =>
            {
                JsonObject project = findProject(projectId);
                if (project == null)
                {
                    return Results.NotFound("Unknown project: " + projectId);
                }
                return json(findUsecase(propertyValue(project, "name"))["effectiveDomain"].DeepClone());
            });
            rioda.MapPut("/r-ioga/projects/projects", async (HttpRequest http) =>
            {
                JsonObject project = (await body(http)).AsObject();
                lock (projects)
                {
                    if (findProject((string)project["id"]) == null)
                    {
                        return Results.NotFound("Unknown project: " + project["id"]);
                    }
                    projects[propertyValue(project, "name")] = project;
                }
                return json(project);
            });
            rioda.MapPost("/generic-application/models/synchronize", async (HttpRequest http) => json(synchronize((await body(http)).AsObject())));
            rioda.MapGet("/generic-application/models/query", (string query) =>
            {
                Match match = Regex.Match(query, @"^\s*MATCH\s*\(\s*(\w+)\s*:\s*(\w+)\s*(?:\{\s*name\s*:\s*'([^']*)'\s*\})?\s*\)\s*RETURN\s+(\w+)\s*$", RegexOptions.IgnoreCase);
                if (!match.Success || match.Groups[1].Value != match.Groups[4].Value)
                {
                    return Results.BadRequest("Only 'MATCH (n:Type) RETURN n' or 'MATCH (n:Type {name: 'a name'}) RETURN n' is understood by the stand-in: " + query);
                }
                return json(new JsonObject { ["node"] = select(nodes, n => localName((string)n["type"]) == match.Groups[2].Value
                    && (!match.Groups[3].Success || propertyValue(n, "name") == match.Groups[3].Value)) });
            });
            rioda.MapPost("/generic-application/core/nodes/findNodesByTypesAndOrProperties", async (HttpRequest http) =>
            {
                JsonNode request = await body(http);
                List<string> types = request["types"].AsArray().Select(t => qname((string)t)).ToList();
                JsonArray properties = request["properties"].AsArray();
                string status = (string)request["status"];
                return json(select(nodes, n => types.Contains(qname((string)n["type"]))
                    && properties.All(p => propertyValue(n, (string)p["name"]) == (string)p["value"])
                    && (status == "UNDEFINED" || (n["status"]?.AsArray().Any(s => (string)s == status) ?? false))));
            });
            rioda.MapPost("/generic-application/core/nodes/getNode", async (HttpRequest http) => find(nodes, (string)(await body(http))["id"], "node", false));
            rioda.MapPost("/generic-application/core/edges/getEdge", async (HttpRequest http) => find(edges, (string)(await body(http))["id"], "edge", false));
            rioda.MapDelete("/generic-application/core/nodes/{id}", (string id) => find(nodes, id, null, true));
            rioda.MapDelete("/generic-application/core/edges/{id}", (string id) => find(edges, id, null, true));
            rioda.MapPost("/r-ioga/processDeduction/deduceProcess", async (HttpRequest http) => json(deduce(await body(http))));
            mapSupervision(rioda);
        }

        private JsonNode findUsecase(string name)
        {
            return data["usecases"].AsArray().FirstOrDefault(u => (string)u["name"] == name);
        }

        private JsonObject findProject(string id)
        {
            lock (projects)
            {
                return projects.Values.FirstOrDefault(p => (string)p["id"] == id);
            }
        }

        private JsonObject synchronize(JsonObject request)
        {
            if ((bool)request["publish"])
            {
                JsonNode model = JsonNode.Parse((string)request["jsonModel"]);
                model = model["genericModel"] ?? model;
                foreach (JsonNode node in model["node"]?.AsArray() ?? new JsonArray())
                {
                    JsonObject stored = asServerNode(node.DeepClone().AsObject());
                    stored["status"] = new JsonArray("PERSISTED");
                    bool known;
                    lock (nodes)
                    {
                        known = nodes.ContainsKey((string)stored["id"]);
                        nodes[(string)stored["id"]] = stored;
                    }
                    publish("models", known ? "updateNodeEvent" : "addNodeEvent", new JsonObject { ["node"] = stored.DeepClone() });
                }
                foreach (JsonNode edge in model["edge"]?.AsArray() ?? new JsonArray())
                {
                    JsonObject stored = wrap(edge.DeepClone().AsObject(), "modeling", "itemView");
                    lock (nodes)
                    {
                        edges[(string)stored["id"]] = stored;
                    }
                }
            }
            JsonObject response = new JsonObject();
            if ((bool)request["extract"])
            {
                JsonObject model = new JsonObject { ["node"] = select(nodes, n => true), ["edge"] = select(edges, e => true) };
                response["syncResponse"] = new JsonObject { ["extractSyncModelResponse"] = new JsonObject { ["genericModel"] = model } };
            }
            return response;
        }

        private IResult find(Dictionary<string, JsonObject> store, string id, string wrapper, bool remove)
        {
            JsonObject element;
            lock (nodes)
            {
                if (!store.TryGetValue(id, out element))
                {
                    return Results.NotFound("Unknown id: " + id);
                }
                if (remove)
                {
                    store.Remove(id);
                }
            }
            if (remove && store == nodes)
            {
                publish("models", "removeNodeEvent", new JsonObject { ["node"] = element.DeepClone() });
            }
            return json(wrapper == null ? element.DeepClone() : new JsonObject { [wrapper] = element.DeepClone() });
        }

        private JsonArray select(Dictionary<string, JsonObject> store, Func<JsonObject, bool> filter)
        {
            lock (nodes)
            {
                return new JsonArray(store.Values.Where(filter).Select(e => e.DeepClone()).ToArray());
            }
        }

        private static JsonObject asServerNode(JsonObject node)
        {
            return wrap(wrap(wrap(node, "modeling", "itemView"), "geolocation", "itemView"), "brokenEdges", "brokenEdge");
        }

        private static JsonObject wrap(JsonObject element, string key, string itemKey)
        {
            if (element[key] is JsonArray items)
            {
                element[key] = new JsonObject { [itemKey] = items.DeepClone() };
            }
            return element;
        }

        private static string qname(string value)
        {
            return value.StartsWith("{}") ? value.Substring(2) : value;
        }

        private static string localName(string value)
        {
            return value == null ? null : value.Substring(value.LastIndexOf('}') + 1);
        }

        private JsonObject deduce(JsonNode request)
        {
            JsonNode generator = JsonNode.Parse((string)request["processGeneratorInstance"]);
            JsonNode specificInputs = JsonNode.Parse((string)request["specificInputData"]);
            JsonNode objectivesOrder = specificInputs["satisfactionProperties"]?.AsArray().FirstOrDefault(p => (string)p["name"] == "objectivesOrder");
            JsonArray objectives = objectivesOrder == null ? new JsonArray() : JsonNode.Parse((string)objectivesOrder["value"]).AsArray();
            JsonObject report = new JsonObject { ["name"] = (string)generator["name"] };
            if (objectives.Count == 0)
            {
                report["error"] = "No objective to satisfy";
                return new JsonObject { ["report"] = new JsonArray(report) };
            }
            string processId = newId();
            JsonArray processNodes = new JsonArray(new JsonObject
            {
                ["id"] = processId,
                ["type"] = CORE + "Process",
                ["property"] = new JsonArray(property("name", "process-" + processId.Substring(0, 8)))
            });
            foreach (JsonNode objective in objectives)
            {
                processNodes.Add(new JsonObject
                {
                    ["id"] = newId(),
                    ["type"] = CORE + "Task",
                    ["property"] = new JsonArray(property("name", propertyValue(objective, "name")))
                });
            }
            report["result"] = new JsonObject
            {
                ["genericModel"] = new JsonObject { ["node"] = processNodes, ["edge"] = new JsonArray() },
                ["analyticReport"] = new JsonObject { ["description"] = objectives.Count + " tasks deduced from " + objectives.Count + " objectives" }
            };
            return new JsonObject { ["report"] = new JsonArray(report) };
        }
    }
}
