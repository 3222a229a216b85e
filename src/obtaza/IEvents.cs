/*
 * Asynchronous contract for sensors: finding them by protocol, starting and stopping them singly
 * or in batches, and sending events through the JSON connector, with a flag for simulation.
 */
using obtaza_listeners;
using fr_ixvitor_evremex_model;
using System;
using System.Threading.Tasks;

namespace obtaza
{
    public interface IEvents
    {
        Task<RealSensor[]> findSensorsByProtocol(Protocol protocol);

        Task<Boolean> startSensors(RealSensor[] sensors);
        Task<Boolean> stopSensors(RealSensor[] sensors);
        Task<Boolean> startSensor(RealSensor sensor);
        Task<Boolean> stopSensor(RealSensor sensor);

        /// <summary>
        /// Each payload parameter defaults to null, so a call can pass any subset of position,
        /// body, presence and smoke data.
        /// </summary>
        Task<Boolean> sendEventOnJSONConnector(RealSensor sensor, position1 position = null, dataBody bodyEvent = null, dataPresence presenceEvent = null, dataSmoke smokeEvent = null);

        Boolean isSimulation();
    }
}
