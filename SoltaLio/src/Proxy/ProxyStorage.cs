/*
 * Keeps one proxy user name and password per Windows user under a current-user registry value,
 * stored as Base64 of "user:password" protected for that user by the data protection API (a value
 * saved before as Base64 of the plain text is still read). ReadCredentials decodes that value. If
 * the key exists but has no such value, it falls back to LegacyLoad and writes the result back
 * through SaveCredentials, so the migration runs once. LegacyLoad checks an XML settings file first
 * and then an older registry value, and both hand their text to LegacyConvertFromString. Every
 * failure is logged and swallowed, so callers get an empty or partly filled credential rather than
 * an exception.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace SoltaLio.Proxy
{
    public class ProxyStorage
    {
        static readonly ILog log = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType
        );
        /// <summary>
        /// Relative to the current-user hive, and shared by reading and saving, so both must open
        /// the same registry view to meet.
        /// </summary>
        static readonly string CREDENTIALS_REGISTRY_KEY = @"Software\Dortatro Business Solutions\ProxySettings";
        static readonly string CREDENTIALS_REGISTRY_VALUE_CREDENTIALS = "Credentials";

        /// <summary>
        /// Never returns null: a missing key yields an empty credential and skips the legacy
        /// migration, which runs only when the key exists without the value.
        /// </summary>
        public static NetworkCredential ReadCredentials()
        {
            NetworkCredential credentials = new NetworkCredential();

            try
            {
                // Reading and saving both open the 64-bit view, so the value written by
                // SaveCredentials is the one read here.
                RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                baseKey = baseKey.OpenSubKey(CREDENTIALS_REGISTRY_KEY, true);

                if (baseKey != null)
                {
                    if (baseKey.GetValueNames().Contains(CREDENTIALS_REGISTRY_VALUE_CREDENTIALS))
                    {
                        log.Debug("found proxy credentials, try to read.");

                        string encodedCredentials = baseKey.GetValue(CREDENTIALS_REGISTRY_VALUE_CREDENTIALS, "").ToString();
                        if (!string.IsNullOrWhiteSpace(encodedCredentials))
                        {
                            byte[] storedCredentials = Convert.FromBase64String(encodedCredentials);
                            try
                            {
                                storedCredentials = ProtectedData.Unprotect(storedCredentials, null, DataProtectionScope.CurrentUser);
                            }
                            catch (CryptographicException)
                            {
                                // Saved before the password was protected: Base64 of the plain text.
                            }
                            // Splitting into at most two parts keeps colons inside the password:
                            // "user:pa:ss" gives user name "user" and password "pa:ss".
                            string[] parts = Encoding.UTF8.GetString(storedCredentials).Split(new char[] { ':' }, 2);
                            if (parts.Length > 0)
                            {
                                credentials.UserName = parts[0];
                            }
                            if (parts.Length > 1)
                            {
                                credentials.Password = parts[1];
                            }
                        }
                    }
                    else
                    {
                        log.Debug("did not find proxy credentials, try to read from legacy locations.");

                        credentials = LegacyLoad();

                        if (credentials == null)
                        {
                            credentials = new NetworkCredential();
                        }
                        // Writes even an empty credential, so the value now exists and later calls
                        // take the decoding branch instead of searching legacy locations again.
                        SaveCredentials(credentials);
                    }

                    baseKey.Close();
                }

            }
            catch (Exception ex)
            {
                log.Error("Error decoding credentials from registry", ex);
            }

            return credentials;
        }

        /// <summary>
        /// A blank user name writes a protected empty value, and ReadCredentials later reads that
        /// back as an empty credential.
        /// </summary>
        public static void SaveCredentials(NetworkCredential credentials)
        {
            try
            {
                string serializedCredentials = "";

                // A password is stored only together with a non-blank user name, and a blank
                // password leaves no colon in the stored text.
                if (!string.IsNullOrWhiteSpace(credentials.UserName))
                {
                    serializedCredentials = credentials.UserName;

                    if (!string.IsNullOrWhiteSpace(credentials.Password))
                    {
                        serializedCredentials += ":" + credentials.Password;
                    }
                }
                if (serializedCredentials != null)
                {
                    string encodedCredentials = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(serializedCredentials), null, DataProtectionScope.CurrentUser));

                    RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                    // CreateSubKey opens the key or creates it if missing, so the first save needs
                    // no setup.
                    baseKey = baseKey.CreateSubKey(CREDENTIALS_REGISTRY_KEY);
                    if (baseKey != null)
                    {
                        baseKey.SetValue(CREDENTIALS_REGISTRY_VALUE_CREDENTIALS, encodedCredentials);
                        baseKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error saving credentials to registry", ex);
            }
        }

        /// <summary>
        /// Returns null when no legacy source holds a value or when reading fails, and
        /// ReadCredentials replaces that with an empty credential.
        /// </summary>
        static NetworkCredential LegacyLoad()
        {

            try
            {
                bool done = false;
                string configPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Dortatro Business Solutions\\ips-settings.xml";

                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap() { ExeConfigFilename = configPath };
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                var configAppSettings = config.AppSettings.Settings;

                foreach (KeyValueConfigurationElement setting in configAppSettings)
                {
                    if (setting.Key.Equals("Proxy"))
                    {
                        // The first "Proxy" setting wins and is Base64-wrapped, so when it exists
                        // the older registry value below is never consulted.
                        return LegacyConvertFromString(Encoding.UTF8.GetString(Convert.FromBase64String(setting.Value)));

                    }
                }
                if (!done)
                {
                    var regKey = Registry.CurrentUser.OpenSubKey(@"Software\Dortatro Business Solutions\ProxySettings\ISActiveX");
                    if (regKey != null)
                    {
                        // Unlike the settings-file entry, this value is passed on without Base64
                        // decoding.
                        var regValue = regKey.GetValue("ProxySettings")?.ToString();
                        if (regValue != null && regValue.Length > 0)
                        {
                            return LegacyConvertFromString(regValue);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                log.Error("Encountered an error trying to retrieve legacy proxy credentials", ex);
            }
            return null;

        }

        /// <summary>
        /// Expects rows split by '|', each "name=value". Only the "auth" row is used, and its value
        /// is Base64 of "user:password". For example, "x=1|auth=…" sets both fields from the
        /// decoded auth text, and if there is no auth row the credential stays empty.
        /// </summary>
        static NetworkCredential LegacyConvertFromString(string value)
        {
            NetworkCredential credentials = new NetworkCredential();

            var rows = value.Split('|');

            for (int i = 0; i < rows.Length; i++)
            {
                var values = rows[i].Split('=');
                if (values.Length > 1)
                {
                    var tokens = values[1].Split(':');
                    if (values[0].Equals("auth"))
                    {
                        // The value is cut from the whole row rather than taken from the '='
                        // split, so trailing '=' Base64 padding survives.
                        string b64Encoded = rows[i].Substring("auth=".Length);
                        string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(b64Encoded)).Split(new char[] { ':' }, 2);
                        if (parts.Length > 0)
                        {
                            credentials.UserName = parts[0];

                        }
                        if (parts.Length > 1)
                        {
                            credentials.Password = parts[1];
                        }
                    }
                }
            }
            return credentials;
        }

    }
}
