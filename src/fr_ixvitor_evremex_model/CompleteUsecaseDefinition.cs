/*
 * Holds only a name string; no other fields are declared here.
 */
namespace fr_ixvitor_evremex_model
{
    public class completeUsecaseDefinition
    {
        public string name { get; set; }
    }
}
