/*
 * Builds a colorbar recognition command preloaded with fixed test data rather than caller-supplied
 * setup. The constructor fills the recognition header with a paper spectrum and four ink spectra.
 * It then sets a one-patch colorbar header and adds a single solid patch printed with the first
 * ink at full tint. setupTestData runs after the base constructor. It writes straight into
 * RecognitionHeader, ColorbarHeader, their arrays and Patches without creating any of them.
 */
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    internal class MeasurementTestCommand : RecognitionScanCommand
    {
        public MeasurementTestCommand(long handle) : base(handle)
        {
            setupTestData();
        }

        private void setupTestData()
        {
            setupRecognitionHeader();
            setupColorbarHeader();
            setupPatches();
        }

        private void setupRecognitionHeader()
        {
            RecognitionHeader.bUsePaperBeforeFirstPatch = false;
            // Thirty-one values, one per wavelength, as many as NUM_WAVELENGTHS.
            RecognitionHeader.dPaperRefls = new double[]
            {
                65.16, 76.07, 85.82, 88.6, 89.1, 88.61, 88.03, 87.88, 87.35, 87.23, 87.16, 86.95, 86.67, 86.45, 86.42,
                86.21, 85.95, 86.0, 86.13, 86.21, 86.26, 86.21, 86.18, 86.31, 86.52, 86.81, 87.03, 86.93, 86.72,
                86.6, 86.53
            };
            // A single colorbar, with the sheet length left at 0.
            RecognitionHeader.uiNumColorbars = 1;
            RecognitionHeader.dSheetLength = 0;

            var ink1 = new TInk();
            ink1.bEnabled = true;
            // Each ink spectrum also has 31 values, because TInk marshals pdRefls as a fixed
            // 31-element array.
            ink1.pdRefls = new double[]
            {
                1.7, 1.72, 1.71, 1.72, 1.7, 1.71, 1.7, 1.7, 1.7, 1.69, 1.69, 1.68, 1.66, 1.64, 1.62, 1.6, 1.6, 1.6, 1.6,
                1.6, 1.61, 1.62, 1.64, 1.65, 1.68, 1.7, 1.73, 1.75, 1.76, 1.76, 1.75
            };

            var ink2 = new TInk();
            ink2.bEnabled = true;
            ink2.pdRefls = new double[]
            {
                25.5, 36.44, 44.89, 52.23, 61.25, 67.83, 69.39, 69.72, 68.27, 65.42, 61.32, 54.93, 46.72, 37.58,
                28.43, 19.73, 12.36, 8.0, 5.46, 4.14, 3.61, 3.26, 3.17, 3.23, 3.5, 4.13, 4.73, 4.93, 4.81, 4.39,
                3.67
            };

            var ink3 = new TInk();
            ink3.bEnabled = true;
            ink3.pdRefls = new double[]
            {
                14.02, 15.11, 16.73, 17.93, 18.65, 17.98, 15.69, 12.76, 10.13, 7.92, 6.28, 4.89, 3.86, 3.43, 3.28, 2.95,
                2.77, 1.93, 5.09, 19.25, 37.68, 54.55, 68.36, 74.86, 78.09, 81.11, 83.09, 84.07, 84.52, 84.99, 85.32
            };
            
            var ink4 = new TInk();
            ink4.bEnabled = true;
            ink4.pdRefls = new double[]
            {
                6.28, 4.74, 3.97, 3.39, 3.23, 3.64, 4.57, 5.36, 6.46, 12.68, 27.63, 49.35, 69.7, 78.95, 82.18, 83.2,
                83.35, 83.91, 84.43, 84.86, 85.2, 85.35, 85.53, 86.05, 86.64, 87.21, 87.55, 87.22, 86.77, 86.81, 87.15
            };

            // Only ink slots 0 to 3 are set here; the remaining slots, up to NUM_INKS, are left
            // untouched.
            RecognitionHeader.Inks[0] = ink1;
            RecognitionHeader.Inks[1] = ink2;
            RecognitionHeader.Inks[2] = ink3;
            RecognitionHeader.Inks[3] = ink4;

            RecognitionHeader.bXYManualTrackingEnabled = false;
        }

        private void setupColorbarHeader()
        {
            ColorbarHeader.uiNumPatches = 1;
            // The lock patch index and positions are set to values no real patch here can have:
            // index 65535 on a one-patch bar, and -1 for both coordinates.
            ColorbarHeader.uiLockPatchIndex = ushort.MaxValue;
            ColorbarHeader.dLockPatchXPos = -1;
            ColorbarHeader.dLockPatchYPos = -1;
            ColorbarHeader.eColorbarType = ITXDeviceConstants.ColorbarType.NormalBar;
            ColorbarHeader.dHeight = 5;
        }

        private void setupPatches()
        {
            var patch1 = new TPatchSerialized();
            patch1.dHeight = 5;
            // The patch is square, 5 by 5, matching the colorbar height of 5.
            patch1.dWidth = patch1.dHeight;
            patch1.eType = ITXDeviceConstants.PatchType.PATCH_SOLID;
            patch1.bEnabled = true;
            // Slot 0 of the patch's inks points at Inks[0] with a 100 percent tint, giving a full
            // solid of that ink; the other slots are left as initialized.
            patch1.uiInkIndices[0] = 0;
            patch1.uiInkTintPercentages[0] = 100;
            Patches.Add(patch1);
        }
    }
}
