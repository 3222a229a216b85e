/*
 * Holds a single double density value, 0 by default.
 */
namespace fr_ixvitor_evremex_model
{
    public class dataSmoke
    {
        public double density { get; set; }
    }
}
