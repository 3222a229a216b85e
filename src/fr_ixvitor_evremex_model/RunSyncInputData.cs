/*
 * XmlAnyElement gathers every child element into Any as raw XmlElement objects.
 */
using System.Xml;
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    public class runSyncInputData
    {
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }
}
