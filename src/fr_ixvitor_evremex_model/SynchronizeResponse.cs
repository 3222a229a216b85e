/*
 * Carries one untyped Item object, null until it is set.
 */
namespace fr_ixvitor_evremex_model
{
    public class synchronizeResponse
    {
        public object Item { get; set; }
    }
}
