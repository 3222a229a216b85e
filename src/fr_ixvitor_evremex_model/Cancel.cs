/*
 * Carries just one process instance id string.
 */
namespace fr_ixvitor_evremex_model
{
    public class cancel
    {
        public string processInstanceId { get; set; }
    }
}
