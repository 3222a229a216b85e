/*
 * Holds a userId and a callbackAddress, both plain strings.
 */
namespace fr_ixvitor_evremex_model
{
    public class login
    {
        public string userId { get; set; }
        public string callbackAddress { get; set; }
    }
}
