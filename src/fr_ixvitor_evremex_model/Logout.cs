/*
 * Holds only the userId string, like login without the callback address.
 */
namespace fr_ixvitor_evremex_model
{
    public class logout
    {
        public string userId { get; set; }
    }
}
