/*
 * Stand-in for the interop assembly of the VelnoTix type library, which cannot be had here.
 * SoltaLio embeds IVelnoTix as a local type ([TypeIdentifier]); the compiler takes this declaration,
 * of the same name and GUID, as the type that local one stands for, so the VelnoTix stand-in can
 * implement SoltaLio's CCoVelnoTix.
 */
using System.Runtime.InteropServices;

namespace VelnoTix
{
    /// <summary>
    /// The members of the component's interface, as its type library declares them.
    /// </summary>
    [ComImport]
    [Guid("3246FE25-758A-4121-8B07-FDDFE5B9A2A3")]
    public interface IVelnoTix
    {
        bool IsOemRegistered(string bstrOemId);

        string GetParameter(string bstrOemId, string bstrName);

        void SetParameter(string bstrOemId, string bstrName, string bstrValue);

        void RegisterOem(string bstrOemId, string bstrLaunchHandler);

        void UnRegisterOem(string bstrOemId);

        string GetVersion();
    }
}
