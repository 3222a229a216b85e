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
    [XmlRoot("scenarioStatusEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType", IsNullable = false)]
    public class scenarioStatusEvent
    {
        private scenarioStatus scenarioStatusField;

        [XmlElement(Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData")]
        public scenarioStatus scenarioStatus
        {
            get => scenarioStatusField;
            set => scenarioStatusField = value;
        }
    }
}
