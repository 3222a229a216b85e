/*
 * Holds one userId string; no other data is declared.
 */
namespace fr_ixvitor_evremex_model
{
    public class getTasks
    {
        public string userId { get; set; }
    }
}
