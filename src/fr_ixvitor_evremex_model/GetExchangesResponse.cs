/*
 * Wraps an array of exchange records, null until it is set.
 */
namespace fr_ixvitor_evremex_model
{
    public class getExchangesResponse
    {
        public exchange[] exchange { get; set; }
    }
}
