/*
 * Receives monitoring progression events two ways: a self-hosted HTTP endpoint that accepts SOAP
 * notifications, and a websocket function bound to the event name. Both unwrap the message into a
 * monitoringProcessInstanceProgressionEvent and pass it to an abstract handler that subclasses
 * implement. For the HTTP path, start opens the listener and launches a background thread running
 * run, and stop ends that loop.
 */
using fr_ixvitor_gind_websocket;
using belsaza;
using ralnovik;
using ralnovik_websocket;
using Newtonsoft.Json.Linq;
using fr_ixvitor_evremex_model;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace obtaza_listeners
{
    public abstract class MonitoringExchangeListener
    {
        private string serviceName;
        private HttpListener listener = new HttpListener();
        private int port = -1;
        private bool isStarted = false;
        public string callbackAddress { get; set; }

        public MonitoringExchangeListener(int port, string serviceName)
        {
            if (!HttpListener.IsSupported)
            {
                throw new Exception("Windows XP SP2 or Server 2003 is required to use the HttpListener class.");
            }
            this.port = port;
            this.serviceName = serviceName;
            // callbackAddress uses this machine's local IP, while the listener binds with a
            // wildcard host; both share the port and the service name as path.
            callbackAddress = "http://" + IPUtil.GetLocalIPAddress() + ":" + port + "/"+ this.serviceName + "/";
        }

        public bool isReady()
        {
            return isStarted;
        }

        public abstract void onReceiveMonitoringProcessInstanceProgressionEvent(monitoringProcessInstanceProgressionEvent mpipe);

        public void start()
        {
            // A second start while listening throws instead of launching another thread.
            if (listener.IsListening)
            {
                throw new InvalidOperationException("Server is currently running.");
            }
            listener.Prefixes.Clear();
            string prefixes = "http://*:" + port + "/"+this.serviceName+"/";
            listener.Prefixes.Clear();
            listener.Prefixes.Add(prefixes);
            try
            {
                listener.Start();
            } catch(HttpListenerException e)
            {
                // Error code 5 is turned into guidance about elevated rights or a URL reservation;
                // other listener errors propagate unchanged.
                if (e.ErrorCode == 5)
                {
                    throw new Exception("Impossible to create listener with address: '" + prefixes + "'\n" +
                        "Try to run application in administrative mode or set this command in shell (Change ${userName} by your windows account name): netsh http add urlacl url="+ prefixes + " user=${userName} \n", e);
                } else
                {
                    throw e;
                }
            }
            // isStarted is set before the thread starts, so run's loop condition already holds
            // when it begins.
            isStarted = true;
            Console.WriteLine("Listening...");
            Thread listenThread = new Thread(new ThreadStart(run));
            listenThread.Start();
        }

        public void run()
        {
            while (isStarted)
            {
                try
                {
                    // Blocks until a request arrives; stop makes this call fail, which the outer
                    // catch handles.
                    HttpListenerContext context = listener.GetContext();
                    string content;
                    using (Stream body = context.Request.InputStream)
                    {
                        using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
                        {
                            content = reader.ReadToEnd();
                        }
                    }

                    try
                    {
                        // The SOAP body must hold a Notify whose first notification message holds
                        // the event. Any failure in parsing or in the handler marks the reply 500
                        // instead of ending the loop.
                        Notify notify = XMLMarshaller.unmarshall<Notify>(SOAPSender.ParseSoapMsgAndGetBody(content).OuterXml);
                        monitoringProcessInstanceProgressionEvent mpipe = XMLMarshaller.unmarshall<monitoringProcessInstanceProgressionEvent>(notify.NotificationMessage[0].Message.OuterXml);
                        onReceiveMonitoringProcessInstanceProgressionEvent(mpipe);
                    }
                    catch (Exception)
                    {
                        context.Response.StatusCode = 500;
                    }
                    // Obtain a response object.
                    HttpListenerResponse response = context.Response;
                    // Construct a response.
                    string responseString = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Header /><soapenv:Body /></soapenv:Envelope >";
                    // The same empty SOAP envelope is written on success and failure; only the
                    // status code differs.
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                    // Get a response stream and write the response to it.
                    response.ContentLength64 = buffer.Length;
                    response.ContentType = "text/xml;charset=utf-8";
                    System.IO.Stream output = response.OutputStream;
                    output.Write(buffer, 0, buffer.Length);
                    // You must close the output stream.
                    output.Close();
                }
                catch (HttpListenerException httpListenerException)
                {
                    // After stop, the flag is false, the exception is swallowed and the loop
                    // exits; while running it is rethrown, which ends the thread.
                    if(isStarted == true)
                    {
                        throw httpListenerException;
                    }
                    // ignore exception, just stop the thread in this case    
                }
            }
        }

        public void stop()
        {
            // Clearing the flag before stopping the listener makes the resulting exception read as
            // a shutdown.
            isStarted = false;
            listener.Stop();
        }
    }

    public abstract class WSockMonitoringExchangeProgressionEvent : WSockFunction
    {
        public WSockMonitoringExchangeProgressionEvent() : base("monitoringProcessInstanceProgressionEvent")
        {
        }
        public abstract void onReceiveMonitoringProcessInstanceProgressionEvent(monitoringProcessInstanceProgressionEvent mpipe);

        public override void Run(message message)
        {
            // The message content's getResult holds a jsonResult string, which parses to an object
            // with an event. The event becomes the progression event. Its child named by
            // MethodNamePath is unmarshalled separately and assigned as
            // monitoringInstanceProgression.
            JObject jsonResult = JObject.Parse(JSONMarshaller.unmarshall<fr_ixvitor_gind_websocket.getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult);
            monitoringProcessInstanceProgressionEvent mpipe = JSONMarshaller.unmarshall<monitoringProcessInstanceProgressionEvent>(JObject.Parse(((JObject)jsonResult["event"]).ToString()).ToString());
            monitoringInstanceProgression m = JSONMarshaller.unmarshall<monitoringInstanceProgression>(((JObject)JObject.Parse(((JObject)jsonResult["event"]).ToString())[this.MethodNamePath]).ToString());
            mpipe.monitoringInstanceProgression = m;
            onReceiveMonitoringProcessInstanceProgressionEvent(mpipe);
        }
    }
}
