/*
 * Stand-in for the PQIntegrationAssistant3 COM server (PIA3), a host program with its own user
 * interface that cannot be had here. It keeps its state for the process, as the real component
 * does: session data and formats by session, parts by client, and the language. Processing the
 * parts writes them, one line each, to its log PQIntegrationAssistant3.log in the application
 * folder and clears them. Created by its ProgId through Interaction.CreateObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace PQIntegrationAssistant3
{
    /// <summary>
    /// The members of the component that SoltaLio calls.
    /// </summary>
    public interface PQPIA
    {
        void PIA_AddPart(string clientId, string partNumber, string partQuantity, string partDescription);
        bool Set_PIA_Language(string cultureCode);
        object PIA_GetFormatsData();
        string Get_PIA_Language();
        string PIA_GetSessionData();
        bool PIA_InitializeSessionEX(string clientId, string sessionKey, string sessionDataXml, ref Array partFormats);
        void PIA_ProcessParts(string clientId, string sessionKey);
        void PIA_SetupSessionEX(string clientId, ref string sessionName, string sessionDataXml, ref Array partFormats);
    }

    [ProgId("PQIntegrationAssistant3.PQPIA")]
    public class PQPIAClass : PQPIA
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, KeyValuePair<string, string[]>> sessions = new Dictionary<string, KeyValuePair<string, string[]>>();
        private static readonly Dictionary<string, List<string[]>> parts = new Dictionary<string, List<string[]>>();
        private static string lastSession;
        private static string language = "en-US";

        public void PIA_AddPart(string clientId, string partNumber, string partQuantity, string partDescription)
        {
            lock (sync)
            {
                if (!parts.ContainsKey(clientId))
                {
                    parts[clientId] = new List<string[]>();
                }
                parts[clientId].Add(new[] { partNumber, partQuantity, partDescription });
            }
        }

        public bool Set_PIA_Language(string cultureCode)
        {
            lock (sync)
            {
                language = cultureCode;
                return true;
            }
        }

        public string Get_PIA_Language()
        {
            lock (sync)
            {
                return language;
            }
        }

        public object PIA_GetFormatsData()
        {
            lock (sync)
            {
                return lastSession == null ? new string[0] : sessions[lastSession].Value;
            }
        }

        public string PIA_GetSessionData()
        {
            lock (sync)
            {
                return lastSession == null ? "" : sessions[lastSession].Key;
            }
        }

        public bool PIA_InitializeSessionEX(string clientId, string sessionKey, string sessionDataXml, ref Array partFormats)
        {
            keep(sessionKey, sessionDataXml, partFormats);
            try
            {
                new XmlDocument().LoadXml(sessionDataXml);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public void PIA_ProcessParts(string clientId, string sessionKey)
        {
            lock (sync)
            {
                List<string[]> clientParts;
                if (parts.TryGetValue(clientId, out clientParts))
                {
                    foreach (string[] part in clientParts)
                    {
                        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PQIntegrationAssistant3.log"),
                            sessionKey + ": " + string.Join(", ", part) + Environment.NewLine);
                    }
                    parts.Remove(clientId);
                }
            }
        }

        public void PIA_SetupSessionEX(string clientId, ref string sessionName, string sessionDataXml, ref Array partFormats)
        {
            keep(sessionName, sessionDataXml, partFormats);
        }

        private static void keep(string session, string sessionDataXml, Array partFormats)
        {
            lock (sync)
            {
                string[] formats = new string[partFormats == null ? 0 : partFormats.Length];
                if (partFormats != null)
                {
                    Array.Copy(partFormats, formats, formats.Length);
                }
                sessions[session] = new KeyValuePair<string, string[]>(sessionDataXml, formats);
                lastSession = session;
            }
        }
    }
}
