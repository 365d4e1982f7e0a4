/*
 * Device command whose only setup is the name StopVacuumPump, the same text as
 * CMD_STOP_VACUUM_PUMP; everything else is inherited.
 */
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Stops the vacuum pomp.
    /// </summary>
    internal class StopVacuumPompCommand : ITXCommand
    {
        public StopVacuumPompCommand(long handle)
            : base(handle)
        {
            CommandName = "StopVacuumPump";
        }
    }
}
