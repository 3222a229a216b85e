/*
 * Holds an entry array of property items, each a name with value strings.
 */
namespace fr_ixvitor_evremex_model
{
    public class data2
    {
        public property[] entry { get; set; }
    }
}
