using System;
using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native
{
    /// <summary>
    /// An event as the communication library hands it to a listener.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct XdsEvent
    {
        public ITXDeviceConstants.EventId ulId;
        public uint ulSubClass;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszDesc;
        public IntPtr puchData;
        public uint ulDataLength;
    }
}
