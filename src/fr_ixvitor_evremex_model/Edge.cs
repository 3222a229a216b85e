/*
 * Graph edge between source and target strings, with a qualified type, a mode that defaults to
 * DIRECTED, properties and modeling packages.
 */
using System.Xml;

namespace fr_ixvitor_evremex_model
{
    public class edge
    {
        public string id { get; set; }
        public XmlQualifiedName type { get; set; }
        public RelationModeType mode { get; set; }
        public string source { get; set; }
        public string target { get; set; }
        public property[] property { get; set; }
        public edgePackage[] modeling { get; set; }
        public string specificExportPackage { get; set; }
    }
}
