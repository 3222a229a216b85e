/*
 * A graph as arrays of node and edge objects; either may be null.
 */
namespace fr_ixvitor_evremex_model
{
    public class genericModel
    {
        public node[] node { get; set; }
        public edge[] edge { get; set; }
    }
}
