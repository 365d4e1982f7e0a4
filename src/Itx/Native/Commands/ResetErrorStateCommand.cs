using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Resets the error state of the device.
    /// </summary>
    internal class ResetErrorStateCommand : ITXCommand
    {
        /// <summary>
        /// The device command is named "LEDReset", the same string as CMD_RESET_LEDS.
        /// </summary>
        public ResetErrorStateCommand(long handle)
            : base(handle)
        {
            this.CommandName = "LEDReset";
        }
    }
}
