/*
 * Carries a single id string and nothing else.
 */
namespace fr_ixvitor_evremex_model
{
    public class getEdge
    {
        public string id { get; set; }
    }
}
