/*
 * Holds content, a JSON string that dispatch reads a getResult entry from.
 */
using System;

namespace fr_ixvitor_gind_websocket
{
    public class message
    {
        public String content { get; set; }
    }
}
