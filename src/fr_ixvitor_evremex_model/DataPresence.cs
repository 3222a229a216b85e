/*
 * Holds one boolean presence flag, false by default.
 */
namespace fr_ixvitor_evremex_model
{
    public class dataPresence
    {
        public bool presence { get; set; }
    }
}
