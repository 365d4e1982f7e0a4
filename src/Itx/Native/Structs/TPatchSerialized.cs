using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    /// <summary>
    /// One patch of a colour bar: its type, size and the inks printed in it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class TPatchSerialized
    {
        public ITXDeviceConstants.PatchType eType;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bEnabled;
        public double dWidth;
        public double dHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.INKS_PER_PATCH)]
        public uint[] uiInkIndices = new uint[ITXDeviceConstants.INKS_PER_PATCH];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.INKS_PER_PATCH)]
        public uint[] uiInkTintPercentages = new uint[ITXDeviceConstants.INKS_PER_PATCH];
    }
}
