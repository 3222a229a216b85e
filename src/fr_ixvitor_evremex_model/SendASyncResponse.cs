/*
 * Holds a process instance id and an output string.
 */
namespace fr_ixvitor_evremex_model
{
    public class sendASyncResponse
    {
        public string processInstanceId { get; set; }
        public string output { get; set; }
    }
}
