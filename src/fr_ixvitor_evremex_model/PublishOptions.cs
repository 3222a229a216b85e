/*
 * Two boolean switches, both false by default.
 */
namespace fr_ixvitor_evremex_model
{
    public class publishOptions
    {
        public bool desactivateNotification { get; set; }
        public bool desactivatePreAndPostTreament { get; set; }
    }
}
