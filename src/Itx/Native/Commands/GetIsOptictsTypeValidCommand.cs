/*
 * Sends the GetIsOpticsTypeValid command and turns the first byte of the instrument's reply into
 * one yes/no flag.
 */
namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Gets if the opctics is what we expects
    /// </summary>
    internal class GetIsOptictsTypeValidCommand : ITXCommand
    {
        public bool OpticsOk { get; private set; }

        public GetIsOptictsTypeValidCommand(long handle) : base(handle)
        {
            CommandName = "GetIsOpticsTypeValid";
        }

        protected override void processResult(byte[] recvBuffer, uint numBytesReceived)
        {
            // An empty reply counts as invalid optics; otherwise any nonzero first byte, such as
            // 1, sets OpticsOk true.
            if (numBytesReceived == 0)
                OpticsOk = false;
            else if (recvBuffer[0] > 0)
                OpticsOk = true;
            else
                OpticsOk = false;
        }
    }
}
