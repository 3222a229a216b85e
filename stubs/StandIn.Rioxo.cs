// Stand-in for the GIND r-ioxo server: the users' to-do lists, process deployment, and a plain process engine
// whose instances hand one task to the users, end when it is done, and report each change of their status.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml;

namespace gind_stand_in
{
    public partial class StandIn
    {
        private const string DEFAULT_PROCESS = "http://www.ixvitor.evremex.fr/DefaultProcess/";
        private const string SOAP_ENVELOPE = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly HttpClient notifier = new HttpClient();

        private Dictionary<string, string> callbacks = new Dictionary<string, string>();
        private Dictionary<string, List<JsonObject>> todoLists = new Dictionary<string, List<JsonObject>>();
        private Dictionary<string, JsonObject> deployed = new Dictionary<string, JsonObject>();
        private Dictionary<string, Instance> instances = new Dictionary<string, Instance>();

        private class Instance
        {
            public string id;
            public JsonObject exchange;
            public JsonObject task;
            public List<string> users;
        }

        private void mapRioxo(RouteGroupBuilder rioxo)
        {
            rioxo.MapPost("/connector/todolist/getUsers", () => json(new JsonObject { ["user"] = data["users"].DeepClone() }));
            rioxo.MapPost("/connector/todolist/login", async (HttpRequest http) => userCall(await body(http), r =>
            {
                callbacks[(string)r["userId"]] = (string)r["callbackAddress"];
                return new JsonObject();
            }));
            rioxo.MapPost("/connector/todolist/logout", async (HttpRequest http) => userCall(await body(http), r =>
            {
                callbacks.Remove((string)r["userId"]);
                return new JsonObject();
            }));
            rioxo.MapPost("/connector/todolist/getTasks", async (HttpRequest http) => userCall(await body(http), r =>
            {
                JsonArray tasks = new JsonArray();
                foreach (JsonObject task in todoList((string)r["userId"]))
                {
                    tasks.Add(new JsonObject { ["task"] = new JsonObject { ["taskId"] = (string)task["taskId"] }, ["status"] = (string)task["status"] });
                }
                return new JsonObject { ["taskWithStatus"] = tasks };
            }));
            rioxo.MapPost("/connector/todolist/updateTask", async (HttpRequest http) => updateTask(await body(http)));
            rioxo.MapPost("/r-ioxo/process/deploy", async (HttpRequest http) =>
            {
                JsonObject process = (await body(http)).AsObject();
                string name = (string)process["name"];
                lock (instances)
                {
                    deployed[name] = process;
                }
                return json(new JsonObject
                {
                    ["serviceQName"] = "{" + DEFAULT_PROCESS + "}" + name,
                    ["endpointAddress"] = endpoint(http.Host.ToString(), name)
                });
            });
            rioxo.MapPost("/r-ioxo/process/undeploy", async (HttpRequest http) =>
            {
                string name = (string)(await body(http))["name"];
                lock (instances)
                {
                    return deployed.Remove(name) ? json(new JsonObject()) : Results.NotFound("Unknown process: " + name);
                }
            });
            rioxo.MapPost("/r-ioxo/process/subscribeExchangesByInstance/", async (HttpRequest http) =>
                instanceCall((string)(await body(http))["processInstanceId"], instance => new JsonObject()));
            rioxo.MapPost("/services/{name}", async (HttpContext ctx, string name) =>
            {
                string response;
                try
                {
                    response = "<r:runASyncResponse xmlns:r=\"" + DEFAULT_PROCESS + "\"><r:instanceId>" + runASync(name, await new StreamReader(ctx.Request.Body).ReadToEndAsync(), ctx.Request.Host.ToString()) + "</r:instanceId></r:runASyncResponse>";
                }
                catch (Exception e)
                {
                    ctx.Response.StatusCode = 500;
                    response = "<soapenv:Fault><faultcode>soapenv:Server</faultcode><faultstring>" + SecurityElement.Escape(e.Message) + "</faultstring></soapenv:Fault>";
                }
                return Results.Text(soapEnvelope(response), "text/xml; charset=utf-8");
            });
        }

        private IResult userCall(JsonNode request, Func<JsonNode, JsonObject> call)
        {
            string userId = (string)request["userId"];
            if (!data["users"].AsArray().Any(u => (string)u["userId"] == userId))
            {
                return Results.NotFound("Unknown user: " + userId);
            }
            lock (instances)
            {
                return json(call(request));
            }
        }

        private List<JsonObject> todoList(string userId)
        {
            if (!todoLists.ContainsKey(userId))
            {
                todoLists[userId] = new List<JsonObject>();
            }
            return todoLists[userId];
        }

        private string runASync(string processName, string soapMessage, string host)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.LoadXml(soapMessage);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(envelope.NameTable);
            namespaces.AddNamespace("s", SOAP_ENVELOPE);
            namespaces.AddNamespace("p", DEFAULT_PROCESS);
            XmlNode request = envelope.SelectSingleNode("/s:Envelope/s:Body/p:runASync", namespaces);
            if (request == null)
            {
                throw new Exception("Unknown operation: runASync expected");
            }
            Func<string, string> header = name => envelope.SelectSingleNode("/s:Envelope/s:Header/*[local-name()='" + name + "']", namespaces)?.InnerText;
            string currentUser = (string)JsonNode.Parse(header("currentUser") ?? "{}")["user"]?["id"];
            bool onlyCurrentUser = string.Equals(header("onlyCurrentUser"), "true", StringComparison.OrdinalIgnoreCase);
            lock (instances)
            {
                if (!deployed.ContainsKey(processName))
                {
                    throw new Exception("Process not deployed: " + processName);
                }
                Instance instance = new Instance { id = newId(), task = new JsonObject { ["taskId"] = newId(), ["status"] = "TODO" } };
                instance.users = data["users"].AsArray().Select(u => (string)u["userId"]).Where(u => !onlyCurrentUser || u == currentUser).ToList();
                instance.exchange = new JsonObject
                {
                    ["id"] = newId(),
                    ["exchangeId"] = newId(),
                    ["processInstanceId"] = instance.id,
                    ["processQName"] = "{" + DEFAULT_PROCESS + "}" + processName,
                    ["collaborationName"] = request.SelectSingleNode("p:collaborationName", namespaces)?.InnerText,
                    ["knowledgeSpaceName"] = request.SelectSingleNode("p:knowledgeSpaceName", namespaces)?.InnerText,
                    ["taskName"] = processName,
                    ["taskId"] = (string)instance.task["taskId"],
                    ["processStatus"] = "RUNNING",
                    ["address"] = endpoint(host, processName),
                    ["pattern"] = "INOUT",
                    ["startDate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["in"] = request.SelectSingleNode("p:runSync/p:inputData", namespaces)?.InnerXml ?? ""
                };
                instances[instance.id] = instance;
                foreach (string user in instance.users)
                {
                    todoList(user).Add(instance.task);
                    publish("rioxo/" + user, "toDo", new JsonObject { ["userId"] = user, ["task"] = new JsonObject { ["taskId"] = (string)instance.task["taskId"] } });
                }
                progress(instance);
                return instance.id;
            }
        }

        private IResult updateTask(JsonNode request)
        {
            string userId = (string)request["userId"];
            string taskId = (string)request["task"]["taskId"];
            lock (instances)
            {
                JsonObject task = todoList(userId).FirstOrDefault(t => (string)t["taskId"] == taskId);
                if (task == null)
                {
                    return Results.NotFound("Unknown task " + taskId + " for user " + userId);
                }
                task["status"] = (string)request["status"];
                Instance instance = instances.Values.FirstOrDefault(i => i.task == task);
                if ((string)task["status"] == "DONE" && instance != null && (string)instance.exchange["processStatus"] == "RUNNING")
                {
                    string output = "done by " + userId;
                    instance.exchange["out"] = output;
                    instance.exchange["endDate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    changeStatus(instance, "ENDED", "sendASyncResponse", new JsonObject { ["processInstanceId"] = instance.id, ["output"] = output });
                }
                return json(new JsonObject());
            }
        }

        private void mapSupervision(RouteGroupBuilder rioda)
        {
            rioda.MapPost("/r-ioga/process/supervise", async (HttpRequest http) =>
            {
                JsonArray ids = (await body(http)).AsArray();
                lock (instances)
                {
                    string unknown = ids.Select(i => (string)i).FirstOrDefault(i => !instances.ContainsKey(i));
                    return unknown == null ? json(new JsonObject()) : Results.NotFound("Unknown process instance: " + unknown);
                }
            });
            rioda.MapGet("/r-ioga/process/exchangesByInstance/{id}", (string id) =>
                instanceCall(id, instance => new JsonObject { ["exchange"] = new JsonArray(instance.exchange.DeepClone()) }));
            rioda.MapGet("/r-ioga/process/pauseOrchestration/{id}", (string id) => instanceCall(id, instance => changeStatus(instance, "PAUSED", null, null)));
            rioda.MapGet("/r-ioga/process/resumeOrchestration/{id}", (string id) => instanceCall(id, instance => changeStatus(instance, "RUNNING", null, null)));
            rioda.MapGet("/r-ioga/process/cancelOrchestration/{id}", (string id) => instanceCall(id, instance =>
                changeStatus(instance, "CANCELLED", "cancel", new JsonObject { ["processInstanceId"] = instance.id })));
            rioda.MapDelete("/r-ioga/process/deleteOrchestration/{id}", (string id) => instanceCall(id, instance =>
            {
                instances.Remove(id);
                return new JsonObject();
            }));
        }

        private IResult instanceCall(string id, Func<Instance, JsonObject> call)
        {
            lock (instances)
            {
                if (id == null || !instances.TryGetValue(id, out Instance instance))
                {
                    return Results.NotFound("Unknown process instance: " + id);
                }
                return json(call(instance));
            }
        }

        private JsonObject changeStatus(Instance instance, string status, string eventName, JsonObject userEvent)
        {
            instance.exchange["processStatus"] = status;
            if (eventName != null)
            {
                foreach (string user in instance.users)
                {
                    publish("rioxo/" + user, eventName, userEvent);
                }
            }
            progress(instance);
            return new JsonObject();
        }

        private void progress(Instance instance)
        {
            string status = (string)instance.exchange["processStatus"];
            publish("rioxo/process_instance/" + instance.id, "monitoringProcessInstanceProgressionEvent",
                new JsonObject { ["processInstanceId"] = instance.id, ["processStatus"] = status });
            string notify = soapEnvelope("<wsnt:Notify xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\"><wsnt:NotificationMessage><wsnt:Message>"
                + "<e:monitoringProcessInstanceProgressionEvent xmlns:e=\"http://www.ixvitor.evremex.fr/EventType\"><e:monitoringInstanceProgression>"
                + "<e:processInstanceId>" + instance.id + "</e:processInstanceId><e:processStatus>" + status + "</e:processStatus>"
                + "</e:monitoringInstanceProgression></e:monitoringProcessInstanceProgressionEvent></wsnt:Message></wsnt:NotificationMessage></wsnt:Notify>");
            foreach (string user in instance.users)
            {
                if (callbacks.TryGetValue(user, out string callback) && callback != null)
                {
                    _ = notifyAsync(callback, notify);
                }
            }
        }

        private static async Task notifyAsync(string callback, string notify)
        {
            try
            {
                await notifier.PostAsync(callback, new StringContent(notify, Encoding.UTF8, "text/xml"));
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("WS-Notify to " + callback + " failed: " + e.Message);
            }
        }

        private static string endpoint(string host, string processName)
        {
            return "http://" + host + "/r-ioxo/services/" + Uri.EscapeDataString(processName);
        }

        private static string soapEnvelope(string body)
        {
            return "<soapenv:Envelope xmlns:soapenv=\"" + SOAP_ENVELOPE + "\"><soapenv:Header/><soapenv:Body>" + body + "</soapenv:Body></soapenv:Envelope>";
        }
    }
}
