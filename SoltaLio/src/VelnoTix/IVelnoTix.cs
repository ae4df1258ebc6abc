/*
 * Declares a COM interface, bound by its GUID, for launch registration: checking, registering and
 * unregistering an OEM ID, reading and writing named parameters, and getting a version.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VelnoTix
{

    /// <summary>
    /// ComImport with TypeIdentifier lets the runtime treat this local declaration as equivalent to
    /// the COM type with the same GUID, so no interop assembly has to be referenced.
    /// </summary>
    [ComImport]
    [Guid("3246FE25-758A-4121-8B07-FDDFE5B9A2A3")]
    [TypeIdentifier]
    public interface IVelnoTix
    {
        /// <summary>
        /// InternalCall marks the bodies as supplied through COM interop, and strings cross as
        /// BSTRs. The DispId numbers must match the COM object's dispatch IDs, since late-bound
        /// calls are routed by number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        bool IsOemRegistered([In][MarshalAs(UnmanagedType.BStr)] string bstrOemId);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        string GetParameter([In][MarshalAs(UnmanagedType.BStr)] string bstrOemId, [In][MarshalAs(UnmanagedType.BStr)] string bstrName);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetParameter([In][MarshalAs(UnmanagedType.BStr)] string bstrOemId, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [MarshalAs(UnmanagedType.BStr)][In] string bstrValue);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterOem([In][MarshalAs(UnmanagedType.BStr)] string bstrOemId, [In][MarshalAs(UnmanagedType.BStr)] string bstrLaunchHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void UnRegisterOem([In][MarshalAs(UnmanagedType.BStr)] string bstrOemId);

        [DispId(9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetVersion();

    }
}
