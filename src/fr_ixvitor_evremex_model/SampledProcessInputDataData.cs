/*
 * Holds an array of property2 wrappers, each around one property.
 */
namespace fr_ixvitor_evremex_model
{
    public class sampledProcessInputDataData
    {
        public property2[] property { get; set; }
    }
}
