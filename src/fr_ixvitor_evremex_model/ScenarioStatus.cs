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
    [XmlRoot("scenarioStatus", Namespace = "http://www.ixvitor.evremex.fr/EventCommonsData", IsNullable = false)]
    public class scenarioStatus
    {
        private string idField;

        private string campaignIdField;

        private string nameField;

        private string granularityField;

        private string impedanceStrategySelectedField;

        private string inputMessageField;

        private string outputMessageField;

        private bool successField;

        private string errorMessageField;

        private string errorStackTraceField;

        private long timeField;

        private System.DateTime startAtField;

        private System.DateTime endAtField;

        private string risksActivatedField;
        private string preventivesStrategiesActivatedField;
        private string correctivesStrategiesActivatedField;

        private specificAnalysis specificAnalysisField;

        private bool retryField;

        private bool lastExecutionResultSuccessField;

        public scenarioStatus()
        {
            retryField = false;
        }

        [XmlElement(DataType = "ID")]
        public string id
        {
            get => idField;
            set => idField = value;
        }

        public string campaignId
        {
            get => campaignIdField;
            set => campaignIdField = value;
        }

        public string name
        {
            get => nameField;
            set => nameField = value;
        }

        public string granularity
        {
            get => granularityField;
            set => granularityField = value;
        }

        public string impedanceStrategySelected
        {
            get => impedanceStrategySelectedField;
            set => impedanceStrategySelectedField = value;
        }

        public string inputMessage
        {
            get => inputMessageField;
            set => inputMessageField = value;
        }

        public string outputMessage
        {
            get => outputMessageField;
            set => outputMessageField = value;
        }

        public bool success
        {
            get => successField;
            set => successField = value;
        }

        public string errorMessage
        {
            get => errorMessageField;
            set => errorMessageField = value;
        }

        public string errorStackTrace
        {
            get => errorStackTraceField;
            set => errorStackTraceField = value;
        }

        public long time
        {
            get => timeField;
            set => timeField = value;
        }

        public System.DateTime startAt
        {
            get => startAtField;
            set => startAtField = value;
        }

        public System.DateTime endAt
        {
            get => endAtField;
            set => endAtField = value;
        }

        public string risksActivated
        {
            get => risksActivatedField;
            set => risksActivatedField = value;
        }

        public string preventivesStrategiesActivated
        {
            get => preventivesStrategiesActivatedField;
            set => preventivesStrategiesActivatedField = value;
        }

        public string correctivesStrategiesActivated
        {
            get => correctivesStrategiesActivatedField;
            set => correctivesStrategiesActivatedField = value;
        }

        public specificAnalysis specificAnalysis
        {
            get => specificAnalysisField;
            set => specificAnalysisField = value;
        }

        public bool retry
        {
            get => retryField;
            set => retryField = value;
        }

        public bool lastExecutionResultSuccess
        {
            get => lastExecutionResultSuccessField;
            set => lastExecutionResultSuccessField = value;
        }
    }
}
