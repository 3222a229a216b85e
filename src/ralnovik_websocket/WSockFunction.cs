/*
 * Base for WebSocket handlers: dispatch runs Run for each function whose MethodNamePath is a key
 * of the event.
 */
using fr_ixvitor_gind_websocket;
using System;

namespace ralnovik_websocket
{
    public abstract class WSockFunction
    {
        public String MethodNamePath { get; }

        protected WSockFunction(String methodNamePath)
        {
            MethodNamePath = methodNamePath;
        }

        public abstract void Run(message message);
    }
}
