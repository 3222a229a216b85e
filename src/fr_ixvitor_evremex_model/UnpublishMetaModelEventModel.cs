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
    public class unpublishMetaModelEventModel
    {
        private unpublishMetaModelEventModelConcepts[] conceptsField;
        private unpublishMetaModelEventModelRelations[] relationsField;

        [XmlElement("concepts")]
        public unpublishMetaModelEventModelConcepts[] concepts
        {
            get => conceptsField;
            set => conceptsField = value;
        }

        [XmlElement("relations")]
        public unpublishMetaModelEventModelRelations[] relations
        {
            get => relationsField;
            set => relationsField = value;
        }
    }
}
