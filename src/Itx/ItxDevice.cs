/*
 * Drives a networked colour-bar scanner through ITXNativeInterface. Connect opens a handle,
 * validates the instrument and registers two native listeners, and Disconnect undoes these steps
 * in reverse. A measurement needs job strip patches supplied earlier through SendCommand.
 * TriggerMeasurement, called directly or from the instrument's button callback, configures a
 * RecognitionScanCommand from the settings repository and runs the vacuum pump around the scan.
 * The native patch callback collects the incoming patches into MeasuredPatches, and they are then
 * turned into spectra and CMYK densities, optionally corrected for paper white, put in strip order
 * and raised as samples. Calibration state comes from the last calibration time and the interval
 * stored in the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Castle.Core.Logging;
using Talrebex.Core.Color;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;
using Talrebex.Core.Extensions;
using Talrebex.Core.Globalization;
using Talrebex.Core.Plugins.Devices;
using Talrebex.Core.Plugins.Devices.Events;
using Talrebex.Core.StatusReporting;
using Talrebex.Gui.Desktop.CustomMessageBox;
using Talrebex.Gui.Plugins.Defaults.ViewModels;
using Talrebex.Gui.Plugins.Devices;
using Talrebex.Models.ServiceModels;
using Itx2DevicePlugin.Itx.Native;
using Itx2DevicePlugin.Itx.Native.Commands;
using Itx2DevicePlugin.Itx.Native.Exceptions;
using Itx2DevicePlugin.Itx.Native.Helpers;
using Itx2DevicePlugin.Itx.Native.Structs;
using Itx2DevicePlugin.Options;
using Itx2DevicePlugin.Options.ViewModels;
using Itx2DevicePlugin.XRCalTransform;
using Transform = Itx2DevicePlugin.XRCalTransform.Transform;

namespace Itx2DevicePlugin.Itx {
    public class ItxDevice : BaseDevice {
        private readonly IGlobalStatusReporter globalStatusReporter;
        private readonly ILogger logger;
        private readonly IItxOptionsScreenViewModelFactory itxOptionsScreenViewModelFactory;
        private readonly IItxSettingsRepository itxSettingsRepository;
        /// <summary>
        /// Native connection handle; 0 means no open connection, and it is reset to 0 whenever the
        /// connection is destroyed.
        /// </summary>
        private long handle;
        /// <summary>
        /// Strip layout set through SendCommand. While it is null or empty, button presses are
        /// ignored, and while it is null TriggerMeasurement aborts.
        /// </summary>
        private IEnumerable<IJobStripPatch> jobStripPatches;
        /// <summary>
        /// The delegates passed to native code are kept in fields so they stay referenced while
        /// registered. A null field marks a listener that is not registered, and Disconnect checks
        /// this before unregistering.
        /// </summary>
        private ITXNativeInterface.ListenerCallback messageHandler;
        private ITXNativeInterface.ListenerCallback errorHandler;
        /// <summary>
        /// Ids returned by RegisterListener, needed to unregister; 0 means registration failed.
        /// </summary>
        private uint handlerHandle;
        private uint errorHandlerHandle;
        private bool isCalibrated;
        /// <summary>
        /// Filled by the patch callback during a scan. TriggerMeasurement replaces it with a new
        /// list just before each scan, so it holds only the latest scan's patches.
        /// </summary>
        public List<TRecognizedPatchV2> MeasuredPatches;

        public override bool IsCalibrated {
            get {
                return isCalibrated;
            }
            set {
                // The stored value is false only when calibration is overdue and false is
                // assigned. Assigning false while the last calibration is still within its
                // interval stores true.
                if (isCalibrationRequired() && !value) {
                    isCalibrated = false;
                } else {
                    isCalibrated = true;
                }

                OnPropertyChanged("IsCalibrated");
            }
        }

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public ItxDevice(IItxSettingsRepository itxSettingsRepository, IGlobalStatusReporter globalStatusReporter, ILogger logger, IItxOptionsScreenViewModelFactory itxOptionsScreenViewModelFactory) {
            if (itxSettingsRepository == null) throw new ArgumentNullException("itxSettingsRepository");
            if (globalStatusReporter == null) throw new ArgumentNullException("globalStatusReporter");
            if (logger == null) throw new ArgumentNullException("logger");
            if (itxOptionsScreenViewModelFactory == null) throw new ArgumentNullException("itxOptionsScreenViewModelFactory");

            this.itxSettingsRepository = itxSettingsRepository;
            this.globalStatusReporter = globalStatusReporter;
            this.logger = logger;
            this.itxOptionsScreenViewModelFactory = itxOptionsScreenViewModelFactory;
        }

        /// <summary>
        /// Refreshes the Status text after settings change, because updateDeviceStatus reads the
        /// offset and strip direction from the repository.
        /// </summary>
        public void NotifySettingsUpdated() {
            updateDeviceStatus();
        }

        public override string Name {
            get { return "IntelliTrax 2"; }
        }

        public override string Serial {
            // No serial number is available; reading this property throws.
            get { throw new NotSupportedException(); }
        }

        public override Visual DevicePreview {
            get { return loadImage("pack://application:,,,/Itx2DevicePlugin;Component/Assets/itx.png"); }
        }


        public override void Connect() {
            // Returning early keeps a second call from replacing the current handle.
            if (IsConnected) return;

            int errorCode;
            var address = itxSettingsRepository.GetDeviceAddress();
            logger.Info(string.Format("Trying to connect to ITX (address: {0}, port: {1}, addinname: {2})", address, ITXDeviceConstants.DEFAULT_CONNECTION_PORT, "ATSIIInst"));
            // This native step loads the add-in and returns a handle; the connection itself is
            // opened by ITXNativeInterface.Connect below. Each later failure resets the handle to
            // 0, so the next Connect starts fresh.
            handle = ITXNativeInterface.CreateEthernetConnectionEx(
                address,
                ITXDeviceConstants.DEFAULT_CONNECTION_PORT, //when changing the port, don't forget to update the hsa
                ITXDeviceConstants.EProtocol.BCP,
                "ATSIIInst",
                out errorCode);

            if (!ITXNativeInterface.ReturnCodeOK(errorCode)) {
                logger.Warn("Could not connect to Itx device, the add-in could not be loaded: ATSIIInst");
                WpfMessageBox.Show(LanguageManager._("XDP.ITX.AddinCouldNotLoad"),
                    LanguageManager._("XDP.ITX.ConnectionError"), MessageBoxImage.Error);
                IsConnected = false;
                return;
            }

            logger.Info("Itx add-in found and handle obtained");
            // On a failed connect, the last native error is read through the handle before the
            // handle is destroyed.
            if (!ITXNativeInterface.Connect(handle)) {
                uint code, errclass;
                ITXNativeInterface.GetLastXdsError(handle, out code, out errclass);
                logger.Warn("Could not connect to device: " + Native.Exceptions.ITXErrors.TranslateErrors(code, errclass));
                ITXNativeInterface.DestroyConnection(handle);
                handle = 0;
                IsConnected = false;

                return;
            }

            logger.Info("Connection established checking device validity");
            // Validation runs before the listeners are registered, so a rejected instrument is
            // disconnected and destroyed with no listener left to remove.
            if (!validateAndSetupInstrument()) {
                ITXNativeInterface.Disconnect(handle);
                ITXNativeInterface.DestroyConnection(handle);
                handle = 0;
                IsConnected = false;
            } else {
                logger.Info("Itx ready for use");
                messageHandler = onListenerCallback;
                errorHandler = onErrorCallback;
                handlerHandle = ITXNativeInterface.RegisterListener(handle,
                    ITXDeviceConstants.XdsEvent.XDSEVENT_USER, messageHandler, 0, false);
                errorHandlerHandle = ITXNativeInterface.RegisterListener(handle,
                    ITXDeviceConstants.XdsEvent.XDSEVENT_ERROR, errorHandler, 0, false);

                // Nulling the delegate when registration returned 0 tells Disconnect to skip
                // unregistering that listener.
                if (handlerHandle == 0)
                    messageHandler = null;
                if (errorHandlerHandle == 0)
                    errorHandler = null;

                IsConnected = true;
                // IsCalibrated is derived on connect from the stored calibration time, so a recent
                // calibration carries over between sessions.
                IsCalibrated = !isCalibrationRequired();
            }
        }

        /// <summary>
        /// Runs on a native callback and returns true for every event. A button press starts
        /// TriggerMeasurement on the thread pool, so the callback returns without waiting for the
        /// delays and the scan.
        /// </summary>
        private bool onListenerCallback(XdsEvent xdsevent, uint listenerdata) {
            if (xdsevent.ulId == ITXDeviceConstants.EventId.USER_CBR_STATION_BUTTON_PRESSED) {
                if (jobStripPatches == null)
                    return true;
                if (!jobStripPatches.Any())
                    return true;

                logger.Info("Device button pressed by user. Trying to trigger measurement");
                Task.Run(() => TriggerMeasurement());
            } else if (xdsevent.ulId == ITXDeviceConstants.EventId.USER_CBR_PATCH) {
                // This event arrives when value of a patch has been delivered
                processPatchForCallback(xdsevent);
            }
            return true;
        }

        private bool isCalibrationRequired() {
            DateTime lastCalibration = itxSettingsRepository.GetLastCalibrationTime();
            logger.Info("Last calibration time: " + lastCalibration);

            // With an interval of 24 hours and a last calibration 30 hours ago, Now minus 24 hours
            // lies 6 hours after the last calibration, so the result is true. Exactly at the
            // interval boundary the result is false, because the comparison is strict.
            bool shouldCalibrate = DateTime.Now - itxSettingsRepository.GetCalibrationInterval() > lastCalibration;
            logger.Info("Require calibration: " + shouldCalibrate);

            return shouldCalibrate;
        }

        /// <summary>
        /// Forwards device errors to the native error state with SetXdsError; every event returns
        /// true.
        /// </summary>
        private bool onErrorCallback(XdsEvent xdsevent, uint listenerdata) {
            var eventId = xdsevent.ulId;
            if (eventId == ITXDeviceConstants.EventId.XDSEVENT_ERROR__DEVICE_INTERNAL_WARNING) { // 'Last measurement is still working'
                return true;
            }

            logger.ErrorFormat("Internal ITX Error ({0}, {1}, '{2}')",
                (uint)xdsevent.ulId, xdsevent.ulSubClass, string.IsNullOrEmpty(xdsevent.pwszDesc) ? "<null>" : xdsevent.pwszDesc);

            if (eventId == ITXDeviceConstants.EventId.XDSEVENT_ERROR__DEVICE_INTERNAL_ERROR) { // 'Hardware' error, so the class has to be retrieved from the pwszDesc
                if (string.IsNullOrEmpty(xdsevent.pwszDesc))
                    return true;

                // For internal errors the subclass is parsed from the description text. An empty
                // or non-numeric description leaves the error state untouched after logging.
                uint subclass;
                if (!uint.TryParse(xdsevent.pwszDesc, out subclass))
                    return true;

                ITXNativeInterface.SetXdsError((uint)xdsevent.ulId, subclass);

                return true;
            } else {
                // Other errors carry their subclass in ulSubClass directly.
                ITXNativeInterface.SetXdsError((uint)xdsevent.ulId, xdsevent.ulSubClass);
                return true;
            }
        }

        private void processPatchForCallback(XdsEvent e) {
            try {
                // puchData points to native memory holding one recognized patch, which is copied
                // into a managed struct. On an access violation the patch is logged and dropped.
                var recPatch = (TRecognizedPatchV2)Marshal.PtrToStructure(e.puchData, typeof(TRecognizedPatchV2));
                MeasuredPatches.Add(recPatch);
            } catch (AccessViolationException ave) {
                logger.Error("Memory error", ave);
            }
        }

        /// <summary>
        /// Runs three queries in order: the optics check, the boot errors, then the wavelengths. A
        /// bad optics or boot result shows a message and returns false. Any exception from any
        /// command also yields false, which makes Connect tear the connection down.
        /// </summary>
        private bool validateAndSetupInstrument() {
            try {
                var cmd = new GetIsOptictsTypeValidCommand(handle);
                cmd.SendWithMessageOnError();
                if (!cmd.OpticsOk) {
                    var msg = LanguageManager._("XDP.ITX.OpticsFailed");
                    logger.Error(msg);
                    WpfMessageBox.Show(msg, LanguageManager._("XDP.ITX.Error"), MessageBoxImage.Error);
                    return false;
                }

                var bootErrorsCmd = new GetBootErrorsCommand(handle);
                bootErrorsCmd.SendWithMessageOnError();
                if (bootErrorsCmd.HasBootErrors) {
                    var msg = string.Format(LanguageManager._("XDP.ITX.ErrorsDuringBoot"), bootErrorsCmd.ErrorsAsString);
                    logger.Error(msg);
                    WpfMessageBox.Show(msg, LanguageManager._("XDP.ITX.Error"), MessageBoxImage.Error);
                    return false;
                }


                var getWavelengthsCmd = new QueryWavelengthsCommand(handle);
                getWavelengthsCmd.SendWithMessageOnError();
            } catch {
                return false;
            }

            return true;
        }

        public override void Disconnect() {
            Disconnect(false);
        }

        /// <summary>
        /// A quick disconnect releases the native connection but leaves IsConnected true. If the
        /// native disconnect fails, the handle is kept and IsConnected is unchanged, although the
        /// listeners have already been unregistered.
        /// </summary>
        public void Disconnect(bool isQuickDisconnect) {
            if (!IsConnected) return;

            // Listeners are removed while the handle is still valid, before the connection is
            // closed.
            if (messageHandler != null) {
                ITXNativeInterface.UnregisterListener(handle, handlerHandle);
                messageHandler = null;
                handlerHandle = 0;
            }

            if (errorHandler != null) {
                ITXNativeInterface.UnregisterListener(handle, errorHandlerHandle);
                errorHandler = null;
                errorHandlerHandle = 0;
            }

            if (!ITXNativeInterface.Disconnect(handle)) {
                logger.Error("Could not disconnect from Itx device");
            } else {
                logger.Info("Disconnected from Itx device");
                ITXNativeInterface.DestroyConnection(handle);
                handle = 0;
                if (!isQuickDisconnect)
                    IsConnected = false;
            }
        }

        public override async Task TriggerMeasurement() {
            // An overdue calibration replaces the measurement. The user may calibrate, but either
            // way the method returns without scanning, so a new trigger is needed afterwards.
            if (isCalibrationRequired()) {
                IsCalibrated = false;
                if (WpfMessageBox.Show(LanguageManager._("XDP.ITX.CalibrationRequired"),
                    LanguageManager._("XDP.ITX.CalibrationRequiredCaption"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes) {
                    var calibrationReport = globalStatusReporter.AddBusyReport(new BusyReport(LanguageManager._("XDP.ITX.Calibrating")));
                    await calibrate();
                    globalStatusReporter.RemoveBusyReport(calibrationReport);
                }
                
                return;
            }

            // The null-strip branch and the finally block below each raise DeviceStopsMeasuring to
            // pair with this start event.
            invokeDeviceStartsMeasuring(new DeviceStartsMeasuringEventArgs());

            if (jobStripPatches == null) {
                logger.Error("Trying to trigger measurement, but no job information was set beforehand, aborting measurement");
                invokeDeviceStopsMeasuring(new DeviceStopsMeasuringEventArgs());

                return;
            }
            var scanCommand = new RecognitionScanCommand(handle);
            // Scan options are read from the repository on each trigger, and patch size and
            // density method from the base properties. Changed settings therefore apply to the
            // next measurement without reconnecting.
            var commandSetup = new MeasurementCommandSetup(jobStripPatches) {
                FlipColorStrip = itxSettingsRepository.GetFlipColorStrip(),
                OverrideOffset = itxSettingsRepository.GetOverrideOffset(),
                OverrideY1Value = itxSettingsRepository.GetOverrideY1(),
                OverrideY2Value = itxSettingsRepository.GetOverrideY2(),
                OverrideX1Value = itxSettingsRepository.GetOverrideX1(),
                OverrideX2Value = itxSettingsRepository.GetOverrideX2(),
                ColorbarAlignment = itxSettingsRepository.GetColorbarAlignment(),
                IgnoreMissingSpectralCurves = itxSettingsRepository.GetIgnoreMissingSpectralCurves(),
                PatchWidth = PatchWidth,
                PatchHeight = PatchHeight,
                DensityMethod = DensityMethod
            };

            commandSetup.Setup(scanCommand);

            try {
                // The pump delay runs before the pump starts, and the measure delay runs between
                // pump start and scan; both come from the repository.
                await Task.Delay(itxSettingsRepository.GetPumpDelay());
                var cmd = new StartVacuumPompCommand(handle);
                cmd.SendWithMessageOnError();
                await Task.Delay(itxSettingsRepository.GetMeasureDelay());

                // The list is replaced before the scan so the patch callback appends only this
                // scan's patches; the scan command is sent on the thread pool.
                MeasuredPatches = new List<TRecognizedPatchV2>();
                await Task.Run(() => scanCommand.SendWithMessageOnError());
            } catch { //We need to catch all exceptions to release the vacuum pump in the finally block
                // A failed step ends the method after the finally block, so no measurement is
                // reported.
                return;
            } finally {
                invokeDeviceStopsMeasuring(new DeviceStopsMeasuringEventArgs());

                // Resetting the error state and stopping the pump run after every scan attempt.
                // Failures here are swallowed so they do not stop the collected patches from being
                // handled.
                try {
                    var resetCmd = new ResetErrorStateCommand(handle);
                    resetCmd.SendWithMessageOnError();
                    var pumpCmd = new StopVacuumPompCommand(handle);
                    pumpCmd.SendWithMessageOnError();
                } catch {
                }
            }

            logger.Debug("Measurement data received");
            handleMeasurementPatches(MeasuredPatches);
        }

        /// <summary>
        /// Empty input shows a notice and raises no measurement.
        /// </summary>
        private void handleMeasurementPatches(IReadOnlyCollection<TRecognizedPatchV2> patches) {
            if (!patches.Any()) {
                WpfMessageBox.Show(LanguageManager._("XDP.ITX.NoPatchesReturned"), LanguageManager._("XDP.ITX.NoPatchesReturnedCaption"), MessageBoxImage.Asterisk);
            } else {
                var samples = new List<ISample>();
                foreach (var p in patches) { //For some reason we have to scale the curves back to [0,1]
                    // Reflectances arrive as percentages and are divided by 100, so 87.5 becomes
                    // 0.875. The spectrum spans the base StartWavelength to EndWavelength.
                    var refls = p.dM0Refls.Select(val => val/100.0).ToArray();
                    var spec = new Spectrum(refls, StartWavelength, EndWavelength);
                    // CalTransform
                    if(itxSettingsRepository.GetUseCalTransform()) {
                        spec = Transform.CalTransform(spec, Transform.XRCalSpaceType.CsFormerXr, false); //False indicates current instrument is an ITX1
                    }

                    // The v component is stored as the K density.
                    var density = new CMYK(p.tM0Density.c, p.tM0Density.m, p.tM0Density.y, p.tM0Density.v);
                    samples.Add(new Sample(spec, density));
                }

                // The correction subtracts the paper white patch's four densities from every
                // sample, including that patch's own sample, which becomes zero. If no paper white
                // is found, a warning is shown and the samples are raised uncorrected.
                if (WhiteBase == WhiteBase.Paperwhite) {
                    var pw = findPaperWhite(patches);
                    if (pw == null) {
                        WpfMessageBox.Show(LanguageManager._("XDP.ITX.PaperwhiteNotFound"),
                            LanguageManager._("XDP.ITX.PaperwhiteNotFoundCaption"), MessageBoxImage.Exclamation);
                    } else {
                        foreach (var s in samples) {
                            s.DensityC -= pw.tM0Density.c;
                            s.DensityM -= pw.tM0Density.m;
                            s.DensityY -= pw.tM0Density.y;
                            s.DensityK -= pw.tM0Density.v;
                        }
                    }
                }


                // Only the first and last patch positions decide the order. With FlipColorStrip
                // off, a first x of 120 and a last x of 10 cause a reversal, so the list runs from
                // low to high x. With FlipColorStrip on, the list ends up running from high to low
                // x.
                var firstPatch = patches.First();
                var lastPatch = patches.Last();
                var isCbTrailing = itxSettingsRepository.GetFlipColorStrip();
                if (isCbTrailing && firstPatch.dXPosCenterPatch < lastPatch.dXPosCenterPatch) {
                    samples.Reverse();
                } else if (!isCbTrailing && firstPatch.dXPosCenterPatch > lastPatch.dXPosCenterPatch) {
                    samples.Reverse();
                }

                invokeMeasurementReceived(samples);
            }
        }

        private bool jobStripHasPaperwhite() {
            if (jobStripPatches == null)
                return false;

            return jobStripPatches.Any(patch => patch.IsPaperWhite);
        }

        /// <summary>
        /// Returns null unless the job strip declares a paper white patch. Otherwise it picks the
        /// measured patch with the smallest sum of its four densities, so a sum of 0.05 beats one
        /// of 0.30.
        /// </summary>
        private TRecognizedPatchV2 findPaperWhite(IEnumerable<TRecognizedPatchV2> patches) {
            if (!jobStripHasPaperwhite())
                return null;

            return patches.MinBy(p => p.tM0Density.v + p.tM0Density.c + p.tM0Density.m + p.tM0Density.y);
        }


        /// <summary>
        /// Calibration runs on the thread pool and records the time in the repository, which
        /// isCalibrationRequired reads. A communication error lets the user bypass calibration by
        /// choosing Yes; other exceptions propagate to the caller.
        /// </summary>
        private async Task calibrate() {
            try {
                await Task.Run(() => new DoCalibrationWhiteCommand(handle).Send());

                itxSettingsRepository.SetLastCalibrationTime(DateTime.Now);
                IsCalibrated = true;
            } catch (ITXCommunicationException ex) {
                logger.Error("Error while calibrating ITX device: " + ex.Message, ex);

                if (WpfMessageBox.Show(LanguageManager._("XDP.ITX.Errors.CalibrationError"),
                    LanguageManager._("XDP.ITX.Errors.CalibrationErrorCaption"),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Error) == MessageBoxResult.Yes) {
                    // Bypass calibration, let the user continue using the itx, despite a calibration error
                    IsCalibrated = true;
                }
            }
        }

        /// <summary>
        /// These setters are left empty. DensityMethod and WhiteBase are instead read from the base
        /// properties when a measurement is built and processed.
        /// </summary>
        protected override void setDensityMethod(DensityMethod method) {
        }

        protected override void setWhiteBase(WhiteBase whiteBase) {
        }

        protected override void setObserver(Observer observer) {
        }

        protected override void setIlluminant(Illuminant illuminant) {
        }

        protected override void setDensityPolFilter(bool shouldEnable) {
        }

        protected override void setSpectralPolFilter(bool shouldEnable) {
        }

        public override void SendCommand(string command, object param) {
            // Only this command name is handled. The as cast yields null for a param of another
            // type, and later measurements then abort.
            if (command == "JobStripPatches") {
                jobStripPatches = param as IEnumerable<IJobStripPatch>;
                logger.Info("Received new job strip information");
            }
        }

        public override bool CanMeasureTriggered {
            get { return true; }
        }

        public override object OptionsScreen {
            get { return itxOptionsScreenViewModelFactory.Create(); }
        }

        public override bool HasOptions {
            get { return true; }
        }

        public override bool CanCalibrate {
            get { return true; }
        }

        /// <summary>
        /// Each read creates a new view model with both handlers attached, and paper white is
        /// reported as already calibrated.
        /// </summary>
        public override ICalibrationScreen CalibrationScreen {
            get {
                var viewmodel = new DefaultDeviceCalibrationViewModel(this);
                viewmodel.StartCalibration += screen_StartCalibration;

                viewmodel.IsPaperwhiteCalibrated = true;
                viewmodel.RequiresPaperwhiteCalibration = false;

                viewmodel.StartPaperwhiteCalibration += screen_StartPaperwhiteCalibration;
                return viewmodel;
            }
        }

        /// <summary>
        /// As an async void event handler, this notifies the screen only after calibrate completes,
        /// and not at all when the device is disconnected.
        /// </summary>
        private async void screen_StartCalibration(object sender, EventArgs e) {
            if (!IsConnected) return;

            var screen = (DefaultDeviceCalibrationViewModel)sender;
            await calibrate();
            screen.NotifyCalibrationFinished();
        }

        private void screen_StartPaperwhiteCalibration(object sender, EventArgs e) {
            var screen = (DefaultDeviceCalibrationViewModel)sender;
            //We just set everything to true. The ITX does not support PW calibration, it is simply not required.
            screen.NotifyPaperwhiteCalibrationFinished(true);
        }

        /// <summary>
        /// Builds the status from the offset part, a separator, then the strip direction. Override
        /// values fill the localized text's placeholders in the order X1, Y1, X2, Y2 and are
        /// formatted with the invariant culture.
        /// </summary>
        private void updateDeviceStatus() {
            var s = "";
            if(itxSettingsRepository.GetOverrideOffset()) {
                s+= string.Format(System.Globalization.CultureInfo.InvariantCulture, LanguageManager._("XDP.ITX.Status.OverrideOn"), itxSettingsRepository.GetOverrideX1(), itxSettingsRepository.GetOverrideY1(), itxSettingsRepository.GetOverrideX2(), itxSettingsRepository.GetOverrideY2());
            } else {
                s += LanguageManager._("XDP.ITX.Status.OverrideOff");
            }

            s += " / ";
            if(itxSettingsRepository.GetFlipColorStrip())
                s += LanguageManager._("XDP.ITX.Status.ColorbarTrailing");
            else
                s += LanguageManager._("XDP.ITX.Status.ColorbarLeading");

            Status = s;
        }
    }
}
