/*
 * Handles websocket messages registered under "cancel". Run unwraps the getResult payload's
 * jsonResult and takes the event's child named by MethodNamePath. It unmarshalls that child as a
 * cancel and hands it to the abstract onCancel.
 */
using fr_ixvitor_gind_websocket;
using belsaza;
using obtaza_app;
using ralnovik_websocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using fr_ixvitor_evremex_model;

namespace obtaza_listeners
{
    public abstract class WSockProcessCancelFunction : AppWSockUserFunction
    {
        public WSockProcessCancelFunction() : base("cancel")
        {
        }

        public abstract void onCancel(fr_ixvitor_evremex_model.cancel cancel);

        public override void Run(message message)
        {
            JObject jsonResult = JObject.Parse(JSONMarshaller.unmarshall<fr_ixvitor_gind_websocket.getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult);
            fr_ixvitor_evremex_model.cancel c = JSONMarshaller.unmarshall<fr_ixvitor_evremex_model.cancel>(((JObject)JObject.Parse(((JObject)jsonResult["event"]).ToString())[this.MethodNamePath]).ToString());
            this.onCancel(c);
        }
    }
}
