/*
 * Pairs a process instance id with its ProcessStatusType, typed in the event XML namespace.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/EventType")]
    public class monitoringInstanceProgression
    {
        public string processInstanceId { get; set; }
        public ProcessStatusType processStatus { get; set; }
    }
}
