/*
 * Root runASyncResponse element in the process namespace, holding the instance id string.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    [XmlRoot("runASyncResponse", Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    public class runASyncResponse
    {
        public string instanceId { get; set; }
    }
}
