/*
 * Holds a single description string and nothing else.
 */
namespace fr_ixvitor_evremex_model
{
    public class analyticReport
    {
        public string description { get; set; }
    }
}
