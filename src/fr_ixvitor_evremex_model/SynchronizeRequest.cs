/*
 * Holds the status, publish and extract flags, domain, effective package name, optional
 * parameters, labels and a JSON model as a string.
 */
using System.Xml;

namespace fr_ixvitor_evremex_model
{
    public class synchronizeRequest
    {
        public statusType extractionStatus { get; set; }
        public bool publish { get; set; }
        public bool extract { get; set; }
        public string domain { get; set; }
        public XmlQualifiedName effectivePackage { get; set; }
        public optionalParameters optionalParameters { get; set; }
        public string[] label { get; set; }
        public string jsonModel { get; set; }
    }
}
