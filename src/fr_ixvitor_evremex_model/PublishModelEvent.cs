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
    [XmlRoot("publishModelEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType", IsNullable = false)]
    public class publishModelEvent
    {
        private publishModelEventModel modelField;
        private string collaborationNameField;
        private string knowledgeSpaceNameField;

        public publishModelEventModel model
        {
            get => modelField;
            set => modelField = value;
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
