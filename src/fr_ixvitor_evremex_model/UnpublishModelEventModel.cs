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
    public class unpublishModelEventModel
    {
        private unpublishModelEventModelNodes[] nodesField;
        private unpublishModelEventModelEdges[] edgesField;

        [XmlElement("nodes")]
        public unpublishModelEventModelNodes[] nodes
        {
            get => nodesField;
            set => nodesField = value;
        }

        [XmlElement("edges")]
        public unpublishModelEventModelEdges[] edges
        {
            get => edgesField;
            set => edgesField = value;
        }
    }
}
