/*
 * Declares enumerations for job status and encoding complexity, plus a managed declaration of the
 * COM class factory interface.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuasaRix.Properties;
using System.Runtime.InteropServices;

namespace QuasaRix
{
    using System.Management;

    public enum JobStatus
    {
        UNDO,
        Transcoding,
        Pause,
        SUCCEED,
        FAIL,
        STOP,
    };

    public enum EncodingComplexity
    {
        verylow,
        low,
        medium,
        high,
    };

    /// <summary>
    /// This GUID is the standard COM IClassFactory identifier, so the runtime queries a COM object
    /// for that interface when casting to this type.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    [Guid("00000001-0000-0000-C000-000000000046")]
    internal interface IClassFactory
    {
        void CreateInstance([MarshalAs(UnmanagedType.Interface)] object pUnkOuter, ref Guid refiid, [MarshalAs(UnmanagedType.Interface)] out object ppunk);

        void LockServer(bool fLock);
    }
}
