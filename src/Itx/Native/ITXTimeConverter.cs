using System;

namespace Itx2DevicePlugin.Itx.Native
{
    /// <summary>
    /// Converts times to the instrument's format: whole seconds since 1970-01-01 UTC.
    /// </summary>
    internal class ITXTimeConverter
    {
        public uint CurrentTimeToInstrumentTime()
        {
            return (uint) (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
