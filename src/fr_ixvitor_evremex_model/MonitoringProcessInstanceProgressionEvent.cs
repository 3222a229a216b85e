/*
 * Root element, under the event namespace, that wraps one monitoringInstanceProgression;
 * XmlSerializer reads and writes it with this element name.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/EventType")]
    [XmlRoot("monitoringProcessInstanceProgressionEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType")]
    public class monitoringProcessInstanceProgressionEvent
    {
        public monitoringInstanceProgression monitoringInstanceProgression { get; set; }
    }
}
