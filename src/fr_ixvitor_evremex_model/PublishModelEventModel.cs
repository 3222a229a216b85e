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
    public class publishModelEventModel
    {
        private publishModelEventModelNodes[] nodesField;
        private publishModelEventModelEdges[] edgesField;

        [XmlElement("nodes")]
        public publishModelEventModelNodes[] nodes
        {
            get => nodesField;
            set => nodesField = value;
        }

        [XmlElement("edges")]
        public publishModelEventModelEdges[] edges
        {
            get => edgesField;
            set => edgesField = value;
        }
    }
}
