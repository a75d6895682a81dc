/*
 * Entry point that hands a single Service instance to the service control manager, which then
 * calls its OnStart and OnStop.
 */
using System.ServiceProcess;

namespace valtarix {
    // -------------------------------------------------------------------------
    internal static class Program {
        // ---------------------------------------------------------------------
        //   Main
        //
        private static void Main() {
            ServiceBase.Run(new ServiceBase[] {new Service()});
        }
    }
}
