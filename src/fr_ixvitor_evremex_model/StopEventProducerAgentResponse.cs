/*
 * Wraps one agentHandler, the same shape as createEventProducerAgentResponse.
 */
namespace fr_ixvitor_evremex_model
{
    public class stopEventProducerAgentResponse
    {
        public agentHandler agentHandler { get; set; }
    }
}
