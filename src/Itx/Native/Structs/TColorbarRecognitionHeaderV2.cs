using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native.Structs
{
    /// <summary>
    /// The first record of a scan command: paper, inks and how to recognize the bars.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class TColorbarRecognitionHeaderV2
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUsePaperBeforeFirstPatch;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bXYManualTrackingEnabled;
        public ITXDeviceConstants.DensityStatus eDensityStatus;
        public ITXDeviceConstants.Alignment eAlignment;
        public uint uiNumColorbars;
        public double dSheetLength;
        /// <summary>
        /// Paper reflectance in percent, one value per wavelength.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.NUM_WAVELENGTHS)]
        public double[] dPaperRefls = new double[ITXDeviceConstants.NUM_WAVELENGTHS];
        /// <summary>
        /// The inks by slot; patches name them by index.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ITXDeviceConstants.NUM_INKS)]
        public TInk[] Inks = new TInk[ITXDeviceConstants.NUM_INKS];
    }
}
