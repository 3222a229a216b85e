/*
 * Wraps an array of report entries, each a name and an Item.
 */
namespace fr_ixvitor_evremex_model
{
    public class reports
    {
        public report[] report { get; set; }
    }
}
