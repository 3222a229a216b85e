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
    [XmlType(AnonymousType = true, Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData")]
    [XmlRoot("specificAnalysis", Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData", IsNullable = false)]
    public class specificAnalysis
    {
        private string strategyUsedField;

        private string[] jsonResultField;

        public string strategyUsed
        {
            get => strategyUsedField;
            set => strategyUsedField = value;
        }

        [XmlElement("jsonResult")]
        public string[] jsonResult
        {
            get => jsonResultField;
            set => jsonResultField = value;
        }
    }
}
