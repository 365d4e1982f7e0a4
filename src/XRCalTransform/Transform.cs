/*
 * Wraps the native CalTransform function for Spectrum values. The reflectances are copied into an
 * array and transformed into a result array of the same length. They are returned as a new
 * spectrum spanning the input's first and last wavelengths, whose spacing Spectrum recomputes from
 * the count.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Talrebex.Core.Color;

namespace Itx2DevicePlugin.XRCalTransform
{
    /// <summary>
    /// Moves spectra between calibration spaces through the vendor's transform library.
    /// </summary>
    public static class Transform
    {
        public enum XRCalSpaceType
        {
            CsFormerXr = 0
        }

        [DllImport("XRCalTransform", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CalTransform(double[] refls, [Out] double[] result, int count, XRCalSpaceType space, bool isItx1);

        public static Spectrum CalTransform(Spectrum spectrum, XRCalSpaceType space, bool isItx1)
        {
            var values = spectrum.Values.ToList();
            var refls = values.Select(v => v.Value).ToArray();
            var result = new double[refls.Length];
            CalTransform(refls, result, refls.Length, space, isItx1);
            // An empty spectrum reaches First here and throws InvalidOperationException, after the
            // native call has run with a count of 0.
            return new Spectrum(result, values.First().WaveLength, values.Last().WaveLength);
        }
    }
}
