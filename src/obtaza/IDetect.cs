/*
 * Runs a detection strategy against one process instance and returns the detection response
 * asynchronously.
 */
using fr_ixvitor_evremex_model;
using System;
using System.Threading.Tasks;

namespace obtaza
{
    public interface IDetect
    {
        Task<detectResponse> detect(DetectionStrategy strategy, String processInstanceId);
    }
}
