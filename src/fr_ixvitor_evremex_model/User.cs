/*
 * A userId, a userName and an array of managed organisations.
 */
namespace fr_ixvitor_evremex_model
{
    public class user
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public userManagedOrganisation[] managedOrganisation { get; set; }
    }
}
