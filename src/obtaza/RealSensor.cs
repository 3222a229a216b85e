/*
 * Wraps a graph node as a sensor whose name and protocol are read from the node's properties,
 * paired with an agent handler; a helper finds sensors by name.
 */
using ralnovik;
using System;
using fr_ixvitor_evremex_model;

namespace obtaza
{
    public class RealSensor
    {
        private node node;
        private agentHandler agentHandler;
        private int numberOfEventsReceived = 0;

        public RealSensor(node node, agentHandler agentHandler = null)
        {
            this.node = node;
            this.agentHandler = agentHandler;
            // Without a handler argument a new agentHandler is created, so the handler is non-null
            // unless setAgentHandler later stores null.
            if (this.agentHandler == null)
            {
                this.agentHandler = new agentHandler();
            }
        }

        public string getName()
        {
            return PropertyUtil.findPropertyByName("name", node.property, false).value;
        }

        public Protocol getProtocol()
        {
            if (PropertyUtil.findPropertyByName("protocol", node.property, true) != null)
            {
                // Spaces in the protocol text become underscores before parsing, so "A B" parses
                // as A_B. Text matching no Protocol member makes Enum.Parse throw.
                return (Protocol)Enum.Parse(typeof(Protocol), PropertyUtil.findPropertyByName("protocol", node.property, true).value.Replace(" ", "_"));
            }
            return Protocol.UNDEFINED;
        }

        public fr_ixvitor_evremex_model.node getNode()
        {
            return node;
        }

        public fr_ixvitor_evremex_model.agentHandler getAgentHandler()
        {
            return agentHandler;
        }

        public void setAgentHandler(fr_ixvitor_evremex_model.agentHandler agentHandler)
        {
            this.agentHandler = agentHandler;
        }
    }

    public class RealSensorHelper
    {
        public static RealSensor findRealSensorByName(string name, RealSensor[] sensors)
        {
            // Returns the first sensor whose name matches exactly, or null for a null array or no
            // match.
            if (sensors != null)
            {
                foreach (RealSensor s in sensors)
                {
                    if (s.getName() == name)
                    {
                        return s;
                    }
                }
            }
            return null;
        }
    }
}
