using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    /// <summary>
    /// Where the instrument locked onto the colour bar.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class TLockPatch
    {
        public uint uiLockPatchIndex;
        public double dLockPatchXPos;
    }
}
