/*
 * Plain holder of a data source model, a StatusType1 status and two URL strings.
 */
namespace fr_ixvitor_evremex_model
{
    public class agentHandler
    {
        public dataSourceModel dataSourceModel { get; set; }
        public StatusType1 status { get; set; }
        public string internalUrl { get; set; }
        public string externalUrl { get; set; }
    }
}
