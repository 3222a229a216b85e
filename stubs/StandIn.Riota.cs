// Stand-in for the GIND r-iota server: a plain detection that scores a process instance by its completed exchanges.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System.Linq;
using System.Text.Json.Nodes;

namespace gind_stand_in
{
    public partial class StandIn
    {
        private void mapRiota(RouteGroupBuilder riota)
        {
            riota.MapPost("/r-iota/detection/detect", async (HttpRequest http) =>
            {
                JsonNode request = await body(http);
                string processInstanceId = (string)request["processInstanceId"];
                JsonObject report = new JsonObject { ["name"] = (string)request["detectionGeneratorInstance"]["name"], ["analyticDetectionReport"] = null, ["error"] = null };
                lock (instances)
                {
                    if (processInstanceId == null || !instances.TryGetValue(processInstanceId, out Instance instance))
                    {
                        report["error"] = "Unknown process instance: " + processInstanceId;
                    }
                    else
                    {
                        JsonObject[] exchanges = { instance.exchange };
                        int completed = exchanges.Count(e => e["out"] != null);
                        report["analyticDetectionReport"] = new JsonObject
                        {
                            ["score"] = (double)completed / exchanges.Length,
                            ["description"] = completed + " of " + exchanges.Length + " exchanges completed"
                        };
                    }
                }
                return json(new JsonObject { ["detectionReports"] = new JsonObject { ["detectionReport"] = new JsonArray(report) } });
            });
        }
    }
}
