/*
 * Base websocket handler for addNodeEvent messages. Run reads the content's getResult jsonResult,
 * takes its event object, deserializes the addNodeEvent entry and passes it to onAddNodeEvent.
 */
using belsaza;
using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using ralnovik_websocket;
using Newtonsoft.Json.Linq;
using System;

namespace obtaza_listeners_models
{
    public abstract class WSockAddNodeEvent : WSockFunction
    {


        public abstract void onAddNodeEvent(addNodeEvent addNode);

        public WSockAddNodeEvent() : base("addNodeEvent") { }

        public override void Run(message message)
        {

            String eventOnNodeStr = JObject.Parse(JSONMarshaller
                                               .unmarshall<getResult>(JObject.Parse(message.content)["getResult"].ToString()).jsonResult)
                                        ["event"].ToString();

            // MethodNamePath is the addNodeEvent name given to the base constructor, so it selects
            // this handler's entry within the event object.
            String strEvent = JObject.Parse(eventOnNodeStr)[this.MethodNamePath].ToString();

            addNodeEvent addNodeEvent = JSONMarshaller.unmarshall<addNodeEvent>(strEvent);

            onAddNodeEvent(addNodeEvent);

        }
    }
}
