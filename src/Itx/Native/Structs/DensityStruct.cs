/*
 * Nine packed doubles, 9 × 8 = 72 bytes, with per-channel densities in declared field order.
 */
using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 72)]
    public struct DensityStruct
    {
        public double v, c, m, y, r, g, b, h1, h2;
    }
}
