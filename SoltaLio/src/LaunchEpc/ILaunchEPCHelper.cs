/*
 * Contract for registering and removing launch handlers per OEM ID, reading and writing per-OEM
 * named parameters, and reporting a version.
 */
namespace SoltaLio.LaunchEpc
{
    public interface ILaunchEPCHelper
    {
        bool isOEMRegistered(string oemId);
        bool registerOEM(string oemId, string launchHandler);
        bool unRegisterOEM(string oemId);
        string getParameter(string oemId, string parameterName);
        void setParameter(string oemId, string parameterName, string parameterValue);
        string getVersion();
    }
}
