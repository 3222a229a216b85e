/*
 * Holds one exchange's ids, process name and status, collaboration and knowledge space names,
 * address, pattern, start and end dates, and in and Item payloads.
 */
using System;
using System.Xml;

namespace fr_ixvitor_evremex_model
{
    public class exchange
    {
        public string id { get; set; }
        public string exchangeId { get; set; }
        public string processInstanceId { get; set; }
        public XmlQualifiedName processQName { get; set; }
        public string collaborationName { get; set; }
        public string knowledgeSpaceName { get; set; }
        public string taskName { get; set; }
        public string taskId { get; set; }
        public ProcessStatusType processStatus { get; set; }
        public string address { get; set; }
        public PatternType pattern { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        /// <summary>
        /// The @ lets the C# keyword in serve as the property name in.
        /// </summary>
        public string @in { get; set; }
        public object Item { get; set; }
        public ItemChoiceType5 ItemElementName { get; set; }
    }
}
