using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace fr_ixvitor_evremex_model
{
    [Serializable]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.ixvitor.evremex.fr/EventType")]
    [XmlRoot("campaignStatusEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType", IsNullable = false)]
    public class campaignStatusEvent
    {
        private campaignStatus campaignStatusField;

        [XmlElement(Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData")]
        public campaignStatus campaignStatus
        {
            get => campaignStatusField;
            set => campaignStatusField = value;
        }
    }
}
