/*
 * Starts the plug-in as the host does: a Windsor container with a typed factory facility, a null
 * logger, a global status reporter and a settings repository on a temporary file, then the
 * plug-in's installer. Tests resolve the device and the settings from the container on each use,
 * connect to localhost, and observe results through MeasurementReceived, DeviceStartsMeasuring and
 * DeviceStopsMeasuring. They cover the options screen's OK and Cancel, when calibration is due,
 * the calibration screen, connecting and disconnecting, triggered and button-started measurements,
 * and recovery after a failed scan. Dispose disconnects the device, disposes the container and
 * deletes the settings file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Castle.Core.Logging;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Itx2DevicePlugin;
using Itx2DevicePlugin.Itx;
using Itx2DevicePlugin.Options;
using Itx2DevicePlugin.Options.ViewModels;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Talrebex.Core.StatusReporting;
using Talrebex.Gui.Plugins.Defaults.ViewModels;
using Talrebex.Gui.Plugins.Devices;
using Talrebex.Models.ServiceModels;
using Xunit;
using static JobStrips;

/// <summary>
/// The plug-in as the host starts it: installed into a container, with settings in a file of
/// the test's own.
/// </summary>
public class PluginTests : IDisposable
{
    /// <summary>
    /// A GUID name gives each test its own settings file, so stored options do not carry over
    /// between tests.
    /// </summary>
    private readonly string settingsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
    private readonly WindsorContainer container = new WindsorContainer();

    public PluginTests()
    {
        container.AddFacility<TypedFactoryFacility>();
        // These services are registered before Install, so the installer's components can resolve
        // them from the container.
        container.Register(
            Component.For<ILogger>().Instance(NullLogger.Instance),
            Component.For<IGlobalStatusReporter>().ImplementedBy<GlobalStatusReporter>(),
            Component.For<IItxSettingsRepository>().Instance(new ItxSettingsRepository(settingsFile)).Named("testSettings"));
        container.Install(new ItxDeviceInstaller());
    }

    public void Dispose()
    {
        device.Disconnect();
        container.Dispose();
        File.Delete(settingsFile);
    }

    /// <summary>
    /// Resolving BaseDevice on each use returns the same device; the first test checks this against
    /// ItxDevice.
    /// </summary>
    private ItxDevice device { get { return (ItxDevice) container.Resolve<BaseDevice>(); } }

    private IItxSettingsRepository settings { get { return container.Resolve<IItxSettingsRepository>(); } }

    // The instrument stand-in's own export (stubs/native/xds.c): a user pressing the station button.
    [DllImport("Xds")]
    private static extern void PressStationButton();

    /// <summary>
    /// Connects to the instrument stand-in, with the last calibration now (not due) or never (due).
    /// </summary>
    private ItxDevice connected(bool calibrationDue = false)
    {
        // Connect needs an address, and the loop test shows that every attempt fails without one.
        settings.SetDeviceAddress("localhost");
        // A calibration time of now keeps the device from being due, so the first trigger measures
        // instead of calibrating.
        if (!calibrationDue)
            settings.SetLastCalibrationTime(DateTime.Now);
        device.Connect();
        Assert.True(device.IsConnected);
        return device;
    }

    private static async Task<bool> until(Func<bool> condition)
    {
        // Polls every 10 ms for up to 500 tries, about five seconds, then returns one final check
        // so a timeout reads as false.
        for (var i = 0; i < 500 && !condition(); i++)
            await Task.Delay(10);
        return condition();
    }

    private List<List<ISample>> measurements()
    {
        var received = new List<List<ISample>>();
        // Samples may arrive off the test thread, so additions to the list are locked.
        device.MeasurementReceived += (sender, samples) => { lock (received) received.Add(samples); };
        return received;
    }

    private static double[] curveStarts(IEnumerable<ISample> samples)
    {
        // The first value of each sample's spectrum, rounded to 6 places, tells which flat curve a
        // patch came from.
        return samples.Select(s => Math.Round(((Sample) s).Spectrum.Values.First().Value, 6)).ToArray();
    }

    [Fact]
    public void TheInstallerGivesOneDeviceWithItsOptionsScreen()
    {
        Assert.Same(container.Resolve<ItxDevice>(), device);
        var options = Assert.IsAssignableFrom<IItxOptionsScreenViewModel>(device.OptionsScreen);
        Assert.Same(device, options.Device);
    }

    [Fact]
    public void OkStoresTheOptionsAndUpdatesTheStatus()
    {
        var options = (IItxOptionsScreenViewModel) device.OptionsScreen;
        // Once OK runs, each property below becomes a stored setting; IsXrgaEnabled is stored as
        // the calibration transform flag.
        options.DeviceAddress = "itx.local";
        options.FlipColorStrip = true;
        options.OverrideOffset = true;
        options.OverrideX2Value = 2.5;
        options.IsXrgaEnabled = true;
        options.ColorbarAlignment = ColorbarAlignment.Right;
        options.PumpDelay = 1500;
        options.OkCommand.Execute(null);

        // A second repository reads the same file, so the values must have been written there.
        var stored = new ItxSettingsRepository(settingsFile);
        Assert.Equal("itx.local", stored.GetDeviceAddress());
        Assert.True(stored.GetFlipColorStrip() && stored.GetOverrideOffset() && stored.GetUseCalTransform());
        Assert.Equal(2.5, stored.GetOverrideX2());
        Assert.Equal(ColorbarAlignment.Right, stored.GetColorbarAlignment());
        Assert.Equal(TimeSpan.FromMilliseconds(1500), stored.GetPumpDelay());
        // The status joins the override key and the right-alignment key with " / ".
        Assert.Equal("XDP.ITX.Status.OverrideOn / XDP.ITX.Status.ColorbarTrailing", device.Status);
    }

    [Fact]
    public void CancelDropsTheEdits()
    {
        var options = (IItxOptionsScreenViewModel) device.OptionsScreen;
        options.DeviceAddress = "itx.local";
        options.OkCommand.Execute(null);
        options.DeviceAddress = "elsewhere";
        options.MeasureDelay = 200;
        // Cancel restores the last stored values: the address saved by OK and the default measure
        // delay of 0.
        options.CancelCommand.Execute(null);

        Assert.Equal("itx.local", options.DeviceAddress);
        Assert.Equal(0, options.MeasureDelay);
    }

    [Fact]
    public void UncalibratedSticksOnlyWhenCalibrationIsDue()
    {
        // An hour-old calibration under the default timeout still counts, so setting IsCalibrated
        // to false does not stick.
        settings.SetLastCalibrationTime(DateTime.Now.AddHours(-1));
        device.IsCalibrated = false;
        Assert.True(device.IsCalibrated);

        // With a 30-minute timeout the hour-old calibration is due, so false now stays.
        settings.SetCalibrationTimeout(TimeSpan.FromMinutes(30));
        device.IsCalibrated = false;
        Assert.False(device.IsCalibrated);
    }

    [Fact]
    public async Task TheCalibrationScreenFinishesPaperWhiteAtOnceAndCalibratesOnlyAConnectedDevice()
    {
        var screen = (DefaultDeviceCalibrationViewModel) device.CalibrationScreen;
        // Paperwhite calibration completes at once, with no device connected.
        screen.CalibratePaperwhite();
        Assert.True(screen.IsPaperwhiteCalibrated);
        Assert.False(screen.RequiresPaperwhiteCalibration);

        // On a device that is not connected, Calibrate stays in progress and stores no time.
        screen.Calibrate();
        Assert.True(screen.IsCalibrating);
        Assert.Equal(DateTime.MinValue, settings.GetLastCalibrationTime());

        connected(calibrationDue: true);
        screen = (DefaultDeviceCalibrationViewModel) device.CalibrationScreen;
        screen.Calibrate();
        // Once connected, the calibration finishes within the polling window and stores a time.
        Assert.True(await until(() => !screen.IsCalibrating));
        Assert.True(device.IsCalibrated);
        Assert.NotEqual(DateTime.MinValue, settings.GetLastCalibrationTime());
    }

    [Fact]
    public void ConnectNeedsAnAddressAndWithoutAStoredCalibrationLeavesTheDeviceUncalibratedAndDisconnectEndsIt()
    {
        // More failed attempts than the library holds connections: each has to release its own.
        for (var i = 0; i < 20; i++)
            device.Connect();
        // No address is set, so every attempt fails.
        Assert.False(device.IsConnected);

        connected(calibrationDue: true);
        // Without a stored calibration time, connecting leaves the device uncalibrated.
        Assert.False(device.IsCalibrated);

        device.Disconnect();
        Assert.False(device.IsConnected);
    }

    [Fact]
    public async Task AQuickDisconnectReleasesTheConnectionSoACalibrationFailsAndIsBypassedOnYes()
    {
        // Disconnect(true) releases the connection while IsConnected still reports true.
        connected(calibrationDue: true).Disconnect(true);
        Assert.True(device.IsConnected);

        var screen = (DefaultDeviceCalibrationViewModel) device.CalibrationScreen;
        screen.Calibrate();
        // Calibration fails on the released connection and ends with the device marked calibrated
        // but no time stored.
        Assert.True(await until(() => !screen.IsCalibrating));
        Assert.True(device.IsCalibrated);
        Assert.Equal(DateTime.MinValue, settings.GetLastCalibrationTime());
    }

    [Fact]
    public async Task AMeasurementDueForCalibrationCalibratesThenTheNextReportsTheStripInOrderLessPaperWhite()
    {
        var received = measurements();
        connected(calibrationDue: true).SendCommand("JobStripPatches", Process());
        // The width is set after the strip is sent and still applies at the next scan.
        device.PatchWidth = 6;

        // Calibration is due, so the first trigger only calibrates and reports no samples.
        await device.TriggerMeasurement();
        Assert.True(device.IsCalibrated);
        Assert.True(DateTime.Now - settings.GetLastCalibrationTime() < TimeSpan.FromMinutes(1));
        Assert.Empty(received);

        await device.TriggerMeasurement();
        var samples = Assert.Single(received);
        // The second trigger measures the strip, and the samples come back in strip order as
        // fractions: 0.55 for the tint and 0.06 for the overprint.
        Assert.Equal(new[] { 0.9, 0.2, 0.3, 0.5, 0.55, 0.06 }, curveStarts(samples));
        // Paper has zero density against itself; cyan density is log10(0.9/0.2), about 0.653,
        // measured relative to paper.
        Assert.Equal(0, samples[0].DensityK, 6);
        Assert.Equal(Math.Log10(0.9 / 0.2), samples[1].DensityC, 6);

        // Turning on flip reverses the scan, yet the samples still come back in strip order.
        settings.SetFlipColorStrip(true);
        await device.TriggerMeasurement();
        Assert.Equal(curveStarts(samples), curveStarts(received[1]));
    }

    [Fact]
    public async Task TheStationButtonMeasuresOnlyOnceAJobStripIsSent()
    {
        var starts = 0;
        var received = measurements();
        connected().DeviceStartsMeasuring += (sender, e) => Interlocked.Increment(ref starts);

        // This press comes before any strip is sent and starts nothing.
        PressStationButton();
        device.SendCommand("JobStripPatches", Process());
        PressStationButton();

        // The button measurement runs without an await, so the test polls for its samples.
        Assert.True(await until(() => received.Count > 0));
        Assert.Equal(6, received[0].Count);
        // Only the second press raised DeviceStartsMeasuring.
        Assert.Equal(1, starts);
    }

    [Fact]
    public async Task WithoutAJobStripAMeasurementStartsAndStopsWithNoSamples()
    {
        var events = new List<string>();
        var received = measurements();
        // Calibration is made current so the trigger does not calibrate; the device is never
        // connected and has no strip.
        settings.SetLastCalibrationTime(DateTime.Now);
        device.DeviceStartsMeasuring += (sender, e) => events.Add("starts");
        device.DeviceStopsMeasuring += (sender, e) => events.Add("stops");

        await device.TriggerMeasurement();
        Assert.Equal(new[] { "starts", "stops" }, events.ToArray());
        Assert.Empty(received);
    }

    [Fact]
    public async Task AScanTheInstrumentFailsGivesNoSamplesAndTheNextStripMeasures()
    {
        var stops = 0;
        var received = measurements();
        var strip = Process();
        // No solid defines ink slot 5, so the instrument fails the scan.
        strip.Add(Patch(PatchTypes.DotGain, "Spot 40", 5, percentage: 40));
        connected().SendCommand("JobStripPatches", strip);
        device.DeviceStopsMeasuring += (sender, e) => stops++;

        await device.TriggerMeasurement();
        // The failed scan still raises DeviceStopsMeasuring once.
        Assert.Equal(1, stops);
        Assert.Empty(received);

        // A new strip without the bad patch then measures normally.
        device.SendCommand("JobStripPatches", Process());
        await device.TriggerMeasurement();
        Assert.Equal(6, Assert.Single(received).Count);
    }
}
