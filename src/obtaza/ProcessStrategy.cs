/*
 * Describes a process strategy by its name, its process generator instance and its specific input
 * properties.
 */
using fr_ixvitor_evremex_model;
using fr_ixvitor_gind_websocket;
using System;

namespace obtaza
{
    public  interface ProcessStrategy
    {
        String getName();
        processGeneratorInstance getProcessGeneratorInstance();
        property[] getSpecificInputs();
    }
}
