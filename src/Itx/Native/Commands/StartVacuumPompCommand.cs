using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Starts the vacuum pomp assuming we do not have a ErrorVacuumOff error signaled.
    /// </summary>
    internal class StartVacuumPompCommand : ITXCommand
    {
        /// <summary>
        /// Uses the same command string as CMD_START_VACUUM_PUMP.
        /// </summary>
        public StartVacuumPompCommand(long handle)
            : base(handle)
        {
            CommandName = "StartVacuumPump";
        }
    }
}
