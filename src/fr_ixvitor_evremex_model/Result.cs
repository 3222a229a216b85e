/*
 * Pairs a genericModel graph with an analyticReport description.
 */
namespace fr_ixvitor_evremex_model
{
    public class result
    {
        public genericModel genericModel { get; set; }
        public analyticReport analyticReport { get; set; }
    }
}
