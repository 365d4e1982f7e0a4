/*
 * Header record for one colour bar, packed with Pack = 1 so its fields lie in declared order with
 * no padding between them. The bar's patch records follow it in the same byte stream.
 */
using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    /// <summary>
    /// Describes one colour bar; its patch records follow it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class TColorbarHeader
    {
        public uint uiNumPatches;
        public uint uiLockPatchIndex;
        public double dLockPatchXPos;
        public double dLockPatchYPos;
        public double dX1Position;
        public double dX2Position;
        public double dY1Position;
        public double dY2Position;
        public ITXDeviceConstants.ColorbarType eColorbarType;
        public double dHeight;
    }
}
