/*
 * Holds one raw XML element as Message, typed in the notification namespace.
 */
using System.Xml;
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class NotificationMessageHolderType
    {
        public XmlElement Message { get; set; }
    }
}
