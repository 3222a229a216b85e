/*
 * Execution type (Synchronous by default), collaboration and knowledge space names, and input
 * data, typed in the process namespace.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    public class runSync
    {
        public ExecType executionType { get; set; }
        public string collaborationName { get; set; }
        public string knowledgeSpaceName { get; set; }
        public runSyncInputData inputData { get; set; }
    }
}
