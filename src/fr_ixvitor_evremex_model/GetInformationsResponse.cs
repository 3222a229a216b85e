/*
 * Wraps an array of agentHandler entries, each with a status and URLs.
 */
namespace fr_ixvitor_evremex_model
{
    public class getInformationsResponse
    {
        public agentHandler[] agentHandler { get; set; }
    }
}
