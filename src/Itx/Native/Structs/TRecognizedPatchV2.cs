using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    /// <summary>
    /// A patch as the instrument recognized and measured it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class TRecognizedPatchV2
    {
        public uint uiPatchIndex;
        public ITXDeviceConstants.PatchType ePatchType;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bEnabled;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bValid;
        public double dXPosCenterPatch;
        /// <summary>
        /// Reflectance in percent, one value per wavelength.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.NUM_WAVELENGTHS)]
        public double[] dM0Refls = new double[ITXDeviceConstants.NUM_WAVELENGTHS];
        public DensityStruct tM0Density;
    }
}
