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
    [XmlRoot("campaignStatus", Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData", IsNullable = false)]
    public class campaignStatus
    {
        private string idField;

        private campaignStatusType statusField;

        private campaignStatusFirstInformation firstInformationField;

        public string id
        {
            get => idField;
            set => idField = value;
        }

        public campaignStatusType status
        {
            get => statusField;
            set => statusField = value;
        }

        public campaignStatusFirstInformation firstInformation
        {
            get => firstInformationField;
            set => firstInformationField = value;
        }
    }
}
