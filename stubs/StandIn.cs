// Stand-in for the GIND servers: the in-memory state, the web host and the websocket channels they share.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace gind_stand_in
{
    public partial class StandIn
    {
        private const string CORE = "{http://fr.ixvitor.evremex/core-model}";

        private WebApplication app;
        private JsonObject data;
        private Dictionary<string, List<Channel>> channels = new Dictionary<string, List<Channel>>();

        private class Channel
        {
            public WebSocket socket;
            public Task last = Task.CompletedTask;
        }

        public StandIn(int riodaPort, int riosePort, int rioxoPort, int riotaPort)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            app = builder.Build();
            foreach (int port in new[] { riodaPort, riosePort, rioxoPort, riotaPort })
            {
                app.Urls.Add("http://localhost:" + port);
            }
            app.Use(async (ctx, next) =>
            {
                string authorization = ctx.Request.Headers.Authorization;
                if (authorization != null && !data["accounts"].AsArray().Any(a => authorization == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)a))))
                {
                    ctx.Response.StatusCode = 401;
                    return;
                }
                await next();
            });
            app.UseWebSockets();
            mapRioda(app.MapGroup("/r-ioda").RequireHost("*:" + riodaPort));
            mapRiose(app.MapGroup("/r-iose").RequireHost("*:" + riosePort));
            mapRioxo(app.MapGroup("/r-ioxo").RequireHost("*:" + rioxoPort));
            mapChannels(app.MapGroup("/ws/pubsub").RequireHost("*:" + rioxoPort));
            mapRiota(app.MapGroup("/r-iota").RequireHost("*:" + riotaPort));
        }

        public Task start()
        {
            return app.StartAsync();
        }

        public Task waitForShutdown()
        {
            return app.WaitForShutdownAsync();
        }

        public Task stop()
        {
            return app.StopAsync();
        }

        public int listeners(string channel)
        {
            lock (channels)
            {
                return channels.TryGetValue(channel, out List<Channel> list) ? list.Count : 0;
            }
        }

        private void mapChannels(RouteGroupBuilder ws)
        {
            ws.Map("/rioxo/process_instance/{id}", (HttpContext ctx, string id) => listen(ctx, "rioxo/process_instance/" + id));
            ws.Map("/rioxo/{userId}", (HttpContext ctx, string userId) => listen(ctx, "rioxo/" + userId));
            ws.Map("/models", (HttpContext ctx) => listen(ctx, "models"));
        }

        private async Task listen(HttpContext ctx, string name)
        {
            if (!ctx.WebSockets.IsWebSocketRequest)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            Channel channel = new Channel { socket = await ctx.WebSockets.AcceptWebSocketAsync() };
            lock (channels)
            {
                if (!channels.ContainsKey(name))
                {
                    channels[name] = new List<Channel>();
                }
                channels[name].Add(channel);
            }
            byte[] buffer = new byte[1024];
            try
            {
                while (channel.socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await channel.socket.ReceiveAsync(buffer, app.Lifetime.ApplicationStopping);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await channel.socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    }
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
            {
            }
            lock (channels)
            {
                channels[name].Remove(channel);
            }
        }

        private void publish(string name, string eventName, JsonNode payload)
        {
            JsonObject ev = new JsonObject { ["event"] = new JsonObject { [eventName] = payload.DeepClone() } };
            JsonObject content = new JsonObject { ["getResult"] = new JsonObject { ["jsonResult"] = ev.ToJsonString() } };
            byte[] frame = Encoding.UTF8.GetBytes(new JsonObject { ["content"] = content.ToJsonString() }.ToJsonString());
            lock (channels)
            {
                if (!channels.TryGetValue(name, out List<Channel> list))
                {
                    return;
                }
                foreach (Channel channel in list)
                {
                    channel.last = channel.last.ContinueWith(_ => channel.socket.SendAsync(frame, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
                }
            }
        }

        private static async Task<JsonNode> body(HttpRequest http)
        {
            using (StreamReader reader = new StreamReader(http.Body))
            {
                return JsonNode.Parse(await reader.ReadToEndAsync());
            }
        }

        private static IResult json(JsonNode node)
        {
            return Results.Text(node.ToJsonString(), "application/json");
        }

        private static string newId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static JsonObject property(string name, string value)
        {
            return new JsonObject { ["name"] = name, ["value"] = value };
        }

        private static string propertyValue(JsonNode element, string name)
        {
            foreach (JsonNode p in element["property"]?.AsArray() ?? new JsonArray())
            {
                if ((string)p["name"] == name)
                {
                    return (string)p["value"];
                }
            }
            return null;
        }
    }
}
