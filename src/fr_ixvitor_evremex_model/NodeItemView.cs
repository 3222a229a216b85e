/*
 * A view id, a redesign flag and an untyped Item.
 */
namespace fr_ixvitor_evremex_model
{
    public class nodeItemView
    {
        public string viewId { get; set; }
        public bool redesign { get; set; }
        public object Item { get; set; }
    }
}
