/*
 * Base websocket handler for removeNodeEvent messages. Run reads the content's getResult
 * jsonResult, takes its event object, deserializes the removeNodeEvent entry and hands it to
 * onRemoveNodeEvent.
 */
using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using Newtonsoft.Json.Linq;
using belsaza;
using ralnovik_websocket;
using System;

namespace obtaza_listeners_models
{
    public abstract class WSockRemoveNodeEvent : WSockFunction
    {

        public abstract void onRemoveNodeEvent(removeNodeEvent removeNode);

        public WSockRemoveNodeEvent() : base("removeNodeEvent") { }

        public override void Run(message message)
        {

            String eventOnNodeStr = JObject.Parse(JSONMarshaller
                                               .unmarshall<getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult)
                                        ["event"].ToString();

            // MethodNamePath is the removeNodeEvent name given to the base constructor, so it
            // selects this handler's entry within the event object.
            String strEvent = JObject.Parse(eventOnNodeStr)[this.MethodNamePath].ToString();

            removeNodeEvent removeNodeEvent = JSONMarshaller.unmarshall<removeNodeEvent>(strEvent);

            onRemoveNodeEvent(removeNodeEvent);

        }



    }
}
