/*
 * Wraps the COM launch registry. Each public method checks its arguments for null, creates a new
 * registry object by its ProgId, makes one registry call and maps any failure. A COMException is
 * logged and rethrown as it is, while any other exception is replaced by a LaunchEPCRegException
 * that carries only the message, so callers face two exception types. The protected
 * velnoTix field is overwritten on every call and holds the last object created; no other
 * state links one call to the next.
 */
using log4net;
using Microsoft.VisualBasic;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SoltaLio.LaunchEpc
{
    [ComVisible(false)]
    public class LaunchEPCHelper : ILaunchEPCHelper
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Prefix for null-argument errors; each check appends the argument name, giving for
        /// example 'Parameter must not be null, oemId'.
        /// </summary>
        private static string PARAMETER_MUST_NOT_BE_NULL = "Parameter must not be null";
        /// <summary>
        /// Replaced by a new instance on every call, so subclasses see only the most recent one.
        /// </summary>
        protected VelnoTix.IVelnoTix velnoTix;

        /// <summary>
        /// Method calls GetParameter on LaunchEPCRegistry and returns the parameter value for expected parameter
        /// </summary>
        /// <param name="parameterName">
        /// @return </param>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public string getParameter(string oemId, string parameterName)
        {
            string parameter = null;
            // Checks run in argument order, so when both are null the message names oemId.
            if (oemId == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", oemId");
            }

            if (parameterName == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", parameterName");
            }
            try
            {
                velnoTix =(VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                parameter = velnoTix.GetParameter(oemId, parameterName);
                // An empty string from the registry is treated like null, so callers get null both
                // for an unset parameter and for an empty one.
                if (parameter != null && parameter.Length != 0)
                {
                    return parameter;
                }
            }
            catch (COMException ex)
            {
                log.Error("LaunchEPCHelper :: getParameter() :: COMException occured " + ex);
                // throw; keeps the original exception and its stack trace.
                throw;
            }
            catch (Exception e)
            {
                // Only the message survives; the original exception type and stack trace are
                // dropped.
                throw new LaunchEPCRegException(e.Message);
            }
            return null;
        }

        /// <summary>
        /// getVersion method returns the LaunchEPC version installed on the machine
        /// </summary>
        /// <returns> version </returns>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public string getVersion()
        {
            string version = null;
            try
            {                    
                velnoTix = (VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                // Removes every NUL character the registry leaves in the string, so '1.2\0\0'
                // becomes '1.2'. A null version throws here and surfaces as LaunchEPCRegException.
                version = (velnoTix.GetVersion()).Replace("\0", String.Empty);
            }
            catch (COMException ex)
            {
                log.Error("LaunchEPCHelper :: getVersion() :: COMException occured " + ex);
                throw;
            }
            catch (Exception e)
            {
                throw new LaunchEPCRegException(e.Message);
            }
            return version;
        }

        /// <summary>
        /// Method calls IsOemRegistered on LaunchEPCRegistry and returns true/false based on OEM is registered or not
        /// </summary>
        /// <returns> true/false </returns>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public bool isOEMRegistered(string oemId)
        {
            // On success the registry answer replaces this initial true, and null input throws, so
            // the initial value is never returned as is.
            var isOemRegistered = true;
            if (oemId == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", oemId");
            }
            else
            {
                try
                {                    
                    velnoTix = (VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                    isOemRegistered = velnoTix.IsOemRegistered(oemId);
                }
                catch (COMException ex)
                {
                    log.Error("LaunchEPCHelper :: isOEMRegistered() :: COMException occured " + ex);
                    throw;
                }
                catch (Exception e)
                {
                    throw new LaunchEPCRegException(e.Message);
                }
            }
            return isOemRegistered;
        }

        /// <summary>
        /// Method calls RegisterOem on LaunchEPCRegistry and returns true if successfully registered else false
        /// </summary>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public bool registerOEM(string oemId, string launchHandler)
        {
            // Never set to false: the method returns true whenever RegisterOem returns, and a
            // failure arrives only as an exception.
            var isOEMRegistered = true;
            if (oemId == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", oemId");
            }
            // Only null is rejected; empty strings for oemId or launchHandler reach the registry
            // unchanged.
            if (launchHandler == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", launchHandler");
            }
            else
            {
                try
                {
                    velnoTix = (VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                    velnoTix.RegisterOem(oemId, launchHandler);
                }
                catch (COMException ex)
                {
                    log.Error("LaunchEPCHelper :: registerOEM() :: COMException occured " + ex);
                    throw;
                }
                catch (Exception e)
                {
                    throw new LaunchEPCRegException(e.Message);
                }
            }
            return isOEMRegistered;
        }

        /// <summary>
        /// Method calls SetParameter on LaunchEPCRegistry and sets the KeyValPair for expected oemId and parameterValue, parameterName
        /// </summary>
        /// <param name="parameterValue">
        /// @return </param>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public void setParameter(string oemId, string parameterName, string parameterValue)
        {
            if (oemId == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", oemId");
            }

            if (parameterName == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", parameterName");
            }

            // All three must be non-null, but empty strings pass through to the registry.
            if (parameterValue == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", parameterValue");
            }

            try
            {
                velnoTix = (VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                velnoTix.SetParameter(oemId, parameterName, parameterValue);
            }
            catch(COMException ex)
            {
                log.Error("LaunchEPCHelper :: setParameter() :: COMException occured " + ex);
                throw;
            }
            catch (Exception e)
            {
                throw new LaunchEPCRegException(e.Message);
            }
        }

        /// <summary>
        /// Method calls UnRegisterOem on LaunchEPCRegistry and returns true if successfully unregistered else false
        /// </summary>
        /// <exception cref="LaunchEPCRegException">  </exception>
        public bool unRegisterOEM(string oemId)
        {
            // Never set to false: true comes back whenever UnRegisterOem returns, and a failure
            // arrives only as an exception.
            var isOEMUnregistered = true;
            if (oemId == null)
            {
                throw new LaunchEPCRegException(PARAMETER_MUST_NOT_BE_NULL + ", oemId");
            }
            try
            {
                velnoTix = (VelnoTix.CCoVelnoTix)Interaction.CreateObject(SoltaLioConstants.LAUNCH_EPC_COM_CLASS);
                velnoTix.UnRegisterOem(oemId);
            }
            catch (COMException ex)
            {
                log.Error("LaunchEPCHelper :: unRegisterOEM() :: COMException occured " + ex);
                throw;
            }
            catch (Exception e)
            {
               throw new LaunchEPCRegException(e.Message);
            }
            return isOEMUnregistered;
        }
    }
}
