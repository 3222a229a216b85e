/*
 * Wraps a single node, with its id, type, properties and views.
 */
namespace fr_ixvitor_evremex_model
{
    public class dataSourceModel
    {
        public node node { get; set; }
    }
}
