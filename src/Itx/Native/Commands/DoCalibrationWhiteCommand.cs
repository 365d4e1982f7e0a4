using Talrebex.Core.Logging;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Class encapsulating the data and logic of doing a white calibration
    /// </summary>
    internal class DoCalibrationWhiteCommand : ITXCommand
    {
        /// <summary>
        /// The command name "StartCal" is what the instrument dispatches on, so it must stay
        /// exactly as written.
        /// </summary>
        public DoCalibrationWhiteCommand(long handle) : base(handle)
        {
            CommandName = "StartCal";
            setupData();
        }

        private void setupData()
        {
            var helper = new ITXTimeConverter();
            // The only payload is the current time, converted to the instrument's time format when
            // the command is built.
            addData(helper.CurrentTimeToInstrumentTime());
        }
    }
}
