/*
 * Handles websocket messages registered under "sendASyncResponse". The message content's getResult
 * holds a jsonResult string. That string's event child named by MethodNamePath is unmarshalled
 * into a sendASyncResponse. The result goes to onReceiveProcessResponse, which subclasses
 * implement.
 */
using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using belsaza;
using obtaza_app;
using ralnovik_websocket;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace obtaza_listeners
{
    // Called when receiving a completed message from server
    public abstract class WSockProcessResponseFunction : AppWSockUserFunction
    {
        public WSockProcessResponseFunction() : base("sendASyncResponse")
        {
        }

        public abstract void onReceiveProcessResponse(sendASyncResponse response);

        public override void Run(message message)
        {
            JObject jsonResult = JObject.Parse(JSONMarshaller.unmarshall<fr_ixvitor_gind_websocket.getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult);
            fr_ixvitor_evremex_model.sendASyncResponse r = JSONMarshaller.unmarshall<fr_ixvitor_evremex_model.sendASyncResponse>(((JObject)JObject.Parse(((JObject)jsonResult["event"]).ToString())[this.MethodNamePath]).ToString());
            this.onReceiveProcessResponse(r);
        }
    }
}
