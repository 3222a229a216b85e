/*
 * Holds a data source model, a start flag and a ModeType mode, REAL by default.
 */
namespace fr_ixvitor_evremex_model
{
    public class createEventProducerAgent
    {
        public dataSourceModel dataSourceModel { get; set; }
        public bool startEventProducerAgent { get; set; }
        public ModeType mode { get; set; }
    }
}
