/*
 * Base websocket handler for updateNodeEvent messages. Run reads the content's getResult
 * jsonResult, takes its event object, deserializes the updateNodeEvent entry and hands it to
 * onUpdateNodeEvent.
 */
using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using belsaza;
using Newtonsoft.Json.Linq;
using ralnovik_websocket;
using System;

namespace obtaza_listeners_models
{
    public abstract class WSockUpdateNodeEvent : WSockFunction
    {

        public abstract void onUpdateNodeEvent(updateNodeEvent updateNode);

        public WSockUpdateNodeEvent() : base("updateNodeEvent") { }

        public override void Run(message message)
        {

            String eventOnNodeStr = JObject.Parse(JSONMarshaller
                                               .unmarshall<getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult)
                                        ["event"].ToString();

            // MethodNamePath is the updateNodeEvent name given to the base constructor, so it
            // selects this handler's entry within the event object.
            String strEvent = JObject.Parse(eventOnNodeStr)[this.MethodNamePath].ToString();

            updateNodeEvent updateNodeEvent = JSONMarshaller.unmarshall<updateNodeEvent>(strEvent);

            onUpdateNodeEvent(updateNodeEvent);

        }

    }
}
