/*
 * Native CIE L*a*b* triple made of three packed doubles, 3 × 8 = 24 bytes, in the order L, a, b.
 */
using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct CieLabCoord
    {
        public double L;
        public double a;
        public double b;
    }
}
