// Stand-in for the host application's core library: only the types and members the plug-in
// calls, doing plain work so the plug-in's code can run without the host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Talrebex.Core.Color;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;

namespace Talrebex.Core.Enums
{
    public enum DensityMethod { Basic, Advanced }

    public enum WhiteBase { Paperwhite, Absolute }

    public enum Observer { TwoDegree, TenDegree }

    public enum Illuminant { D50, D65 }

    public enum ColorbarAlignment { Auto, Left, Center, Right }

    public enum PatchTypes { Solid, DotGain, Percentage, PaperWhite, Overlay, Other }
}

namespace Talrebex.Core.Color
{
    public class SpectralValue
    {
        public int WaveLength { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// Reflectance values spread evenly from start to end wavelength.
    /// </summary>
    public class Spectrum
    {
        public Spectrum(double[] values, int start, int end)
        {
            var step = values.Length > 1 ? (end - start) / (values.Length - 1) : 0;
            Values = values.Select((v, i) => new SpectralValue { WaveLength = start + i * step, Value = v }).ToList();
        }

        public IEnumerable<SpectralValue> Values { get; private set; }
    }

    public class CMYK
    {
        public CMYK(double c, double m, double y, double k)
        {
            C = c;
            M = m;
            Y = y;
            K = k;
        }

        public double C { get; private set; }
        public double M { get; private set; }
        public double Y { get; private set; }
        public double K { get; private set; }
    }
}

namespace Talrebex.Core.Data.Models
{
    public interface IComparable
    {
        string Name { get; }
    }

    public interface IJobStripPatch : IComparable
    {
        bool IsPaperWhite { get; }
        bool IsSolid { get; }
        bool HasSpectrum { get; }
        Spectrum AsSpectrum { get; }
        int Slot1 { get; }
        int Slot2 { get; }
        int Slot3 { get; }
        PatchTypes PatchType { get; }
        double Percentage { get; }
    }

    public class JobStripPatch : IJobStripPatch
    {
        public JobStripPatch()
        {
            Slot1 = Slot2 = Slot3 = -1;
        }

        public string Name { get; set; }
        public PatchTypes PatchType { get; set; }
        public bool IsPaperWhite { get { return PatchType == PatchTypes.PaperWhite; } }
        public bool IsSolid { get { return PatchType == PatchTypes.Solid; } }
        public bool HasSpectrum { get { return AsSpectrum != null; } }
        public Spectrum AsSpectrum { get; set; }
        public int Slot1 { get; set; }
        public int Slot2 { get; set; }
        public int Slot3 { get; set; }
        public double Percentage { get; set; }
    }

    public interface ISample
    {
        double DensityC { get; set; }
        double DensityM { get; set; }
        double DensityY { get; set; }
        double DensityK { get; set; }
    }
}

namespace Talrebex.Models.ServiceModels
{
    public class Sample : ISample
    {
        public Sample(Spectrum spectrum, CMYK density)
        {
            Spectrum = spectrum;
            DensityC = density.C;
            DensityM = density.M;
            DensityY = density.Y;
            DensityK = density.K;
        }

        public Spectrum Spectrum { get; private set; }
        public double DensityC { get; set; }
        public double DensityM { get; set; }
        public double DensityY { get; set; }
        public double DensityK { get; set; }
    }
}

namespace Talrebex.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return source.OrderBy(selector).First();
        }
    }
}

namespace Talrebex.Core.Globalization
{
    /// <summary>
    /// The host's texts are not here, so each key stands for its own text.
    /// </summary>
    public static class LanguageManager
    {
        public static string _(string key)
        {
            return key;
        }
    }
}

namespace Talrebex.Core.Logging
{
    public interface ILog
    {
        void Debug(string format, params object[] args);
        void Error(string message, Exception exception);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new TraceLog(type.Name);
        }

        private class TraceLog : ILog
        {
            private readonly string name;

            public TraceLog(string name)
            {
                this.name = name;
            }

            public void Debug(string format, params object[] args)
            {
                Trace.WriteLine(name + ": " + string.Format(format, args));
            }

            public void Error(string message, Exception exception)
            {
                Trace.WriteLine(name + ": " + message + " " + exception);
            }
        }
    }
}

namespace Talrebex.Core.StatusReporting
{
    public class BusyReport
    {
        public BusyReport(string message)
        {
        }
    }

    public interface IGlobalStatusReporter
    {
        BusyReport AddBusyReport(BusyReport report);
        void RemoveBusyReport(BusyReport report);
    }

    public class GlobalStatusReporter : IGlobalStatusReporter
    {
        private readonly List<BusyReport> reports = new List<BusyReport>();

        public BusyReport AddBusyReport(BusyReport report)
        {
            lock (reports) reports.Add(report);
            return report;
        }

        public void RemoveBusyReport(BusyReport report)
        {
            lock (reports) reports.Remove(report);
        }
    }
}
