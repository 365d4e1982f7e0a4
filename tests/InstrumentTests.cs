/*
 * Runs the plug-in's native commands against an instrument reached over Ethernet at localhost on
 * the default port, with one connection created per test and released in Dispose. The scan helper
 * connects, fills a recognition scan from the six-patch process strip with patches 6 wide and 5
 * high, and sends it. Tests then read the measured patches, the flipped order, densities and the
 * XML dump. Others cover housekeeping commands, the built-in test measurement, the translated
 * message after a disconnect, and a scan that fails on an ink the strip never enables.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Itx2DevicePlugin.Itx.Helpers;
using Itx2DevicePlugin.Itx.Native;
using Itx2DevicePlugin.Itx.Native.Commands;
using Itx2DevicePlugin.Itx.Native.Exceptions;
using Itx2DevicePlugin.Itx.Native.Helpers;
using Talrebex.Core.Enums;
using Xunit;
using static JobStrips;

/// <summary>
/// The plug-in's commands on a connection to the instrument stand-in.
/// </summary>
public class InstrumentTests : IDisposable
{
    /// <summary>
    /// The initializer opens a connection for each test, since xUnit builds a new instance of the
    /// class for every test.
    /// </summary>
    private readonly long handle = open();

    private static long open()
    {
        int errorCode;
        var handle = ITXNativeInterface.CreateEthernetConnectionEx("localhost", ITXDeviceConstants.DEFAULT_CONNECTION_PORT,
            ITXDeviceConstants.EProtocol.BCP, ITXDeviceConstants.ADDIN_NAME, out errorCode);
        // A failed creation stops the test here rather than at a later command.
        Assert.True(ITXNativeInterface.ReturnCodeOK(errorCode));
        return handle;
    }

    public void Dispose()
    {
        ITXNativeInterface.Disconnect(handle);
        ITXNativeInterface.DestroyConnection(handle);
    }

    private RecognitionScanCommand scan(bool flip)
    {
        // Creating the connection does not connect it, so each test that sends must call Connect
        // first.
        Assert.True(ITXNativeInterface.Connect(handle));
        var command = new RecognitionScanCommand(handle);
        // Flip, patch width and patch height go through the setup object into the command's
        // headers before Send.
        new MeasurementCommandSetup(Process()) { FlipColorStrip = flip, PatchWidth = 6, PatchHeight = 5 }.Setup(command);
        command.Send();
        return command;
    }

    [Fact]
    public void TheInstrumentCheckAndHousekeepingCommandsGoThrough()
    {
        Assert.True(ITXNativeInterface.Connect(handle));
        var optics = new GetIsOptictsTypeValidCommand(handle);
        optics.Send();
        Assert.True(optics.OpticsOk);

        new QueryWavelengthsCommand(handle).Send();
        new DoCalibrationWhiteCommand(handle).Send();
        new StartVacuumPompCommand(handle).Send();
        new StopVacuumPompCommand(handle).Send();
        new ResetErrorStateCommand(handle).Send();
    }

    [Fact]
    public void AScanReturnsOneRecognizedPatchPerPatchInOrderAndIsDumped()
    {
        var command = scan(false);

        var patches = command.MeasuredPatches;
        Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5 }, patches.Select(p => p.uiPatchIndex).ToArray());
        // Index 15 of each curve holds the strip's flat values in percent: paper 90, the solids
        // 20, 30 and 50, then 55 for the 50 % cyan tint and 6 for the cyan-magenta overprint.
        Assert.Equal(new[] { 90.0, 20, 30, 50, 55, 6 }, patches.Select(p => Math.Round(p.dM0Refls[15], 6)).ToArray());
        Assert.True(patches.All(p => p.bValid));
        // With a width of 6, the centers fall at 3, 9 and 15: half a width in, then one width
        // apart.
        Assert.Equal(new[] { 3.0, 9, 15 }, patches.Take(3).Select(p => p.dXPosCenterPatch).ToArray());
        // Cyan density is -log10 of its reflectance 0.2, about 0.699.
        Assert.Equal(-Math.Log10(0.2), patches[1].tM0Density.c, 6);

        // The dump goes to a temporary file, and the finally block deletes it even when an
        // assertion fails.
        var file = Path.GetTempFileName();
        try
        {
            new XmlMeasurementDumper(command).Dump(file);
            var xml = XDocument.Load(file).Root;
            Assert.Equal("6", xml.Element("details").Element("numPatches").Value);
            Assert.Equal("6", xml.Element("details").Element("numMeasuredPatches").Value);
            Assert.Equal(new[] { "PATCH_PAPER", "PATCH_SOLID", "PATCH_SOLID", "PATCH_SOLID", "PATCH_TINT", "PATCH_OVERPRINT" },
                xml.Element("patches").Elements("patch").Select(p => p.Attribute("PATCH_TYPE").Value).ToArray());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AFlippedStripIsScannedInReverseOnEachSendAndKeepsItsOwnOrder()
    {
        var command = scan(true);
        // A second Send on the same command appends another full pass, so MeasuredPatches ends up
        // holding 12 entries.
        command.Send();

        var reversed = new[] { 6.0, 55, 50, 30, 20, 90 };
        // Each pass reports the strip from overprint back to paper, while the configured Patches
        // keep paper first.
        Assert.Equal(reversed.Concat(reversed), command.MeasuredPatches.Select(p => Math.Round(p.dM0Refls[0], 6)));
        Assert.Equal(ITXDeviceConstants.PatchType.PATCH_PAPER, command.Patches[0].eType);
    }

    [Fact]
    public void TheTestCommandComesBackWithItsSolid()
    {
        Assert.True(ITXNativeInterface.Connect(handle));
        var command = new MeasurementTestCommand(handle);
        command.Send();

        var patch = Assert.Single(command.MeasuredPatches);
        Assert.Equal(ITXDeviceConstants.PatchType.PATCH_SOLID, patch.ePatchType);
        // The test command needs no strip setup, and its single solid reports 1.75 at curve index
        // 30.
        Assert.Equal(1.75, patch.dM0Refls[30], 6);
    }

    [Fact]
    public void ACommandAfterDisconnectThrowsTheTranslatedError()
    {
        Assert.True(ITXNativeInterface.Connect(handle));
        // Disconnect keeps the handle, so the next command still reaches the library and fails
        // with id 14 and subclass 23, which ITXErrors turns into the message.
        Assert.True(ITXNativeInterface.Disconnect(handle));

        var ex = Assert.Throws<ITXCommunicationException>(() => new QueryWavelengthsCommand(handle).Send());
        Assert.Equal("Error: ERROR_CONNECTION_DISCONNECTED(14) (Subtype: ERROR_SUBCLASS_NOT_CONNECTED_TO_DEVICE(23))", ex.Message);
    }

    [Fact]
    public void APatchOnAnInkThatIsNotEnabledFailsTheScanAsAnInstrumentError()
    {
        Assert.True(ITXNativeInterface.Connect(handle));
        var command = new RecognitionScanCommand(handle);
        // No solid defines ink slot 5, so that ink stays disabled and the instrument rejects the
        // tint during the scan.
        new MeasurementCommandSetup(new[] { Patch(PatchTypes.DotGain, "Spot 40", 5, percentage: 40) }).Setup(command);

        var ex = Assert.Throws<ITXCommunicationException>(() => command.Send());
        // An instrument failure is reported with the ItxInstrumentErrors key rather than an
        // ITXErrors line.
        Assert.Equal("XDP.ITX.Errors.ITRAX_ERR_COLORBAR_AQUIRE", ex.Message);
    }
}
