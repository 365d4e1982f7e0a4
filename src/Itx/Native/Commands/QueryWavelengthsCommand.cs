using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Fetches contents of wavelengths/white tile from device.
    /// </summary>
    internal class QueryWavelengthsCommand : ITXCommand
    {
        /// <summary>
        /// Only sets the command name; it uses the same string as CMD_QUERY_WAVELENGTHS.
        /// </summary>
        public QueryWavelengthsCommand(long handle)
            : base(handle)
        {
            this.CommandName = "QueryWavelengths";
        }
    }
}
