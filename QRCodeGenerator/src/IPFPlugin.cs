/*
 * Declares a dispatch-only COM interface that a host calls to give a plugin its context, get its
 * title, edit and evaluate variables, read the last error and run setup. Each method returns an
 * int status, and strings cross as BSTRs.
 */
using System;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;

namespace QRCodeGenerator
{
    /// <summary>
    /// COM callers find the interface by this fixed GUID, so changing it breaks hosts bound to it.
    /// </summary>
    [Guid("81B8413B-A736-4531-A47F-4BB01D15E563")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPFPlugin
    {
        /// <summary>
        /// PreserveSig returns the int as the COM result instead of turning failures into
        /// exceptions. Late-bound callers invoke methods by these DispIds.
        /// </summary>
        [DispId(1)]
        [PreserveSig]
        int SetPageflexContext(
          [MarshalAs(UnmanagedType.VariantBool)] bool bRunTime,
          [MarshalAs(UnmanagedType.VariantBool)] bool bServer,
          [MarshalAs(UnmanagedType.BStr)] string projectDir);

        [DispId(2)]
        [PreserveSig]
        int GetTitle(
          [MarshalAs(UnmanagedType.BStr)] ref string title);

        [DispId(3)]
        [PreserveSig]
        int EditVariable(
           [MarshalAs(UnmanagedType.IDispatch)] Object pdspVars,
           [MarshalAs(UnmanagedType.BStr)] string variableName,
           [MarshalAs(UnmanagedType.I4)] int kind,
           [MarshalAs(UnmanagedType.VariantBool)] bool bFile,
           [MarshalAs(UnmanagedType.BStr)] ref string pluginPrivateData);

        [DispId(4)]
        [PreserveSig]
        int EvaluateVariable(
          [MarshalAs(UnmanagedType.IDispatch)] Object pdspVars,
          [MarshalAs(UnmanagedType.BStr)] string variableName,
          [MarshalAs(UnmanagedType.I4)] int kind,
          [MarshalAs(UnmanagedType.VariantBool)] bool bFile,
          [MarshalAs(UnmanagedType.BStr)] string pluginPrivateData,
          [MarshalAs(UnmanagedType.VariantBool)] bool bLowRes,
          [MarshalAs(UnmanagedType.BStr)] ref string variableValue);

        [DispId(5)]
        [PreserveSig]
        int GetLastError(
          [MarshalAs(UnmanagedType.I4)] ref int errorNum,
          [MarshalAs(UnmanagedType.BStr)] ref string errorString);

        [DispId(6)]
        [PreserveSig]
        int SetupPlugin();
    }
}
