/*
 * WCF service contract through which launch parameters arrive as one string, with IsAlive to check
 * that the service answers.
 */
using System.ServiceModel;

namespace SoltaLio.MonitorLaunchEPC
{
    [ServiceContract(Namespace = "https://parts-launch.example")]
    public interface LaunchEPCInterface
    {
        [OperationContract]
        void SendEPCParams(string epcParams);

        [OperationContract]
        bool IsAlive();

    }
}
