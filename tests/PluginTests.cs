using System;
using System.IO;
using Castle.Core.Logging;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Itx2DevicePlugin;
using Itx2DevicePlugin.Itx;
using Itx2DevicePlugin.Options;
using Itx2DevicePlugin.Options.ViewModels;
using Talrebex.Core.Enums;
using Talrebex.Core.StatusReporting;
using Talrebex.Gui.Plugins.Defaults.ViewModels;
using Talrebex.Gui.Plugins.Devices;
using Xunit;

/// <summary>
/// The plug-in as the host starts it: installed into a container, with settings in a file of
/// the test's own.
/// </summary>
public class PluginTests : IDisposable
{
    private readonly string settingsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
    private readonly WindsorContainer container = new WindsorContainer();

    public PluginTests()
    {
        container.AddFacility<TypedFactoryFacility>();
        container.Register(
            Component.For<ILogger>().Instance(NullLogger.Instance),
            Component.For<IGlobalStatusReporter>().ImplementedBy<GlobalStatusReporter>(),
            Component.For<IItxSettingsRepository>().Instance(new ItxSettingsRepository(settingsFile)).Named("testSettings"));
        container.Install(new ItxDeviceInstaller());
    }

    public void Dispose()
    {
        container.Dispose();
        File.Delete(settingsFile);
    }

    private ItxDevice device { get { return (ItxDevice) container.Resolve<BaseDevice>(); } }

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
        options.DeviceAddress = "itx.local";
        options.FlipColorStrip = true;
        options.OverrideOffset = true;
        options.OverrideX2Value = 2.5;
        options.IsXrgaEnabled = true;
        options.ColorbarAlignment = ColorbarAlignment.Right;
        options.PumpDelay = 1500;
        options.OkCommand.Execute(null);

        var stored = new ItxSettingsRepository(settingsFile);
        Assert.Equal("itx.local", stored.GetDeviceAddress());
        Assert.True(stored.GetFlipColorStrip() && stored.GetOverrideOffset() && stored.GetUseCalTransform());
        Assert.Equal(2.5, stored.GetOverrideX2());
        Assert.Equal(ColorbarAlignment.Right, stored.GetColorbarAlignment());
        Assert.Equal(TimeSpan.FromMilliseconds(1500), stored.GetPumpDelay());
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
        options.CancelCommand.Execute(null);

        Assert.Equal("itx.local", options.DeviceAddress);
        Assert.Equal(0, options.MeasureDelay);
    }

    [Fact]
    public void UncalibratedSticksOnlyWhenCalibrationIsDue()
    {
        var settings = container.Resolve<IItxSettingsRepository>();
        settings.SetLastCalibrationTime(DateTime.Now.AddHours(-1));
        device.IsCalibrated = false;
        Assert.True(device.IsCalibrated);

        settings.SetCalibrationTimeout(TimeSpan.FromMinutes(30));
        device.IsCalibrated = false;
        Assert.False(device.IsCalibrated);
    }

    [Fact]
    public void TheCalibrationScreenFinishesPaperWhiteAtOnceAndIgnoresCalibrationWhenNotConnected()
    {
        var screen = (DefaultDeviceCalibrationViewModel) device.CalibrationScreen;
        screen.CalibratePaperwhite();
        Assert.True(screen.IsPaperwhiteCalibrated);
        Assert.False(screen.RequiresPaperwhiteCalibration);

        screen.Calibrate();
        Assert.True(screen.IsCalibrating);
        Assert.Equal(DateTime.MinValue, container.Resolve<IItxSettingsRepository>().GetLastCalibrationTime());
    }
}
