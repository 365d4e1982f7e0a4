using System.Collections.Generic;
using System.Linq;
using Talrebex.Core.Color;
using Talrebex.Core.Data.Models;
using Talrebex.Core.Enums;

/// <summary>
/// Job strips as the host sends them, with flat spectra so each patch's curve is easy to tell.
/// </summary>
internal static class JobStrips
{
    public static Spectrum Flat(double reflectance, int start = 400, int end = 700)
    {
        return new Spectrum(Enumerable.Repeat(reflectance, (end - start) / 10 + 1).ToArray(), start, end);
    }

    public static JobStripPatch Patch(PatchTypes type, string name, int slot1 = -1, int slot2 = -1, Spectrum spectrum = null, double percentage = 0)
    {
        return new JobStripPatch { PatchType = type, Name = name, Slot1 = slot1, Slot2 = slot2, AsSpectrum = spectrum, Percentage = percentage };
    }

    /// <summary>
    /// Paper 90 %, cyan 20 %, magenta 30 %, yellow 50 %, a 50 % cyan tint and a cyan-magenta
    /// overprint.
    /// </summary>
    public static List<IJobStripPatch> Process()
    {
        return new List<IJobStripPatch>
        {
            Patch(PatchTypes.PaperWhite, "Paper", spectrum: Flat(0.9)),
            Patch(PatchTypes.Solid, "Cyan", 0, spectrum: Flat(0.2)),
            Patch(PatchTypes.Solid, "Magenta", 1, spectrum: Flat(0.3)),
            Patch(PatchTypes.Solid, "Yellow", 2, spectrum: Flat(0.5)),
            Patch(PatchTypes.DotGain, "Cyan 50", 0, percentage: 50),
            Patch(PatchTypes.Overlay, "Blue", 0, 1)
        };
    }
}
