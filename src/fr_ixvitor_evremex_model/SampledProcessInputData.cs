/*
 * Wraps an array of data groups, each holding property2 items.
 */
namespace fr_ixvitor_evremex_model
{
    public class sampledProcessInputData
    {
        public sampledProcessInputDataData[] data { get; set; }
    }
}
