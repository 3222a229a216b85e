/*
 * Wraps a single property entry, null until it is assigned.
 */
namespace fr_ixvitor_evremex_model
{
    public class property2
    {
        public property property { get; set; }
    }
}
