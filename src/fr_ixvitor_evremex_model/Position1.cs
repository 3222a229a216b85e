/*
 * Wraps one untyped Item object that can hold any type.
 */
namespace fr_ixvitor_evremex_model
{
    public class position1
    {
        public object Item { get; set; }
    }
}
