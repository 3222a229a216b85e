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
    public class campaignStatusFirstInformation
    {
        private System.DateTime createdAtField;

        private bool createdAtFieldSpecified;

        private System.DateTime startedAtField;

        private bool startedAtFieldSpecified;

        private System.DateTime endedAtField;

        private bool endedAtFieldSpecified;

        private int numberOfScenarioField;

        private bool numberOfScenarioFieldSpecified;

        private int numberOfScenarioAchievedField;

        private bool numberOfScenarioAchievedFieldSpecified;

        private int numberOfSuccessfulScenarioField;

        private bool numberOfSuccessfulScenarioFieldSpecified;

        private int numberOfFailureScenarioField;

        private bool numberOfFailureScenarioFieldSpecified;

        public System.DateTime createdAt
        {
            get => createdAtField;
            set => createdAtField = value;
        }

        [XmlIgnore]
        public bool createdAtSpecified
        {
            get => createdAtFieldSpecified;
            set => createdAtFieldSpecified = value;
        }

        public System.DateTime startedAt
        {
            get => startedAtField;
            set => startedAtField = value;
        }

        [XmlIgnore]
        public bool startedAtSpecified
        {
            get => startedAtFieldSpecified;
            set => startedAtFieldSpecified = value;
        }

        public System.DateTime endedAt
        {
            get => endedAtField;
            set => endedAtField = value;
        }

        [XmlIgnore]
        public bool endedAtSpecified
        {
            get => endedAtFieldSpecified;
            set => endedAtFieldSpecified = value;
        }

        public int numberOfScenario
        {
            get => numberOfScenarioField;
            set => numberOfScenarioField = value;
        }

        [XmlIgnore]
        public bool numberOfScenarioSpecified
        {
            get => numberOfScenarioFieldSpecified;
            set => numberOfScenarioFieldSpecified = value;
        }

        public int numberOfScenarioAchieved
        {
            get => numberOfScenarioAchievedField;
            set => numberOfScenarioAchievedField = value;
        }

        [XmlIgnore]
        public bool numberOfScenarioAchievedSpecified
        {
            get => numberOfScenarioAchievedFieldSpecified;
            set => numberOfScenarioAchievedFieldSpecified = value;
        }

        public int numberOfSuccessfulScenario
        {
            get => numberOfSuccessfulScenarioField;
            set => numberOfSuccessfulScenarioField = value;
        }

        [XmlIgnore]
        public bool numberOfSuccessfulScenarioSpecified
        {
            get => numberOfSuccessfulScenarioFieldSpecified;
            set => numberOfSuccessfulScenarioFieldSpecified = value;
        }

        public int numberOfFailureScenario
        {
            get => numberOfFailureScenarioField;
            set => numberOfFailureScenarioField = value;
        }

        [XmlIgnore]
        public bool numberOfFailureScenarioSpecified
        {
            get => numberOfFailureScenarioFieldSpecified;
            set => numberOfFailureScenarioFieldSpecified = value;
        }
    }
}
