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
    [XmlRoot("unpublishMetaModelEvent", Namespace = "http://www.ixvitor.evremex.fr/EventType", IsNullable = false)]
    public class unpublishMetaModelEvent
    {
        private unpublishMetaModelEventModel modelField;
        private string collaborationNameField;
        private string knowledgeSpaceNameField;

        public unpublishMetaModelEventModel model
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
