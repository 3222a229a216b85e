/*
 * Holds jsonResult, a string that WSockListenerManager.dispatch parses as JSON with an event
 * object.
 */
using System;

namespace fr_ixvitor_gind_websocket
{
    public class getResult
    {
        public String jsonResult { get; set; }
    }
}
