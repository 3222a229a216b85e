/*
 * Pairs a name with an untyped Item object that may hold any type.
 */
namespace fr_ixvitor_evremex_model
{
    public class detectionReport
    {
        public string name { get; set; }
        public object Item { get; set; }
    }
}
