/*
 * Holds only a name; UsecaseContext keeps one of these per context.
 */
namespace fr_ixvitor_evremex_model
{
    public class effectiveDomain
    {
        public string name { get; set; }
    }
}
