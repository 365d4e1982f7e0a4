/*
 * Registers the plug-in's components in the host's Castle Windsor container. ItxDevice is one
 * component under two services, so with Windsor's default singleton lifestyle BaseDevice and
 * ItxDevice resolve to the same instance. The options view model is transient, giving a new one
 * per resolve. Its factory interface gets an implementation generated by the typed factory
 * facility, which must already be in the container.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Talrebex.Gui.Plugins.Devices;
using Itx2DevicePlugin.Itx;
using Itx2DevicePlugin.Options;
using Itx2DevicePlugin.Options.ViewModels;

namespace Itx2DevicePlugin
{
    /// <summary>
    /// The plug-in's start: the host installs it into its container, which has the
    /// TypedFactoryFacility.
    /// </summary>
    public class ItxDeviceInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(
                Component.For<BaseDevice, ItxDevice>().ImplementedBy<ItxDevice>(),
                Component.For<IItxSettingsRepository>().ImplementedBy<ItxSettingsRepository>(),
                Component.For<IItxOptionsScreenViewModel>().ImplementedBy<ItxOptionsScreenViewModel>().LifestyleTransient(),
                Component.For<IItxOptionsScreenViewModelFactory>().AsFactory());
        }
    }
}
