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
    [XmlType(AnonymousType = true, Namespace = "http://www.ixvitor.evremex.fr/we/command")]
    [XmlRoot("fault", Namespace = "http://www.ixvitor.evremex.fr/we/command", IsNullable = false)]
    public class fault1
    {
        private string msgField;

        private string stacktraceField;

        public string msg
        {
            get => msgField;
            set => msgField = value;
        }

        public string stacktrace
        {
            get => stacktraceField;
            set => stacktraceField = value;
        }
    }
}
