/*
 * Maps a numeric instrument error code to display text by choosing a resource key and returning
 * whatever LanguageManager._ gives for it. Each known code has its own key, made of the
 * XDP.ITX.Errors. prefix plus the symbolic name written beside its case, and every other value
 * goes to one shared Unknown key. The class holds no state, so calls do not depend on one another.
 */
using Talrebex.Core.Globalization;

namespace Itx2DevicePlugin.Itx.Native.Exceptions
{
    /// <summary>
    /// Various Instrument error codes and their meaning
    /// </summary>
    internal static class ItxInstrumentErrors
    {
        /// <summary>
        /// Translates the error code into human redable text
        /// </summary>
        /// <param name="errorCode">The error code we should translate</param>
        /// <returns>The translated error text</returns>
        public static string TranslateError(uint errorCode)
        {
            // The switch compares the whole 32-bit value, so a code must match exactly: 0x1001
            // finds its case, while 0x00011001 has none and reaches the default.
            switch (errorCode)
            {
                // Codes named ITRAX_ERR_BOOT sit in the 0x1000 range. Adding a code means adding
                // both a case and a resource key with the matching name.
                case 0x1000: //ITRAX_ERR_BOOT_HEAD_MISSING
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_HEAD_MISSING");
                case 0x1001: //ITRAX_ERR_BOOT_NEW_HEAD_DETECTED
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_NEW_HEAD_DETECTED");
                case 0x1002: //ITRAX_ERR_BOOT_NCIS_NEEDS_CAL
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_NCIS_NEEDS_CAL");
                case 0x1003: //ITRAX_ERR_BOOT_BUSY
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_BUSY");
                // The boot range has gaps: 0x1003 is followed directly by 0x1074, so a value such
                // as 0x1004 gets the Unknown text.
                case 0x1074: //ITRAX_ERR_BOOT_DAS_MAIN_CHECKSUM_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_DAS_MAIN_CHECKSUM_FAILURE");
                case 0x1077: //ITRAX_ERR_BOOT_DAS_NVM_INCORRECT_VERSION
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BOOT_DAS_NVM_INCORRECT_VERSION");
                // Tracker and measurement codes run from 0x2000 to 0x200A without gaps; 0x200A is
                // the eleventh code in that block.
                case 0x2000: //ITRAX_ERR_TRACKER_LEADING_EDGE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_TRACKER_LEADING_EDGE");
                case 0x2001: //ITRAX_ERR_TRACKER_TRAILING_EDGE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_TRACKER_TRAILING_EDGE");
                case 0x2002: //ITRAX_ERR_BEYOND_TRAILING_EDGE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BEYOND_TRAILING_EDGE");
                case 0x2003: //ITRAX_ERR_MEASURE_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_MEASURE_FAILURE");
                case 0x2004: //ITRAX_ERR_COLORBAR_AQUIRE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_COLORBAR_AQUIRE");
                case 0x2005: //ITRAX_ERR_DAS_NEEDS_CAL
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_NEEDS_CAL");
                case 0x2006: //ITRAX_ERR_MOTOR_CANCELLED
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_MOTOR_CANCELLED");
                case 0x2007: //ITRAX_ERR_UNDEFINED_INSTRUMENT
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_UNDEFINED_INSTRUMENT");
                case 0x2008: //ITRAX_ERR_INSTRUMENT_TYPE_ERROR
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_INSTRUMENT_TYPE_ERROR");
                case 0x2009: //ITRAX_ERR_INVALID_PASSWORD
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_INVALID_PASSWORD");
                case 0x200A: //ITRAX_ERR_LAMP_TIMEOUT
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_LAMP_TIMEOUT");
                // Only 0x3013 and 0x3014 are handled in the 0x3000 range, and both are named as
                // failures.
                case 0x3013: //ITRAX_ERR_DAS_CAL_FAILED
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_CAL_FAILED");
                case 0x3014: //ITRAX_ERR_PAPER_STOP_FAILED
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_PAPER_STOP_FAILED");
                // The 0x4000 block starts with command and packet codes and goes on to hardware
                // and memory codes; 0x4003, for example, has no case and yields the Unknown text.
                case 0x4000: //ITRAX_ERR_BAD_COMMAND
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BAD_COMMAND");
                case 0x4001: //ITRAX_ERR_BAD_PARAMETER
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BAD_PARAMETER");
                case 0x4002: //ITRAX_ERR_BAD_PACKET_SIZE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_BAD_PACKET_SIZE");
                case 0x4023: //ITRAX_ERR_FMOTOR_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_FMOTOR_FAILURE");
                case 0x4024: //ITRAX_ERR_INTERNAL_COMM_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_INTERNAL_COMM_FAILURE");
                case 0x4025: //ITRAX_ERR_LAMP_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_LAMP_FAILURE");
                // These three codes have WARNING in their names but are translated just like the
                // failures; the method returns only text and passes no severity to the caller.
                case 0x406B: //ITRAX_ERR_TARGET_STRENGTH_WARNING
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_TARGET_STRENGTH_WARNING");
                case 0x406C: //ITRAX_ERR_LAMP_STRENGTH_WARNING
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_LAMP_STRENGTH_WARNING");
                case 0x406D: //ITRAX_ERR_SYSTEM_CURRENT_WARNING
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_SYSTEM_CURRENT_WARNING");
                case 0x4071: //ITRAX_ERR_DAS_NVM_WRITE_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_NVM_WRITE_FAILURE");
                case 0x4072: //ITRAX_ERR_DAS_FLASH_WRITE_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_FLASH_WRITE_FAILURE");
                case 0x4073: //ITRAX_ERR_DAS_INVALID_MEMORY_PAGE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_INVALID_MEMORY_PAGE");
                case 0x40E2: //ITRAX_ERR_DAS_INVALID_ADDRESS
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_INVALID_ADDRESS");
                case 0x40E3: //ITRAX_ERR_STN_NVM_WRITE_FAILURE
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_STN_NVM_WRITE_FAILURE");
                // Case order does not affect matching in a C# switch, so 0x4101 coming after
                // 0x4107 and 0x4108 changes nothing; each label must still be unique or the code
                // will not compile.
                case 0x4107: //ITRAX_ERR_DAS_RESET
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_DAS_RESET");
                case 0x4108: //ITRAX_ERR_TRACK_RESET
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_TRACK_RESET");
                case 0x4101: //ITRAX_ERR_YPIXEL_ALIGNMENT
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_YPIXEL_ALIGNMENT");
                // The two profile codes are the only ones above the 0x4000 block, and they are
                // consecutive: 0x925E then 0x925F.
                case 0x925E: //ITRAX_ERR_PROFILE_AQUIRE1
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_PROFILE_AQUIRE1");
                case 0x925F: //ITRAX_ERR_PROFILE_AQUIRE2
                    return LanguageManager._("XDP.ITX.Errors.ITRAX_ERR_PROFILE_AQUIRE2");
                // Any code not listed, including 0, gets the result of the Unknown key lookup
                // instead of an exception from this method.
                default:
                    return LanguageManager._("XDP.ITX.Errors.Unknown");
            }
        }
    }
}
