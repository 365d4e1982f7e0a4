// The one short example: does the host's part (see README). It starts the plug-in in a container,
// sets the device address through the options screen, then connects and measures a job strip,
// from the plug-in and from the instrument stand-in's station button.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Castle.Core.Logging;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Itx2DevicePlugin;
using Itx2DevicePlugin.Options.ViewModels;
using Talrebex.Core.Color;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Talrebex.Core.StatusReporting;
using Talrebex.Gui.Plugins.Devices;

internal static class Program
{
    // The instrument stand-in's own export (stubs/native/xds.c): a user pressing the station button.
    [DllImport("Xds")]
    private static extern void PressStationButton();

    /// <summary>
    /// Builds one job strip patch. A negative reflectance gives no spectrum, so HasSpectrum is
    /// false; slot -1 is the value JobStripPatch gives to slots that are not set.
    /// </summary>
    private static JobStripPatch patch(PatchTypes type, string name, int slot, double reflectance, double percentage = 100)
    {
        // 31 flat values from 400 to 700 nm give one value every 10 nm, since Spectrum steps by
        // (700 - 400) / (31 - 1).
        var spectrum = reflectance < 0 ? null : new Spectrum(Enumerable.Repeat(reflectance, 31).ToArray(), 400, 700);
        return new JobStripPatch { PatchType = type, Name = name, Slot1 = slot, AsSpectrum = spectrum, Percentage = percentage };
    }

    private static int Main(string[] args)
    {
        var container = new WindsorContainer();
        // This must be added before the installer runs, because the installer registers the
        // options screen factory with AsFactory, which needs the facility.
        container.AddFacility<TypedFactoryFacility>();
        // The host services this example supplies itself: a console logger and a status reporter.
        container.Register(
            Component.For<ILogger>().Instance(new ConsoleLogger()),
            Component.For<IGlobalStatusReporter>().ImplementedBy<GlobalStatusReporter>());
        container.Install(new ItxDeviceInstaller());
        // The installer registers ItxDevice as one component for both BaseDevice and ItxDevice, so
        // under the default singleton lifestyle this is the same instance the options view model
        // receives.
        var device = container.Resolve<BaseDevice>();

        // This is a direct cast, so it throws InvalidCastException if OptionsScreen returns any
        // other object.
        var options = (IItxOptionsScreenViewModel) device.OptionsScreen;
        // The first command-line argument, if given, is the address; otherwise localhost.
        options.DeviceAddress = args.Length > 0 ? args[0] : "localhost";
        // OK runs the view model's store. It writes every setting to the per-user settings file,
        // so the address outlives this run, and then calls NotifySettingsUpdated.
        options.OkCommand.Execute(null);
        Console.WriteLine("Status: " + device.Status);

        device.Connect();
        // Success is read from IsConnected after Connect; failure ends with exit code 1.
        if (!device.IsConnected)
        {
            Console.WriteLine("Not connected to " + options.DeviceAddress);
            return 1;
        }

        var received = new ManualResetEventSlim();
        device.MeasurementReceived += (sender, samples) =>
        {
            foreach (var sample in samples)
                Console.WriteLine("C {0:F2}  M {1:F2}  Y {2:F2}  K {3:F2}", sample.DensityC, sample.DensityM, sample.DensityY, sample.DensityK);
            received.Set();
        };
        // Paper white, four solids on slots 0 to 3, and a 50 percent cyan dot gain patch with no
        // spectrum.
        device.SendCommand("JobStripPatches", new[]
        {
            patch(PatchTypes.PaperWhite, "Paper", -1, 0.9),
            patch(PatchTypes.Solid, "Cyan", 0, 0.2),
            patch(PatchTypes.Solid, "Magenta", 1, 0.3),
            patch(PatchTypes.Solid, "Yellow", 2, 0.5),
            patch(PatchTypes.Solid, "Black", 3, 0.04),
            patch(PatchTypes.DotGain, "Cyan 50", 0, -1, 50)
        });
        device.TriggerMeasurement().Wait();

        // Cleared so the wait below succeeds only for the button's measurement, not for the one
        // left signalled by the trigger above.
        received.Reset();
        Console.WriteLine("Pressing the station button");
        PressStationButton();
        // False if nothing sets the event within 10 seconds; that is also the exit code's only
        // test.
        var measured = received.Wait(TimeSpan.FromSeconds(10));
        if (!measured)
            Console.WriteLine("No measurement came");
        device.Disconnect();
        return measured ? 0 : 1;
    }
}
