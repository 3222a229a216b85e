/*
 * Holds a service qualified name, an endpoint address string and a deployment DateTime.
 */
using System;
using System.Xml;

namespace fr_ixvitor_evremex_model
{
    public class DeployResult
    {
        public XmlQualifiedName serviceQName { get; set; }
        public string endpointAddress { get; set; }
        public DateTime deploymentDate { get; set; }
    }
}
