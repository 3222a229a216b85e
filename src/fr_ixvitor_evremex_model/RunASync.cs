/*
 * Root runASync element in the process namespace, carrying a nested runSync plus collaboration,
 * knowledge space and user names.
 */
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [XmlType(Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    [XmlRoot("runASync", Namespace = "http://www.ixvitor.evremex.fr/DefaultProcess/")]
    public class runASync
    {
        public runSync runSync { get; set; }
        public string collaborationName { get; set; }
        public string knowledgeSpaceName { get; set; }
        public string userId { get; set; }
    }
}
