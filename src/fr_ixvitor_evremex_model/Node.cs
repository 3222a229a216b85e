/*
 * Graph node: an id, qualified type and extended types, statuses, properties, broken edges,
 * modeling packages, geolocation views and an export package string.
 */
using System.Xml;

namespace fr_ixvitor_evremex_model
{
    public class node
    {
        public string id { get; set; }
        public XmlQualifiedName type { get; set; }
        public XmlQualifiedName[] extends { get; set; }
        public statusType[] status { get; set; }
        public property[] property { get; set; }
        public nodeBrokenEdge[] brokenEdges { get; set; }
        public nodePackage[] modeling { get; set; }
        public nodeItemView[] geolocation { get; set; }
        public string specificExportPackage { get; set; }
    }
}
