/*
 * Wraps one agentHandler, which holds the agent's status and URLs.
 */
namespace fr_ixvitor_evremex_model
{
    public class createEventProducerAgentResponse
    {
        public agentHandler agentHandler { get; set; }
    }
}
