// Stand-in for the GIND servers: starts r-ioda, r-iose, r-ioxo and r-iota on localhost.
// Usage: dotnet run --project stubs [-- riodaPort riosePort rioxoPort riotaPort]
using System;

namespace gind_stand_in
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int[] ports = { 9102, 9110, 9126, 9108 };
            for (int i = 0; i < args.Length && i < ports.Length; i++)
            {
                ports[i] = int.Parse(args[i]);
            }
            StandIn standIn = new StandIn(ports[0], ports[1], ports[2], ports[3]);
            standIn.start().Wait();
            Console.WriteLine("GIND stand-in: r-ioda " + ports[0] + ", r-iose " + ports[1] + ", r-ioxo " + ports[2] + ", r-iota " + ports[3]);
            standIn.waitForShutdown().Wait();
        }
    }
}
