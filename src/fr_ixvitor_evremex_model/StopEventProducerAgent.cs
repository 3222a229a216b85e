/*
 * Holds a url string and a ModeType mode.
 */
namespace fr_ixvitor_evremex_model
{
    public class stopEventProducerAgent
    {
        public string url { get; set; }
        public ModeType mode { get; set; }
    }
}
