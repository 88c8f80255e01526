/*
 * Declares the COM dual interface of the download manager, matched by its GUID. It exposes calls
 * to start and cancel a download by ID and to manage a window hook; all are dispatched through COM
 * interop.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CSEXWBDLMANLib
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("5E0CF8CC-2057-4566-B5F6-9AE817E3FB0A")]
    public interface IcsDLMan
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadUrlAsync([In][MarshalAs(UnmanagedType.BStr)] string URL, [In][Out] ref int dlUID);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelFileDownload([In] int dlUID);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetupWindowsHook([In] WINDOWSHOOK_TYPES lHookType, [In] int hwndTargetWnd, [In] bool bStart, [In][Out] ref int lUWMHookMsgID);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void HookProcNCode([In] WINDOWSHOOK_TYPES lHookType, [In][Out] ref int nCode);
    }
}
