/*
 * Turns a JSON graph model into its typed form. Each node and edge object is converted in turn,
 * and edges first get a null "modeling" value written into the shared tree. The whole model is
 * unmarshalled last, so the result includes those edits.
 */
using fr_ixvitor_evremex_model;
using belsaza;
using Newtonsoft.Json.Linq;

namespace ralnovik
{
    public class PatchModelHelper
    {
        public static genericModel convertAndPatchGenericModel(JObject genericModel)
        {
            JArray nodes = (JArray)genericModel.GetValue("node");
            JArray edges = (JArray)genericModel.GetValue("edge");

            if (nodes != null)
            {
                // Entries must be JSON objects; any other token fails the cast.
                foreach (JToken node in nodes.Children())
                {
                    convertAndPatchNode((JObject)node);
                }
            }

            if (edges != null)
            {
                foreach (JToken edge in edges.Children())
                {
                    convertAndPatchEdge((JObject)edge);
                }
            }

            genericModel gm = JSONMarshaller.unmarshall<genericModel>(genericModel.ToString());
            return gm;
        }
        
        public static edge convertAndPatchEdge(JObject edge)
        {
            // Writes into the caller's object, so the enclosing model's unmarshall also sees the
            // null.
            edge["modeling"] = null;
            edge edgeModelElement = JSONMarshaller.unmarshall<edge>(edge.ToString());

            return edgeModelElement;
        }

        public static node convertAndPatchNode(JObject node)
        {
            node nodeModelElement = JSONMarshaller.unmarshall<node>(node.ToString());

            return nodeModelElement;
        }
    }
}
