/*
 * Keeps a WebSocket client connection open and hands each incoming JSON message to the
 * WSockFunction handlers it matches. startAsync connects and starts an unawaited receive loop that
 * joins message parts and calls dispatch; stop closes and disposes the socket, which ends that
 * loop.
 */
using belsaza;
using fr_ixvitor_gind_websocket;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ralnovik_websocket
{
    public class WSockListenerManager
    {
        private String wsAddress;
        /// <summary>
        /// Locked on itself because addFunction and dispatch can run on different threads; the
        /// constructor copies the caller's list.
        /// </summary>
        private List<WSockFunction> functions = new List<WSockFunction>();
        private ClientWebSocket socket;
        private CancellationTokenSource cancellation;

        public WSockListenerManager(String wsAddress, List<WSockFunction> functions)
        {
            this.wsAddress = wsAddress;
            if (functions != null)
            {
                this.functions.AddRange(functions);
            }
        }

        public void addFunction(WSockFunction function)
        {
            lock (functions)
            {
                functions.Add(function);
            }
        }

        public async Task startAsync()
        {
            socket = new ClientWebSocket();
            cancellation = new CancellationTokenSource();
            await socket.ConnectAsync(new Uri(wsAddress), cancellation.Token);
            // The loop gets the socket and token as arguments, so it keeps its own references
            // after stop clears the field.
            _ = Task.Run(() => receive(socket, cancellation.Token));
        }

        public void stop()
        {
            if (socket == null)
            {
                return;
            }
            try
            {
                if (socket.State == WebSocketState.Open)
                {
                    // Closes only the output side and waits at most 5 seconds without throwing on
                    // timeout; the cancel after it ends a pending receive.
                    socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "stop", CancellationToken.None).Wait(TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            cancellation.Cancel();
            socket.Dispose();
            socket = null;
        }

        private async Task receive(ClientWebSocket socket, CancellationToken token)
        {
            // A message longer than this buffer arrives in parts, e.g. 20000 bytes as 8192, 8192
            // and 3616, joined in frame until EndOfMessage.
            byte[] buffer = new byte[8192];
            try
            {
                while (socket.State == WebSocketState.Open && !token.IsCancellationRequested)
                {
                    using (MemoryStream frame = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                            frame.Write(buffer, 0, result.Count);
                        }
                        while (!result.EndOfMessage);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            return;
                        }
                        // A message that fails to parse or dispatch is printed and the loop moves
                        // on.
                        try
                        {
                            dispatch(JSONMarshaller.unmarshall<message>(Encoding.UTF8.GetString(frame.ToArray())));
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is WebSocketException || e is ObjectDisposedException)
            {
            }
        }

        private void dispatch(message message)
        {
            // content holds a getResult entry whose jsonResult is JSON text in its turn; a missing
            // getResult entry throws, and each key of event names handlers, matched
            // case-sensitively against MethodNamePath.
            JObject eventObject = (JObject)JObject.Parse(JSONMarshaller.unmarshall<getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult)["event"];
            List<WSockFunction> receivers;
            lock (functions)
            {
                // Handlers are copied under the lock and run outside it, each getting the whole
                // message; one that throws is printed and the rest still run.
                receivers = functions.FindAll(f => eventObject.ContainsKey(f.MethodNamePath));
            }
            foreach (WSockFunction function in receivers)
            {
                try
                {
                    function.Run(message);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
    }
}
