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
    public class unpublishMetaModelEventModelConcepts
    {
        private ConceptType conceptField;

        [XmlElement(Namespace = "http://www.evremex.ixvitor.fr/modeler/metaModel")]
        public ConceptType concept
        {
            get => conceptField;
            set => conceptField = value;
        }
    }
}
