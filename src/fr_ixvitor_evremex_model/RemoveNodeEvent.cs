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
    [XmlRoot("removeNodeEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType", IsNullable = false)]
    public class removeNodeEvent
    {
        private node nodeField;
        private string collaborationNameField;
        private string knowledgeSpaceNameField;

        [XmlElement(Namespace = "http://www.evremex.ixvitor.fr/modeler/genericModel")]
        public node node
        {
            get => nodeField;
            set => nodeField = value;
        }

        public string collaborationName
        {
            get => collaborationNameField;
            set => collaborationNameField = value;
        }

        public string knowledgeSpaceName
        {
            get => knowledgeSpaceNameField;
            set => knowledgeSpaceNameField = value;
        }
    }
}
