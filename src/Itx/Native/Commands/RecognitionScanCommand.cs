/*
 * Measurement command that only sets its name to CMD_COLORBAR_RECOGNITION and inherits everything
 * else.
 */
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    internal class RecognitionScanCommand : MeasurementCommand
    {
        public RecognitionScanCommand(long handle)
            : base(handle)
        {
            CommandName = ITXDeviceConstants.CMD_COLORBAR_RECOGNITION;
        }
    }
}
