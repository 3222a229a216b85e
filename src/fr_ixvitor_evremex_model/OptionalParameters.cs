/*
 * Wraps one optionalParametersPublication, null unless it is set.
 */
namespace fr_ixvitor_evremex_model
{
    public class optionalParameters
    {
        public optionalParametersPublication publication { get; set; }
    }
}
