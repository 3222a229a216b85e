/*
 * Root Notify element; each array item becomes a repeated NotificationMessage child, with no
 * wrapping element around the list.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    [XmlRoot("Notify", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class Notify
    {
        [XmlElement("NotificationMessage")]
        public NotificationMessageHolderType[] NotificationMessage { get; set; }
    }
}
