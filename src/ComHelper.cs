using System;
using System.Runtime.InteropServices;

namespace QuasaRix
{
    /// <summary>
    /// Gets a COM class factory straight from a filter DLL, without the class being registered.
    /// The DLL is found through the DLL search path (MainForm adds the filters folder to it).
    /// </summary>
    internal static class ComHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        private delegate int DllGetClassObject(ref Guid clsid, ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object classFactory);

        /// <summary>
        /// Returns null when the DLL, its DllGetClassObject export or the class is missing.
        /// </summary>
        public static IClassFactory GetClassFactory(string dllName, string filterPersistClass)
        {
            IntPtr dllHandle = LoadLibrary(dllName);
            if (dllHandle == IntPtr.Zero)
            {
                return null;
            }
            IntPtr entryPoint = GetProcAddress(dllHandle, "DllGetClassObject");
            if (entryPoint == IntPtr.Zero)
            {
                return null;
            }
            DllGetClassObject getClassObject = (DllGetClassObject)Marshal.GetDelegateForFunctionPointer(entryPoint, typeof(DllGetClassObject));
            Guid clsid = new Guid(filterPersistClass);
            Guid iidClassFactory = typeof(IClassFactory).GUID;
            object factory;
            if (getClassObject(ref clsid, ref iidClassFactory, out factory) != 0)
            {
                return null;
            }
            return factory as IClassFactory;
        }
    }
}
