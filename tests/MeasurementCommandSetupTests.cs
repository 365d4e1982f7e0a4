/*
 * Checks how MeasurementCommandSetup turns a job strip and its options into a recognition scan
 * command's headers and patch records, without sending anything. Setup only fills fields, so a
 * command on handle 0 is enough. It covers density status, alignment mapping and its range error,
 * manual offsets that apply only with OverrideOffset, and the lock patch. It also checks paper and
 * ink curves in percent, per-patch type, ink indices, tint percentages and size, and the fallback
 * curves for solids that have no spectrum.
 */
using System;
using System.Linq;
using Itx2DevicePlugin.Itx.Native;
using Itx2DevicePlugin.Itx.Native.Commands;
using Itx2DevicePlugin.Itx.Native.Helpers;
using Itx2DevicePlugin.Itx.Native.Structs;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Xunit;
using static JobStrips;

public class MeasurementCommandSetupTests
{
    [Fact]
    public void SetupWritesHeadersAndOnePatchRecordPerStripPatch()
    {
        // Paper gets a curve from 380 to 730 nm, yet the header holds 31 values of 90, so only 400
        // to 700 nm in 10 nm steps reaches it.
        var strip = Process();
        ((JobStripPatch) strip[0]).AsSpectrum = Flat(0.9, 380, 730);
        // A second solid on slot 0 replaces the cyan curve, so ink 0 ends at 25, not 20.
        strip.Add(Patch(PatchTypes.Solid, "Cyan 2", 0, spectrum: Flat(0.25)));
        // A type with no mapping becomes PATCH_UNKNOWN, is disabled and adds no ink.
        strip.Add(Patch(PatchTypes.Other, "Slur"));
        var command = new RecognitionScanCommand(0);

        new MeasurementCommandSetup(strip)
        {
            // Basic density maps to status E, while Advanced in the next test maps to T;
            // OverrideOffset turns on manual XY tracking and copies the four override values into
            // the colorbar header.
            DensityMethod = DensityMethod.Basic,
            ColorbarAlignment = ColorbarAlignment.Left,
            OverrideOffset = true,
            OverrideX1Value = 1, OverrideX2Value = 2, OverrideY1Value = 3, OverrideY2Value = 4,
            PatchWidth = 6, PatchHeight = 5
        }.Setup(command);

        var header = command.RecognitionHeader;
        Assert.Equal(ITXDeviceConstants.DensityStatus.STATUS_E, header.eDensityStatus);
        Assert.Equal(ITXDeviceConstants.Alignment.LeftAlignment, header.eAlignment);
        Assert.True(header.bXYManualTrackingEnabled);
        Assert.Equal(Enumerable.Repeat(90.0, 31), header.dPaperRefls);
        Assert.Equal(Enumerable.Repeat(25.0, 31), header.Inks[0].pdRefls);
        Assert.Equal(Enumerable.Repeat(30.0, 31), header.Inks[1].pdRefls);
        // No solid in the strip uses slot 3, so its ink stays disabled.
        Assert.False(header.Inks[3].bEnabled);

        var bar = command.ColorbarHeader;
        // With no LockPatch set, the index is 65535 and the position is -1.
        Assert.Equal(65535u, bar.uiLockPatchIndex);
        Assert.Equal(-1.0, bar.dLockPatchXPos);
        Assert.Equal(new[] { 1.0, 2, 3, 4 }, new[] { bar.dX1Position, bar.dX2Position, bar.dY1Position, bar.dY2Position });
        // The colorbar height is taken from the patch height.
        Assert.Equal(5.0, bar.dHeight);

        Assert.Equal(new[]
        {
            ITXDeviceConstants.PatchType.PATCH_PAPER, ITXDeviceConstants.PatchType.PATCH_SOLID, ITXDeviceConstants.PatchType.PATCH_SOLID,
            ITXDeviceConstants.PatchType.PATCH_SOLID, ITXDeviceConstants.PatchType.PATCH_TINT, ITXDeviceConstants.PatchType.PATCH_OVERPRINT,
            ITXDeviceConstants.PatchType.PATCH_SOLID, ITXDeviceConstants.PatchType.PATCH_UNKNOWN
        }, command.Patches.Select(p => p.eType).ToArray());
        // A solid records 100 % on its one ink; unused entries stay 0.
        Assert.Equal(new uint[] { 100, 0, 0 }, command.Patches[1].uiInkTintPercentages);
        Assert.Equal(new uint[] { 50, 0, 0 }, command.Patches[4].uiInkTintPercentages);
        // The overprint lists both inks at 100 % and marks the unused third slot with
        // uint.MaxValue.
        Assert.Equal(new uint[] { 0, 1, uint.MaxValue }, command.Patches[5].uiInkIndices);
        Assert.Equal(new uint[] { 100, 100, 0 }, command.Patches[5].uiInkTintPercentages);
        Assert.False(command.Patches[7].bEnabled);
        // Every mapped patch is enabled and carries the 6 by 5 size.
        Assert.All(command.Patches.Take(7), p => Assert.True(p.bEnabled && p.dWidth == 6 && p.dHeight == 5));
    }

    [Fact]
    public void WithoutOverrideOrBasicDensityTheOffsetsStayAndStatusTIsSent()
    {
        var command = new RecognitionScanCommand(0);

        new MeasurementCommandSetup(Process())
        {
            // OverrideOffset is left off, so OverrideX1Value is ignored; the lock patch gives only
            // an index and an X position.
            DensityMethod = DensityMethod.Advanced,
            OverrideX1Value = 1,
            LockPatch = new TLockPatch { uiLockPatchIndex = 3, dLockPatchXPos = 12.5 }
        }.Setup(command);

        Assert.Equal(ITXDeviceConstants.DensityStatus.STATUS_T, command.RecognitionHeader.eDensityStatus);
        Assert.False(command.RecognitionHeader.bXYManualTrackingEnabled);
        // X1 keeps its default of 0 despite the override value.
        Assert.Equal(0.0, command.ColorbarHeader.dX1Position);
        Assert.Equal(3u, command.ColorbarHeader.uiLockPatchIndex);
        Assert.Equal(12.5, command.ColorbarHeader.dLockPatchXPos);
        // Y was not given, so it keeps the -1 default.
        Assert.Equal(-1.0, command.ColorbarHeader.dLockPatchYPos);
    }

    [Theory]
    [InlineData(ColorbarAlignment.Auto, ITXDeviceConstants.Alignment.AutoAlignment)]
    [InlineData(ColorbarAlignment.Center, ITXDeviceConstants.Alignment.CenterAlignment)]
    [InlineData(ColorbarAlignment.Right, ITXDeviceConstants.Alignment.RightAlignment)]
    public void AlignmentIsMapped(ColorbarAlignment alignment, ITXDeviceConstants.Alignment expected)
    {
        var command = new RecognitionScanCommand(0);
        new MeasurementCommandSetup(Process()) { ColorbarAlignment = alignment }.Setup(command);
        Assert.Equal(expected, command.RecognitionHeader.eAlignment);
    }

    [Fact]
    public void AnUnmappedAlignmentThrows()
    {
        // A value outside the enum matches no mapping, and Setup throws instead of falling back to
        // some alignment.
        var setup = new MeasurementCommandSetup(Process()) { ColorbarAlignment = (ColorbarAlignment) 99 };
        Assert.Throws<ArgumentOutOfRangeException>(() => setup.Setup(new RecognitionScanCommand(0)));
    }

    [Fact]
    public void ASolidWithoutASpectrumGetsTheProcessCurveOfItsFirstLetterElseTheGenericCurve()
    {
        var command = new RecognitionScanCommand(0);
        // "magenta" starts with m, so ink 1 gets the magenta process curve starting at 12.67;
        // "Orange" matches no process letter and gets the generic curve starting at 25.50.
        new MeasurementCommandSetup(new[] { Patch(PatchTypes.Solid, "magenta", 1), Patch(PatchTypes.Solid, "Orange", 4) }).Setup(command);

        Assert.Equal(12.67, command.RecognitionHeader.Inks[1].pdRefls[0]);
        Assert.Equal(25.50, command.RecognitionHeader.Inks[4].pdRefls[0]);
    }
}
