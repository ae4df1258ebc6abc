using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace SoltaLio.ActiveXLicensing
{
    public interface IActiveXLicensingHelper
    {
        String getMachineID();
        String getMachineDescription();
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class ActiveXLicensingHelper : IActiveXLicensingHelper
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns true when hostName is already a literal address or resolves through DNS. A
        /// single address is taken whatever its family; among several, the first IPv4 one wins, and
        /// if none is IPv4 the result is false. Any lookup error is swallowed and reported as false
        /// with a null address.
        /// </summary>
        private static bool GetResolvedIPAddress(String hostName, out IPAddress resolvedIP)
	{
		bool isResolved = false;
		IPHostEntry machineInfo = null;
		
		try
		{
			if (!IPAddress.TryParse(hostName, out resolvedIP))
			{
				machineInfo = Dns.GetHostEntry(hostName);
				if (machineInfo != null && machineInfo.AddressList != null && machineInfo.AddressList.Length > 0)
				{
					if(machineInfo.AddressList.Length == 1)
					{
                        resolvedIP = machineInfo.AddressList[0];
					    isResolved = true;
					}
					else
					{
						foreach (IPAddress ipAddress in machineInfo.AddressList)
						{
							if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
							{
                                resolvedIP = ipAddress;
								isResolved = true;
								break;
							}
						}
					}
					
				}
			}
			else
				isResolved = true;
		}
		catch
		{
			isResolved = false;
            resolvedIP = null;
		}
		
		return isResolved;
	}
		
                public String getMachineDescription()
                {
                String machineDescription = null;
			try
			{
				machineDescription = Dns.GetHostEntry(Dns.GetHostName()).HostName;
				IPAddress resolvedIPAddress = null;
				
				// If the name cannot be resolved to an address, the description stays the bare
				// host name without the parenthesised part.
				if (GetResolvedIPAddress(machineDescription, out resolvedIPAddress))
					machineDescription = machineDescription + "(" + resolvedIPAddress.ToString() + ")";
			}
			catch (Exception e)
			{
				throw new ActiveXLicensingException(e.Message);
			}
			
			return machineDescription;
        }
		
        public String getMachineID()
        {
            try
            {
                String exePath = AssemblyDirectory + "\\LicensingMachineID.exe";
                log.Debug("Using:" + exePath);
                
                Process p = new Process
                {
                    StartInfo =
                    {
                        FileName = exePath,
                        Arguments = "",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true
                    }
                };
                p.Start();

                // Standard output is read to the end before WaitForExit so the child cannot stall
                // on a full pipe. The whole output, including any trailing newline, becomes the
                // ID.
                string output = p.StandardOutput.ReadToEnd();
                string err = p.StandardError.ReadToEnd();

                p.WaitForExit();

                String machineID = output;
                log.Debug("Extracted Machine ID:" + machineID);
                return machineID;
            }
            catch (Exception e)
            {
                log.Error("Error extracting Machine ID:", e);
                throw new ActiveXLicensingException(e.Message);
            }
        }
                private static string AssemblyDirectory
                {
                    get
                    {
                        // CodeBase is a file URI, so it is converted to a local path before the
                        // directory is taken.
                        return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    }
                }
    }
}
