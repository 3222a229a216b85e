/*
 * Holds only a name string, nothing more.
 */
namespace fr_ixvitor_evremex_model
{
    public class userManagedOrganisation
    {
        public string name { get; set; }
    }
}
