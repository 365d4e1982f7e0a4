/*
 * Keeps each setting as a child element of an ItxSettings root in one XML file. Every getter loads
 * the file again and every setter loads it, changes one element and saves the whole file. Nothing
 * is cached, so a change made by another instance or by hand is seen at the next read. Values go
 * through LINQ to XML's conversions, so TimeSpan, DateTime and bool round-trip in XML Schema form,
 * and enums are stored by name.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Talrebex.Core.Enums;

namespace Itx2DevicePlugin.Options
{
    /// <summary>
    /// Keeps the settings in one XML file per user; a setting that is not in the file has its
    /// default.
    /// </summary>
    public class ItxSettingsRepository : IItxSettingsRepository
    {
        private readonly string fileName;

        /// <summary>
        /// The default is settings.xml in an Itx2DevicePlugin folder under the current user's
        /// application data folder.
        /// </summary>
        public ItxSettingsRepository()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Itx2DevicePlugin", "settings.xml"))
        {
        }

        public ItxSettingsRepository(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Returns null when the file or the element is missing, and the getters' nullable casts
        /// turn that into their defaults. A file that is not well-formed XML makes Load throw.
        /// </summary>
        private XElement read(string name)
        {
            return File.Exists(fileName) ? XDocument.Load(fileName).Root.Element(name) : null;
        }

        /// <summary>
        /// Creates the ItxSettings root when there is no file yet, and the folder before saving.
        /// SetElementValue replaces an existing value, adds a missing element, and removes the
        /// element when value is null.
        /// </summary>
        private void write(string name, object value)
        {
            var document = File.Exists(fileName) ? XDocument.Load(fileName) : new XDocument(new XElement("ItxSettings"));
            document.Root.SetElementValue(name, value);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            document.Save(fileName);
        }

        /// <summary>
        /// A TimeSpan is kept as an XML duration, so the eight-hour default would be written as
        /// PT8H.
        /// </summary>
        public TimeSpan GetCalibrationInterval() { return (TimeSpan?) read("CalibrationInterval") ?? TimeSpan.FromHours(8); }
        /// <summary>
        /// Writes the same element that GetCalibrationInterval reads.
        /// </summary>
        public void SetCalibrationTimeout(TimeSpan timeout) { write("CalibrationInterval", timeout); }

        public ColorbarAlignment GetColorbarAlignment()
        {
            var value = (string) read("ColorbarAlignment");
            // Enum.Parse matches the stored name case-sensitively and throws ArgumentException for
            // a name that is not a member.
            return value == null ? ColorbarAlignment.Auto : (ColorbarAlignment) Enum.Parse(typeof(ColorbarAlignment), value);
        }
        public void SetColorbarAlignment(ColorbarAlignment colorbarAlignment) { write("ColorbarAlignment", colorbarAlignment); }

        /// <summary>
        /// A null address removes the element, after which this returns the empty string.
        /// </summary>
        public string GetDeviceAddress() { return (string) read("DeviceAddress") ?? ""; }
        public void SetDeviceAddress(string address) { write("DeviceAddress", address); }

        public bool GetFlipColorStrip() { return (bool?) read("FlipColorStrip") ?? false; }
        public void SetFlipColorStrip(bool flipColorStrip) { write("FlipColorStrip", flipColorStrip); }

        public bool GetIgnoreMissingSpectralCurves() { return (bool?) read("IgnoreMissingSpectralCurves") ?? false; }
        public void SetIgnoreMissingSpectralCurves(bool ignoreMissingSpectralCurves) { write("IgnoreMissingSpectralCurves", ignoreMissingSpectralCurves); }

        /// <summary>
        /// Returns DateTime.MinValue until a time has been stored.
        /// </summary>
        public DateTime GetLastCalibrationTime() { return (DateTime?) read("LastCalibrationTime") ?? DateTime.MinValue; }
        public void SetLastCalibrationTime(DateTime time) { write("LastCalibrationTime", time); }

        public TimeSpan GetMeasureDelay() { return (TimeSpan?) read("MeasureDelay") ?? TimeSpan.Zero; }
        public void SetMeasureDelay(TimeSpan delay) { write("MeasureDelay", delay); }

        public bool GetOverrideOffset() { return (bool?) read("OverrideOffset") ?? false; }
        public void SetOverrideOffset(bool overrideOffset) { write("OverrideOffset", overrideOffset); }

        public double GetOverrideX1() { return (double?) read("OverrideX1") ?? 0; }
        public void SetOverrideX1(double x1) { write("OverrideX1", x1); }

        public double GetOverrideX2() { return (double?) read("OverrideX2") ?? 0; }
        public void SetOverrideX2(double x2) { write("OverrideX2", x2); }

        public double GetOverrideY1() { return (double?) read("OverrideY1") ?? 0; }
        public void SetOverrideY1(double y1) { write("OverrideY1", y1); }

        public double GetOverrideY2() { return (double?) read("OverrideY2") ?? 0; }
        public void SetOverrideY2(double y2) { write("OverrideY2", y2); }

        public TimeSpan GetPumpDelay() { return (TimeSpan?) read("PumpDelay") ?? TimeSpan.Zero; }
        public void SetPumpDelay(TimeSpan delay) { write("PumpDelay", delay); }

        public bool GetUseCalTransform() { return (bool?) read("UseCalTransform") ?? false; }
        public void SetUseCalTransform(bool useCalTransform) { write("UseCalTransform", useCalTransform); }
    }
}
