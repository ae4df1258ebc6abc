/*
 * Declares the COM contracts for the browser-side control. These are the dispatch interface that
 * page script calls, the dispatch event interface that carries responses back, and the imported
 * object-safety interface with its option bits.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace IEPlugin
{
    /// <summary>
    /// Outgoing dispatch interface: a script handler attached to responseEvent receives each
    /// response string under dispatch ID 1.
    /// </summary>
    [Guid("ECA5DD1D-096E-440c-BA6A-0118D351650B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IComEvents
    {
        [DispId(1)]
        void responseEvent(string args);
    }

    [Guid("4B3AE7D8-FB6A-4558-8A96-BF82B54F329C")]
    [ComVisible(true)]
    public interface IIPSLauncher
    {
        bool Connect();
        void SendRequestToIPS(string request);
        void ShowDebugConsole();
        string GetPluginVersion();
        void Disconnect();
    }

    /// <summary>
    /// PreserveSig keeps each returned HRESULT as a plain value instead of turning failure codes
    /// into exceptions.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        long GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        long SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions);
    }

    /// <summary>
    /// Bit values combined with OR; IPSLauncher advertises only the first two.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public enum ObjectSafetyOptions
    {
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001, // Caller of interface may be untrusted
        INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002, // Data passed into interface may be untrusted
        INTERFACE_USES_DISPEX = 0x00000004, // Object knows to use IDispatchEx
        INTERFACE_USES_SECURITY_MANAGER = 0x00000008 // Object knows to use IInternetHostSecurityManager         
    }
}
