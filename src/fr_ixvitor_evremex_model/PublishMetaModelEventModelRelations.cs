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
    public class publishMetaModelEventModelRelations
    {
        private relation relationField;
        private string sourceNodeIdField;
        private string targetNodeIdField;

        [XmlElement(Namespace = "http://www.evremex.ixvitor.fr/modeler/metaModel")]
        public relation relation
        {
            get => relationField;
            set => relationField = value;
        }

        public string sourceNodeId
        {
            get => sourceNodeIdField;
            set => sourceNodeIdField = value;
        }

        public string targetNodeId
        {
            get => targetNodeIdField;
            set => targetNodeIdField = value;
        }
    }
}
