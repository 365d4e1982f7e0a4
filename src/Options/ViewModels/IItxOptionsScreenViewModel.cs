using System.Windows.Input;
using Talrebex.Core.Enums;
using Talrebex.Gui.Plugins.Devices;

namespace Itx2DevicePlugin.Options.ViewModels
{
    /// <summary>
    /// Interface for the Itx Options screen ViewModel.
    /// </summary>
    public interface IItxOptionsScreenViewModel
    {
        /// <summary>
        /// Gets the associated Device.
        /// </summary>
        BaseDevice Device { get; }

        /// <summary>
        /// Gets or sets the Device address.
        /// </summary>
        string DeviceAddress { get; set; }

        /// <summary>
        /// Gets or sets whether the color strip needs to be flipped.
        /// </summary>
        bool FlipColorStrip { get; set; }

        /// <summary>
        /// Gets or sets whether the x and y offset should be overridden.
        /// </summary>
        bool OverrideOffset { get; set; }

        /// <summary>
        /// Gets or sets the Y1 offset value to be used.
        /// </summary>
        double OverrideY1Value { get; set; }

        /// <summary>
        /// Gets or sets the Y2 offset value to be used.
        /// </summary>
        double OverrideY2Value { get; set; }

        /// <summary>
        /// Gets or sets the X1 offset value to be used.
        /// </summary>
        double OverrideX1Value { get; set; }

        /// <summary>
        /// Gets or sets the X2 offset value to be used.
        /// </summary>
        double OverrideX2Value { get; set; }

        /// <summary>
        /// Gets or sets whether XRGA correction is enabled.
        /// </summary>
        bool IsXrgaEnabled { get; set; }

        /// <summary>
        /// Gets or sets the ColorbarAlignment in which the patches are placed.
        /// </summary>
        ColorbarAlignment ColorbarAlignment { get; set; }

        /// <summary>
        /// Gets or sets the delay before starting the vacuum pump.
        /// </summary>
        int PumpDelay { get; set; }

        /// <summary>
        /// Gets or sets the wait time before the optics take measurements.
        /// </summary>
        int MeasureDelay { get; set; }

        /// <summary>
        /// Gets the command tied to the Ok button.
        /// </summary>
        ICommand OkCommand { get; }

        /// <summary>
        /// Gets the command tied to the Cancel button.
        /// </summary>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the command tied to the ConnectCommand button.
        /// </summary>
        ICommand ConnectCommand { get; }

        /// <summary>
        /// Gets the command tied to the DisconnectCommand button.
        /// </summary>
        ICommand DisconnectCommand { get; }
    }
}
