/*
 * Wraps an array of user entries with ids, names and organisations.
 */
namespace fr_ixvitor_evremex_model
{
    public class getUsersResponse
    {
        public user[] user { get; set; }
    }
}
