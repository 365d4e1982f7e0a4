/*
 * Declares access to the plugin's settings as getter and setter pairs, one pair per setting. They
 * cover calibration timing, colorbar alignment, device address, strip flipping, missing spectral
 * curves, measure and pump delays, and calibration transform use. Manual X1, X2, Y1 and Y2 offsets
 * sit alongside a separate OverrideOffset flag. Delays and the calibration interval are TimeSpan
 * values, and the last calibration time is a DateTime. How the values are stored is left to the
 * implementation.
 */
using System;
using Itx2DevicePlugin.Itx.Native;
using Talrebex.Core.Enums;

namespace Itx2DevicePlugin.Options
{
    public interface IItxSettingsRepository
    {
        TimeSpan GetCalibrationInterval();
        void SetCalibrationTimeout(TimeSpan timeout);

        ColorbarAlignment GetColorbarAlignment();
        void SetColorbarAlignment(ColorbarAlignment colorbarAlignment);

        string GetDeviceAddress();
        void SetDeviceAddress(string address);

        bool GetFlipColorStrip();
        void SetFlipColorStrip(bool flipColorStrip);

        bool GetIgnoreMissingSpectralCurves();
        void SetIgnoreMissingSpectralCurves(bool ignoreMissingSpectralCurves);

        DateTime GetLastCalibrationTime();
        void SetLastCalibrationTime(DateTime time);

        TimeSpan GetMeasureDelay();
        void SetMeasureDelay(TimeSpan delay);

        bool GetOverrideOffset();
        void SetOverrideOffset(bool overrideOffset);

        double GetOverrideX1();
        void SetOverrideX1(double x1);
        
        double GetOverrideX2();
        void SetOverrideX2(double x2);
        
        double GetOverrideY1();
        void SetOverrideY1(double y1);
        
        double GetOverrideY2();
        void SetOverrideY2(double y2);

        TimeSpan GetPumpDelay();
        void SetPumpDelay(TimeSpan delay);

        bool GetUseCalTransform();
        void SetUseCalTransform(bool useCalTransform);
    }
}
