/*
 * Native ink record: a 4-byte Win32 BOOL followed by exactly 31 doubles, so 4 + 248 = 252 bytes,
 * the declared Size.
 */
using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 252)]
    internal struct TInk
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool bEnabled;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.NUM_WAVELENGTHS)]
        public double[] pdRefls;
    }
}
