using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Media.Animation;
using Talrebex.Core.Color;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Talrebex.Core.Globalization;
using Talrebex.Gui.Desktop.CustomMessageBox;
using Itx2DevicePlugin.Itx.Native.Commands;
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Helpers
{
	/// <summary>
	/// Sets up a measurement command before sending it to the ITX device.
	/// </summary>
	internal class MeasurementCommandSetup
	{
		/// <summary>
		/// Kept as given and enumerated again by both getPaperwhiteSpectrum and setupPatches, so it
		/// should be a collection that can be read more than once with the same result.
		/// </summary>
		private readonly IEnumerable<IJobStripPatch> jobStripPatches;

		/// <summary>
		/// Gets or sets the density method.
		/// </summary>
		/// <value>
		/// The density method.
		/// </value>
		public DensityMethod DensityMethod { get; set; }

		/// <summary>
		/// Gets or sets the lock patch.
		/// </summary>
		/// <value>
		/// The lock patch.
		/// </value>
		public TLockPatch LockPatch { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [flip color strip].
		/// </summary>
		/// <value>
		/// <c>true</c> if [flip color strip]; otherwise, <c>false</c>.
		/// </value>
		public bool FlipColorStrip { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [override offset].
		/// </summary>
		/// <value>
		/// <c>true</c> if [override offset]; otherwise, <c>false</c>.
		/// </value>
		public bool OverrideOffset { get; set; }

		/// <summary>
		/// Gets or sets the override y1 value.
		/// </summary>
		/// <value>
		/// The override y1 value.
		/// </value>
		public double OverrideY1Value { get; set; }

		/// <summary>
		/// Gets or sets the override y2 value.
		/// </summary>
		/// <value>
		/// The override y2 value.
		/// </value>
		public double OverrideY2Value { get; set; }

		/// <summary>
		/// Gets or sets the override x1 value.
		/// </summary>
		/// <value>
		/// The override x1 value.
		/// </value>
		public double OverrideX1Value { get; set; }

		/// <summary>
		/// Gets or sets the override x2 value.
		/// </summary>
		/// <value>
		/// The override x2 value.
		/// </value>
		public double OverrideX2Value { get; set; }

		/// <summary>
		/// Gets or sets the width of the patch.
		/// </summary>
		/// <value>
		/// The width of the patch.
		/// </value>
		public double PatchWidth { get; set; }

		/// <summary>
		/// Gets or sets the height of the patch.
		/// </summary>
		/// <value>
		/// The height of the patch.
		/// </value>
		public double PatchHeight { get; set; }

		/// <summary>
		/// Gets or sets the colorbar alignment.
		/// </summary>
		/// <value>
		/// The colorbar alignment.
		/// </value>
		public ColorbarAlignment ColorbarAlignment { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to ignore missing spectral curves.
		/// Solids without a spectral curve get default reflectance values; for inks
		/// other than CMYK a warning is shown unless this is set.
		/// </summary>
		/// <value>
		///   <c>true</c> to suppress the warning for missing spectral curves; otherwise, <c>false</c>.
		/// </value>
		public bool IgnoreMissingSpectralCurves { get; set; }

		/// <summary>
		/// Gets the unique solids in the JobStrip.
		/// </summary>
		/// <value>
		/// The unique solids in the JobStrip.
		/// </value>
		public IEnumerable<IJobStripPatch> SolidColors { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasurementCommandSetup"/> class.
		/// </summary>
		/// <param name="jsp">The JSP.</param>
		public MeasurementCommandSetup(IEnumerable<IJobStripPatch> jsp)
		{
			// SolidColors is computed once here, so solids added to the source later are not seen
			// by Setup.
			jobStripPatches = jsp;
			SolidColors = extractUniqueSolids(jobStripPatches);
		}

		/// <summary>
		/// Sets up a measurement command.
		/// </summary>
		/// <param name="command">The command.</param>
		public void Setup(MeasurementCommand command)
		{
			// The flip flag is copied before the headers are built; the headers and patches
			// themselves are not reordered here.
			command.FlipColorStrip = FlipColorStrip;

			setupRecognitionHeader(command);
			setupColorbarHeader(command);
			setupPatches(command);
		}

		/// <summary>
		/// Sets up the recognition header of the device command
		/// </summary>
		/// <param name="m">The command.</param>
		private void setupRecognitionHeader(MeasurementCommand m)
		{
			// Manual tracking is enabled exactly when the override offsets are written in
			// setupColorbarHeader, so both follow OverrideOffset together.
			m.RecognitionHeader.bXYManualTrackingEnabled = OverrideOffset;
			m.RecognitionHeader.bUsePaperBeforeFirstPatch = false;
			m.RecognitionHeader.dPaperRefls = getPaperwhiteSpectrum();
			m.RecognitionHeader.uiNumColorbars = 1;
			m.RecognitionHeader.dSheetLength = 0;

			// Only DensityMethod.Basic maps to Status E; every other density method is sent as
			// Status T.
			m.RecognitionHeader.eDensityStatus = DensityMethod == DensityMethod.Basic
				? ITXDeviceConstants.DensityStatus.STATUS_E
				: ITXDeviceConstants.DensityStatus.STATUS_T;

			// Throws ArgumentOutOfRangeException for an alignment value outside the four handled
			// cases, before any ink is written.
			initializeColorbarAlignment(m);

			foreach (var ink in SolidColors)
			{
				var inkStruct = generateInk(ink);
				// Inks are stored by their first slot, so Slot1 must be a valid index into the
				// Inks array; one solid per slot reaches here because of extractUniqueSolids.
				m.RecognitionHeader.Inks[ink.Slot1] = inkStruct;
			}
		}

		/// <summary>
		/// Initializes the colorbar alignment.
		/// </summary>
		/// <param name="m">The measurement command.</param>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		private void initializeColorbarAlignment(MeasurementCommand m)
		{
			switch (ColorbarAlignment)
			{
			case ColorbarAlignment.Auto:
				m.RecognitionHeader.eAlignment = ITXDeviceConstants.Alignment.AutoAlignment;
				break;
			case ColorbarAlignment.Left:
				m.RecognitionHeader.eAlignment = ITXDeviceConstants.Alignment.LeftAlignment;
				break;
			case ColorbarAlignment.Center:
				m.RecognitionHeader.eAlignment = ITXDeviceConstants.Alignment.CenterAlignment;
				break;
			case ColorbarAlignment.Right:
				m.RecognitionHeader.eAlignment = ITXDeviceConstants.Alignment.RightAlignment;
				break;
			default:
				// Reached for any enum value without a device alignment, including values cast
				// from integers.
				throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Keeps one solid per Slot1, the last one in strip order winning. For solids on slots 0,
		/// 2, 0 the result holds two patches, the second slot-0 solid replacing the first. An empty
		/// strip gives an empty sequence.
		/// </summary>
		private IEnumerable<IJobStripPatch> extractUniqueSolids(IEnumerable<IJobStripPatch> jsps)
		{
			var slotDictionary = new Dictionary<int, IJobStripPatch>();

			var solidJsps = jsps.Where(jsp => jsp.IsSolid);

			foreach (var jsp in solidJsps)
			{
				slotDictionary[jsp.Slot1] = jsp;
			}

			// Dictionary values are returned live; the order follows the dictionary and is not
			// guaranteed to match strip order.
			return slotDictionary.Values;
		}

		private TInk generateInk(IJobStripPatch jsp)
		{
			// Solids without a measured spectrum fall back to built-in curves chosen by name.
			if (!jsp.HasSpectrum)
			{
				return generateInkFromProcess(jsp);
			}

			// Only samples from 400 to 700 nm are kept, and fractional reflectance is scaled to
			// percent, e.g. 0.4123 becomes 41.23. The array length depends on the spectrum's
			// sampling interval.
			return new TInk
			{
				bEnabled = true,

				pdRefls = jsp.AsSpectrum.Values
							  .Where(sample => sample.WaveLength >= 400 && sample.WaveLength <= 700)
							  .Select(sample => sample.Value * 100).ToArray()
			};
		}

		/// <summary>
		/// Retrieves the spectral curve of the Paperwhite in the JobStrip.
		/// </summary>
		/// <returns>The spectral curve of the Paperwhite in the JobStrip.</returns>
		private double[] getPaperwhiteSpectrum()
		{
			// The first paper-white patch with a spectrum wins; later ones are ignored.
			foreach (var patch in jobStripPatches)
			{
				if (patch.IsPaperWhite && patch.HasSpectrum)
				{
					// Same 400 to 700 nm filter and percent scaling as for inks.
					return patch.AsSpectrum.Values.Where(
						sample => sample.WaveLength >= 400 && sample.WaveLength <= 700).Select(
							sample => sample.Value * 100).ToArray();
				}
			}

			// Used when no paper-white patch has a spectrum; 31 values, matching the fallback ink
			// curves.
			return new[]
			{
				38.93, 61.35, 85.03, 94.66, 92.41, 89.65, 88.03, 86.76, 85.65, 84.68, 83.85, 83.2, 82.66, 82.18, 81.73, 81.3, 80.9,
				80.53, 80.39, 80.56, 80.77, 80.77, 80.76, 80.99, 81.37, 81.69, 81.88, 81.95, 81.96, 81.99, 82.04
			};
		}

		private TInk generateInkFromProcess(Talrebex.Core.Data.Models.IComparable patch)
		{
			// A null or empty name throws here rather than falling through to the generic curve.
			if (patch.Name == null) throw new NullReferenceException("Invalid patch name, name is null");
			if (patch.Name.Length <= 0) throw new Exception("Invalid patch name");

			// Only the first letter counts, case-insensitively, so any name starting with C, M, Y
			// or K gets that process curve.
			switch (patch.Name.ToUpperInvariant()[0])
			{
			case 'C':
				return new TInk
				{
					bEnabled = true,
					pdRefls = new[]
					{
						16.68, 29.94, 47.24, 59.66, 65.13, 68.78, 71.12, 71.24, 69.67, 67.11, 63d, 56.85, 49.42, 41.31, 32.09, 22.56,
						14.90, 9.81, 6.91, 5.47, 4.72, 4.26, 4.04, 4.11, 4.50, 5.23, 6.09, 6.66, 6.62, 5.92, 5.00
					}
				};
			case 'M':
				return new TInk
				{
					bEnabled = true,
					pdRefls = new[]
					{
						12.67, 16.84, 20.98, 23.31, 23.56, 22.45, 20.07, 16.74, 13.48, 10.82, 8.40, 6.13, 4.59, 3.84, 3.33, 2.78, 2.44,
						2.62, 4.34, 12.05, 33.81, 57.68, 67.79, 73.26, 77.45, 79.56, 80.28, 80.79, 81.31, 81.80, 82.27
					}
				};
			case 'Y':
				return new TInk
				{
					bEnabled = true,
					pdRefls = new[]
					{
						8.97, 8.51, 7.60, 6.21, 5.34, 5.54, 5.99, 5.90, 7.11, 14.05, 31.95, 53.59, 67.58, 74.22, 76.31, 77.02, 77.27,
						77.31, 77.63, 78.53, 79.47, 79.86, 80.06, 80.61, 81.41, 82.14, 82.56, 82.54, 82.44, 82.64, 83.05
					}
				};
			case 'K':
				return new TInk
				{
					bEnabled = true,
					pdRefls = new[]
					{
						2.81, 3.22, 3.57, 3.75, 3.80, 3.84, 3.89, 3.96, 4.04, 4.08, 4.11, 4.13, 4.16, 4.19, 4.15, 3.99, 3.82, 3.74, 3.75,
						3.81, 3.89, 3.94, 4.03, 4.21, 4.43, 4.61, 4.73, 4.82, 4.89, 4.96, 5.02
					}
				};
			}

			// Any other first letter gets a generic curve and, unless suppressed, a blocking
			// message box, so this can stop setup until the user clicks OK.
			if (!IgnoreMissingSpectralCurves)
			{
				WpfMessageBox.Show($"No spectral information found for {patch.Name}; ITX recognition may fail", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}

			return new TInk
			{
				bEnabled = true,
				pdRefls = new[]
				{
					25.50, 36.44, 44.89, 52.23, 61.25, 67.83, 69.39, 69.72, 68.27, 65.42, 61.32, 54.93, 46.72, 37.58, 28.43, 19.73,
					12.36, 8, 5.46, 4.14, 3.61, 3.26, 3.17, 3.23, 3.50, 4.13, 4.73, 4.93, 4.81, 4.39, 3.67
				}
			};
		}

		/// <summary>
		/// Sets up the colorbar header of the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		private void setupColorbarHeader(MeasurementCommand m)
		{
			// A null LockPatch means the bar is measured unlocked.
			if (LockPatch != null)
			{
				m.ColorbarHeader.uiLockPatchIndex = LockPatch.uiLockPatchIndex;
				m.ColorbarHeader.dLockPatchXPos = LockPatch.dLockPatchXPos;
				// The Y position of the lock patch is always -1 here, even when a lock patch is
				// given.
				m.ColorbarHeader.dLockPatchYPos = -1.0d;
			}
			else // Unlocked
			{
				// 65535 is the largest 16-bit value and serves as the lock index when no lock
				// patch is used.
				m.ColorbarHeader.uiLockPatchIndex = ushort.MaxValue;
				m.ColorbarHeader.dLockPatchXPos = -1.0d;
				m.ColorbarHeader.dLockPatchYPos = -1.0d;
			}

			// Manual offset
			if (OverrideOffset)
			{
				m.ColorbarHeader.dX1Position = OverrideX1Value;
				m.ColorbarHeader.dX2Position = OverrideX2Value;
				m.ColorbarHeader.dY1Position = OverrideY1Value;
				m.ColorbarHeader.dY2Position = OverrideY2Value;
			}

			m.ColorbarHeader.eColorbarType = ITXDeviceConstants.ColorbarType.NormalBar;
			m.ColorbarHeader.dHeight = PatchHeight;
		}

		/// <summary>
		/// Sets up the device command patches.
		/// </summary>
		/// <param name="m">The command.</param>
		private void
			setupPatches(MeasurementCommand m)
		{
			// One device patch is added per strip patch in strip order, so patch positions on the
			// device match the strip.
			foreach (var jsp in jobStripPatches)
			{
				switch (jsp.PatchType)
				{
				case PatchTypes.Solid:
					addSolid(m, jsp);
					break;
				case PatchTypes.DotGain:
				case PatchTypes.Percentage:
					addDotGain(m, jsp);
					break;
				case PatchTypes.PaperWhite:
					addPaperwhite(m, jsp);
					break;
				case PatchTypes.Overlay:
					addOverprint(m, jsp);
					break;
				default:
					// Unrecognised types still take a position, disabled, so later patches do not
					// shift.
					addUndefinedPatch(m);
					break;
				}
			}
		}

		/// <summary>
		/// Adds the paperwhite to the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		/// <param name="patch">The patch.</param>
		private void addPaperwhite(MeasurementCommand m, IJobStripPatch patch)
		{
			addPatch(m, ITXDeviceConstants.PatchType.PATCH_PAPER, 0, 0, 0, 0, 0, 0);
		}

		/// <summary>
		/// Adds the solid to the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		/// <param name="patch">The patch.</param>
		private void addSolid(MeasurementCommand m, IJobStripPatch patch)
		{
			var itxPatch = createItxPatch(ITXDeviceConstants.PatchType.PATCH_SOLID);

			// An unused slot holds -1, which casting to uint turns into 4294967295; the tint for
			// that slot is forced to 0.
			itxPatch.uiInkIndices[0] = (uint) patch.Slot1;
			itxPatch.uiInkIndices[1] = (uint) patch.Slot2;
			itxPatch.uiInkIndices[2] = (uint) patch.Slot3;

			itxPatch.uiInkTintPercentages[0] = (uint) (patch.Slot1 != -1 ? 100 : 0);
			itxPatch.uiInkTintPercentages[1] = (uint) (patch.Slot2 != -1 ? 100 : 0);
			itxPatch.uiInkTintPercentages[2] = (uint) (patch.Slot3 != -1 ? 100 : 0);

			m.Patches.Add(itxPatch);
		}

		/// <summary>
		/// Adds the dot gain to the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		/// <param name="patch">The patch.</param>
		private void addDotGain(MeasurementCommand m, IJobStripPatch patch)
		{
			var itxPatch = createItxPatch(ITXDeviceConstants.PatchType.PATCH_TINT);

			itxPatch.uiInkIndices[0] = (uint) patch.Slot1;
			itxPatch.uiInkIndices[1] = (uint) patch.Slot2;
			itxPatch.uiInkIndices[2] = (uint) patch.Slot3;

			// Casting a negative Percentage to uint would wrap around to a very large value.
			itxPatch.uiInkTintPercentages[0] = (uint) (patch.Slot1 != -1 ? patch.Percentage : 0);
			itxPatch.uiInkTintPercentages[1] = (uint) (patch.Slot2 != -1 ? patch.Percentage : 0);
			itxPatch.uiInkTintPercentages[2] = (uint) (patch.Slot3 != -1 ? patch.Percentage : 0);

			m.Patches.Add(itxPatch);
		}

		/// <summary>
		/// Adds the overprint to the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		/// <param name="patch">The patch.</param>
		private void addOverprint(MeasurementCommand m, IJobStripPatch patch)
		{
			var itxPatch = createItxPatch(ITXDeviceConstants.PatchType.PATCH_OVERPRINT);

			itxPatch.uiInkIndices[0] = (uint) patch.Slot1;
			itxPatch.uiInkIndices[1] = (uint) patch.Slot2;
			itxPatch.uiInkIndices[2] = (uint) patch.Slot3;

			itxPatch.uiInkTintPercentages[0] = (uint) (patch.Slot1 != -1 ? 100 : 0);
			itxPatch.uiInkTintPercentages[1] = (uint) (patch.Slot2 != -1 ? 100 : 0);
			itxPatch.uiInkTintPercentages[2] = (uint) (patch.Slot3 != -1 ? 100 : 0);

			m.Patches.Add(itxPatch);
		}

		/// <summary>
		/// Adds the undefined patch to the device command.
		/// </summary>
		/// <param name="m">The command.</param>
		private void addUndefinedPatch(MeasurementCommand m)
		{
			addPatch(m, ITXDeviceConstants.PatchType.PATCH_UNKNOWN, 0, 0, 0, 0, 0, 0);
		}


		/// <summary>
		/// Adds a patch to the device command.
		/// </summary>
		/// <param name="m">The measurement command.</param>
		/// <param name="type">The type.</param>
		/// <param name="inkIndex1">The ink index 1.</param>
		/// <param name="inkIndex2">The ink index 2.</param>
		/// <param name="inkIndex3">The ink index 3.</param>
		/// <param name="inkTint1">The ink tint 1.</param>
		/// <param name="inkTint2">The ink tint 2.</param>
		/// <param name="inkTint3">The ink tint 3.</param>
		private void addPatch(MeasurementCommand m, ITXDeviceConstants.PatchType type, uint inkIndex1, uint inkIndex2,
							  uint inkIndex3, uint inkTint1, uint inkTint2, uint inkTint3)
		{
			var patch = createItxPatch(type);

			patch.uiInkIndices[0] = inkIndex1;
			patch.uiInkIndices[1] = inkIndex2;
			patch.uiInkIndices[2] = inkIndex3;

			patch.uiInkTintPercentages[0] = inkTint1;
			patch.uiInkTintPercentages[1] = inkTint2;
			patch.uiInkTintPercentages[2] = inkTint3;

			m.Patches.Add(patch);
		}

		/// <summary>
		/// Creates an ITX patch.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		private TPatchSerialized createItxPatch(ITXDeviceConstants.PatchType type)
		{
			return new TPatchSerialized
			{
				dHeight = PatchHeight,
				dWidth = PatchWidth,
				eType = type,
				bEnabled = type != ITXDeviceConstants.PatchType.PATCH_UNKNOWN
			};
		}
	}
}
