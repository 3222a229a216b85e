/*
 * Holds source and target id strings together with the edge itself.
 */
namespace fr_ixvitor_evremex_model
{
    public class nodeBrokenEdge
    {
        public string sourceId { get; set; }
        public string targetId { get; set; }
        public edge edge { get; set; }
    }
}
