/*
 * Asynchronous contract for the process lifecycle: deducing reports, deploying and undeploying a
 * process node, running it with a callback address, supervising it, and pausing, resuming,
 * deleting or cancelling an instance by its id.
 */
using obtaza_listeners;
using fr_ixvitor_evremex_model;
using System;
using System.Threading.Tasks;

namespace obtaza
{
    public interface IProcess
    {
        Task<report[]> deduce(SatisfactionStrategy satisfactionStrategy = null);

        Task<DeployResult> deploy(node processNode);

        Task<bool> undeploy(DeployResult deployResult);

        Task<String> runASync(RunProcessRequest runRequest, String callbackAddress);

        Task<bool> supervise(String processInstanceId);

        /// <summary>
        /// Registers a callback for exchange progress on one instance, while the next member
        /// fetches that instance's exchanges as an array.
        /// </summary>
        Task<bool> subscribeExchangesByInstance(String processInstanceId, WSockMonitoringExchangeProgressionEvent function);
        Task<exchange[]> exchangesByInstance(String processInstanceId);

        Task<Boolean> pause(String processInstanceId);

        Task<Boolean> resume(String processInstanceId);

        Task<Boolean> delete(String processInstanceId);

        Task<Boolean> cancel(String processInstanceId);
      

    }
}
