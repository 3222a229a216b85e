/*
 * Plain property holders for a process run request: a sampled process, an endpoint address and a
 * header context with two flags.
 */
using fr_ixvitor_evremex_model;

namespace obtaza
{
    public class RunProcessRequest
    {
        public sampledProcess sampledProcess { get; set; }
        public string endpointAddress { get; set; }
        public RequestHeaderContext requestHeaderContext { get; set; }
    }

    public class RequestHeaderContext
    {
        public bool onlyCurrentUser { get; set; }
        public bool withoutThread { get; set; }
    }
}
