// Stand-in for the host application's device plug-in framework and its WPF helpers: only the
// types and members the plug-in calls. The host's windows and screens are not rebuilt.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Talrebex.Core.Plugins.Devices;
using Talrebex.Core.Plugins.Devices.Events;
using Talrebex.Gui.Plugins.Devices;

namespace Talrebex.Core.Plugins.Devices
{
    public interface ICalibrationScreen
    {
    }
}

namespace Talrebex.Core.Plugins.Devices.Events
{
    public class DeviceStartsMeasuringEventArgs : EventArgs
    {
    }

    public class DeviceStopsMeasuringEventArgs : EventArgs
    {
    }
}

namespace Talrebex.Gui.Plugins.Devices
{
    /// <summary>
    /// What the host knows of a measuring device; a plug-in fills in the abstract members.
    /// </summary>
    public abstract class BaseDevice : INotifyPropertyChanged
    {
        private bool isConnected;
        private string status;
        private DensityMethod densityMethod;
        private WhiteBase whiteBase;
        private Observer observer;
        private Illuminant illuminant;
        private bool densityPolFilter;
        private bool spectralPolFilter;

        protected BaseDevice()
        {
            StartWavelength = 400;
            EndWavelength = 700;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DeviceStartsMeasuringEventArgs> DeviceStartsMeasuring;
        public event EventHandler<DeviceStopsMeasuringEventArgs> DeviceStopsMeasuring;
        public event EventHandler<List<ISample>> MeasurementReceived;

        public abstract string Name { get; }
        public abstract string Serial { get; }
        public abstract Visual DevicePreview { get; }
        public abstract bool IsCalibrated { get; set; }
        public abstract bool CanMeasureTriggered { get; }
        public abstract object OptionsScreen { get; }
        public abstract bool HasOptions { get; }
        public abstract bool CanCalibrate { get; }
        public abstract ICalibrationScreen CalibrationScreen { get; }

        public abstract void Connect();
        public abstract void Disconnect();
        public abstract Task TriggerMeasurement();
        public abstract void SendCommand(string command, object param);

        protected abstract void setDensityMethod(DensityMethod method);
        protected abstract void setWhiteBase(WhiteBase whiteBase);
        protected abstract void setObserver(Observer observer);
        protected abstract void setIlluminant(Illuminant illuminant);
        protected abstract void setDensityPolFilter(bool shouldEnable);
        protected abstract void setSpectralPolFilter(bool shouldEnable);

        public bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; OnPropertyChanged("IsConnected"); }
        }

        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }

        public double PatchWidth { get; set; }
        public double PatchHeight { get; set; }
        public int StartWavelength { get; set; }
        public int EndWavelength { get; set; }

        public DensityMethod DensityMethod
        {
            get { return densityMethod; }
            set { densityMethod = value; setDensityMethod(value); }
        }

        public WhiteBase WhiteBase
        {
            get { return whiteBase; }
            set { whiteBase = value; setWhiteBase(value); }
        }

        public Observer Observer
        {
            get { return observer; }
            set { observer = value; setObserver(value); }
        }

        public Illuminant Illuminant
        {
            get { return illuminant; }
            set { illuminant = value; setIlluminant(value); }
        }

        public bool DensityPolFilter
        {
            get { return densityPolFilter; }
            set { densityPolFilter = value; setDensityPolFilter(value); }
        }

        public bool SpectralPolFilter
        {
            get { return spectralPolFilter; }
            set { spectralPolFilter = value; setSpectralPolFilter(value); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected Visual loadImage(string uri)
        {
            return new Image { Source = new BitmapImage(new Uri(uri)) };
        }

        protected void invokeDeviceStartsMeasuring(DeviceStartsMeasuringEventArgs e)
        {
            DeviceStartsMeasuring?.Invoke(this, e);
        }

        protected void invokeDeviceStopsMeasuring(DeviceStopsMeasuringEventArgs e)
        {
            DeviceStopsMeasuring?.Invoke(this, e);
        }

        protected void invokeMeasurementReceived(List<ISample> samples)
        {
            MeasurementReceived?.Invoke(this, samples);
        }
    }
}

namespace Talrebex.Gui.Plugins.Defaults.ViewModels
{
    /// <summary>
    /// The host's calibration screen: the screen asks the device to calibrate through the two
    /// events, and the device reports back through the two Notify methods.
    /// </summary>
    public class DefaultDeviceCalibrationViewModel : ICalibrationScreen
    {
        public DefaultDeviceCalibrationViewModel(BaseDevice device)
        {
        }

        public event EventHandler StartCalibration;
        public event EventHandler StartPaperwhiteCalibration;

        public bool IsCalibrating { get; private set; }
        public bool IsPaperwhiteCalibrated { get; set; }
        public bool RequiresPaperwhiteCalibration { get; set; }

        /// <summary>
        /// What the screen's calibrate button does.
        /// </summary>
        public void Calibrate()
        {
            IsCalibrating = true;
            StartCalibration?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// What the screen's paper white button does.
        /// </summary>
        public void CalibratePaperwhite()
        {
            IsPaperwhiteCalibrated = false;
            StartPaperwhiteCalibration?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyCalibrationFinished()
        {
            IsCalibrating = false;
        }

        public void NotifyPaperwhiteCalibrationFinished(bool success)
        {
            IsPaperwhiteCalibrated = success;
        }
    }
}

namespace Talrebex.Gui.Desktop.CustomMessageBox
{
    /// <summary>
    /// The host's styled message box. It cannot be shown here: the stand-in writes the caption and
    /// text to standard output and answers as pressing Enter would, with the given default result,
    /// otherwise the first button (OK; Yes for Yes/No).
    /// </summary>
    public static class WpfMessageBox
    {
        public static MessageBoxResult Show(string message, string caption, MessageBoxImage image)
        {
            return Show(message, caption, MessageBoxButton.OK, image);
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return Show(message, caption, button, image, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image,
            MessageBoxResult defaultResult)
        {
            Console.WriteLine("[{0}] {1}", caption, message);
            if (defaultResult != MessageBoxResult.None)
                return defaultResult;
            return button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
        }
    }
}
