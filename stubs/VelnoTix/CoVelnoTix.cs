/*
 * Stand-in for the VelnoTix launch registration COM component (ProgId VelnoTix.CoVelnoTix), which
 * cannot be had here. Each registered OEM is a key under HKEY_CURRENT_USER\Software\VelnoTix
 * (Mono keeps it in ~/.mono/registry): its default value is the OEM's launch handler and its
 * named values are the OEM's parameters, so later calls and later runs see them.
 * Interaction.CreateObject finds the class by its ProgId in the application folder.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace VelnoTix
{
    [ProgId("VelnoTix.CoVelnoTix")]
    public class CoVelnoTix : CCoVelnoTix
    {
        /// <summary>
        /// The key of an OEM. An empty ID would name the key that holds all OEMs, so it is refused.
        /// </summary>
        private static string oemKey(string oemId)
        {
            if (oemId.Length == 0)
            {
                throw new ArgumentException("OEM ID must not be empty");
            }
            return @"Software\VelnoTix\" + oemId;
        }

        /// <summary>
        /// An OEM is registered while its key exists.
        /// </summary>
        public bool IsOemRegistered(string bstrOemId)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(oemKey(bstrOemId)))
            {
                return key != null;
            }
        }

        /// <summary>
        /// The named parameter of the OEM, or null when the OEM or the parameter is unknown.
        /// </summary>
        public string GetParameter(string bstrOemId, string bstrName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(oemKey(bstrOemId)))
            {
                return key == null ? null : key.GetValue(bstrName) as string;
            }
        }

        /// <summary>
        /// Keeps the named parameter of a registered OEM.
        /// </summary>
        public void SetParameter(string bstrOemId, string bstrName, string bstrValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(oemKey(bstrOemId), true))
            {
                if (key == null)
                {
                    throw new ArgumentException("OEM is not registered: " + bstrOemId);
                }
                key.SetValue(bstrName, bstrValue);
            }
        }

        /// <summary>
        /// Registers the OEM, or replaces its launch handler when it is registered already.
        /// </summary>
        public void RegisterOem(string bstrOemId, string bstrLaunchHandler)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(oemKey(bstrOemId)))
            {
                key.SetValue("", bstrLaunchHandler);
            }
        }

        /// <summary>
        /// Removes the OEM with its launch handler and parameters; an unknown OEM is left as it is.
        /// </summary>
        public void UnRegisterOem(string bstrOemId)
        {
            Registry.CurrentUser.DeleteSubKeyTree(oemKey(bstrOemId), false);
        }

        /// <summary>
        /// The version of this stand-in's assembly.
        /// </summary>
        public string GetVersion()
        {
            return typeof(CoVelnoTix).Assembly.GetName().Version.ToString();
        }
    }
}
