/*
 * Holds editable copies of the repository's settings for the options screen. The constructor loads
 * them. Cancel loads them again, dropping unsaved edits. OK writes each one back and only then
 * calls NotifySettingsUpdated, so the device is told after every value is stored. Connect and
 * Disconnect go straight to the device. The properties raise no change events of their own; only
 * load announces a refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Talrebex.Core.Enums;
using Talrebex.Gui.Plugins.Devices;
using Itx2DevicePlugin.Itx;

namespace Itx2DevicePlugin.Options.ViewModels
{
    /// <summary>
    /// The options screen: edits a copy of the stored settings, which OK stores and Cancel
    /// reloads. Delays are in milliseconds.
    /// </summary>
    public class ItxOptionsScreenViewModel : IItxOptionsScreenViewModel, INotifyPropertyChanged
    {
        private readonly ItxDevice device;
        private readonly IItxSettingsRepository itxSettingsRepository;

        public ItxOptionsScreenViewModel(ItxDevice device, IItxSettingsRepository itxSettingsRepository)
        {
            this.device = device;
            this.itxSettingsRepository = itxSettingsRepository;

            // The toolkit's RelayCommand with a parameterless action ignores the command parameter
            // and can always execute.
            OkCommand = new RelayCommand(store);
            CancelCommand = new RelayCommand(load);
            // These are bound to this device's own methods, so the screen controls the device it
            // was created for.
            ConnectCommand = new RelayCommand(device.Connect);
            DisconnectCommand = new RelayCommand(device.Disconnect);
            // Runs after the commands exist. During construction nothing can have subscribed to
            // PropertyChanged yet, so this first refresh notifies no one.
            load();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseDevice Device { get { return device; } }
        /// <summary>
        /// Plain auto-properties: changes made from code reach a bound view only through the
        /// refresh in load.
        /// </summary>
        public string DeviceAddress { get; set; }
        public bool FlipColorStrip { get; set; }
        public bool OverrideOffset { get; set; }
        public double OverrideY1Value { get; set; }
        public double OverrideY2Value { get; set; }
        public double OverrideX1Value { get; set; }
        public double OverrideX2Value { get; set; }
        /// <summary>
        /// Maps to the UseCalTransform setting.
        /// </summary>
        public bool IsXrgaEnabled { get; set; }
        public ColorbarAlignment ColorbarAlignment { get; set; }
        /// <summary>
        /// Delays are whole milliseconds.
        /// </summary>
        public int PumpDelay { get; set; }
        public int MeasureDelay { get; set; }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ConnectCommand { get; private set; }
        public ICommand DisconnectCommand { get; private set; }

        private void load()
        {
            DeviceAddress = itxSettingsRepository.GetDeviceAddress();
            FlipColorStrip = itxSettingsRepository.GetFlipColorStrip();
            OverrideOffset = itxSettingsRepository.GetOverrideOffset();
            OverrideY1Value = itxSettingsRepository.GetOverrideY1();
            OverrideY2Value = itxSettingsRepository.GetOverrideY2();
            OverrideX1Value = itxSettingsRepository.GetOverrideX1();
            OverrideX2Value = itxSettingsRepository.GetOverrideX2();
            IsXrgaEnabled = itxSettingsRepository.GetUseCalTransform();
            ColorbarAlignment = itxSettingsRepository.GetColorbarAlignment();
            // The cast drops fractions, so a stored delay of 1500.7 ms comes back as 1500.
            PumpDelay = (int) itxSettingsRepository.GetPumpDelay().TotalMilliseconds;
            MeasureDelay = (int) itxSettingsRepository.GetMeasureDelay().TotalMilliseconds;

            // An empty name tells the view that every property changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>
        /// Each setter saves the file separately. If one throws, the settings before it stay
        /// written, the rest keep their old values, and the device is not notified.
        /// </summary>
        private void store()
        {
            itxSettingsRepository.SetDeviceAddress(DeviceAddress);
            itxSettingsRepository.SetFlipColorStrip(FlipColorStrip);
            itxSettingsRepository.SetOverrideOffset(OverrideOffset);
            itxSettingsRepository.SetOverrideY1(OverrideY1Value);
            itxSettingsRepository.SetOverrideY2(OverrideY2Value);
            itxSettingsRepository.SetOverrideX1(OverrideX1Value);
            itxSettingsRepository.SetOverrideX2(OverrideX2Value);
            itxSettingsRepository.SetUseCalTransform(IsXrgaEnabled);
            itxSettingsRepository.SetColorbarAlignment(ColorbarAlignment);
            itxSettingsRepository.SetPumpDelay(TimeSpan.FromMilliseconds(PumpDelay));
            itxSettingsRepository.SetMeasureDelay(TimeSpan.FromMilliseconds(MeasureDelay));

            // Called last, so the device reads settings that are all stored.
            device.NotifySettingsUpdated();
        }
    }
}
