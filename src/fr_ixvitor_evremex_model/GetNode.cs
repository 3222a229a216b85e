/*
 * Holds just an id string, the same shape as getEdge.
 */
namespace fr_ixvitor_evremex_model
{
    public class getNode
    {
        public string id { get; set; }
    }
}
