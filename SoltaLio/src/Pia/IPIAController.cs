/*
 * Contract for a parts session. A caller sets up or initializes it with a client ID, session name,
 * XML data and part formats, then adds parts one at a time and processes them. It can also read
 * the language or change it by culture code.
 */
using System;

namespace SoltaLio.Pia
{
    public interface IPIAController
    {
        string setupSessionEX(String clientID, String sessionName, String sessionDataXML, string[] arrayPartFormats);
        string getSessionData();
        string[] getFormatsData();
        bool initializeSessionEX(String clientID, String sessionName, String sessionDataXML, string[] arrayPartFormats);
        void addPart(String clientId, String partNumber, String partQuantity, String partDescription);
        void processParts(String clientId, String sessionName);
        string getLanguage();
        bool changeLanguage(string cultureCode);
        void sendPreConfigPartFormats(string[] arrayPartFormats);
    }
}
