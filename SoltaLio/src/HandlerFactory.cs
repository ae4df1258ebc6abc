/*
 * Maps a destination name from the request to a handler instance. Every call creates a new
 * handler, except the launch-monitor handler, which is built once and reused so that its state
 * lasts across requests. A PIA3 request is redirected to the PIA4 handler while the persisted
 * ForcePIA4 setting is "true" in any letter case.
 */
using System;

namespace SoltaLio
{
    public class HandlerFactory
    {
        /// <summary>
        /// Lowercase literal that is compared ignoring case against the stored setting, so "TRUE"
        /// written by IPSHandler also matches.
        /// </summary>
        public static string TRUE = "true";
        /// <summary>
        /// Holds the one monitoring handler, created lazily, so that a stop request reaches the
        /// same object that a start request used.
        /// </summary>
        private static Handler launchEpcMonitoringHandler;

        /// <summary>
        /// The comparisons are case-sensitive calls to handler.Equals, so a null name throws
        /// NullReferenceException before any branch runs.
        /// </summary>
        public static Handler createHandlerObj(string handler)
        {
            Handler objReturn = null;

            if (handler.Equals(SoltaLioConstants.PIA3_HANDLER))
            {

                // Reads SoltaLio.Settings on each call, so a ForcePIA4 change saved by IPSHandler
                // takes effect on the next PIA3 request without a restart.
                if (SoltaLio.Settings.ContainsKey(SoltaLioConstants.FORCE_PIA4) && TRUE.Equals(SoltaLio.Settings[SoltaLioConstants.FORCE_PIA4], StringComparison.InvariantCultureIgnoreCase))
                {
                    objReturn = new PIA4Handler();
                }
                else
                {
                    objReturn = new PIA3Handler();
                }
                    
                
            }
            else if (handler.Equals(SoltaLioConstants.PIA4_HANDLER))
            {
                objReturn = new PIA4Handler();
            }
            else if (handler.Equals(SoltaLioConstants.LICAX_HANDLER))
            {
                objReturn = new LicAxHandler();
            }
            else if (handler.Equals(SoltaLioConstants.IPS_HANDLER))
            {
                objReturn = new IPSHandler();
            }
            else if (handler.Equals(SoltaLioConstants.BCE))
            {
                objReturn = new IPSHandler();
            }
            else if(handler.Equals(SoltaLioConstants.WSR_HANDLER))
            {
                objReturn = new WebServiceRequestorHandler();
            }
            else if(handler.Equals(SoltaLioConstants.LAUNCH_EPC_HANDLER))
            {
                objReturn = new LaunchEpcHandler();
            }
            else if (handler.Equals(SoltaLioConstants.PARTSWRITER_HANDLER))
            {
                objReturn = new PartsWriterHandler();
            }
            else if(handler.Equals(SoltaLioConstants.BSI_HANDLER))
            {
                objReturn = new BsiHandler();
            }
            else if (handler.Equals(SoltaLioConstants.LAUNCH_EPC_MONITOR_HANDLER))
            {
                // Created only on the first request. Every later request gets the same instance.
                if (launchEpcMonitoringHandler == null)
                {
                    launchEpcMonitoringHandler = new LaunchEpcMonitoringHandler();
                }
                objReturn =  launchEpcMonitoringHandler;
            }
            else
            {
                // An unknown name ends here. SoltaLio.handleRequest catches the exception and
                // returns null instead of a fault.
                throw new Exception("HandlerFactory createHandlerObj unable to create handler named '" + handler + "'");
            }

            return objReturn;
        }
    }
}
