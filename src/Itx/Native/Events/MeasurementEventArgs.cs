/*
 * Event argument type that carries no data; its constructor sets nothing.
 */
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Events
{
    internal class MeasurementEventArgs : System.EventArgs
    {
        public MeasurementEventArgs()
        {
        }
    }
}
