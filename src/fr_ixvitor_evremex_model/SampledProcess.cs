/*
 * An id, a name and an array of input data groups.
 */
namespace fr_ixvitor_evremex_model
{
    public class sampledProcess
    {
        public string id { get; set; }
        public string name { get; set; }
        public sampledProcessInputData[] inputData { get; set; }
    }
}
