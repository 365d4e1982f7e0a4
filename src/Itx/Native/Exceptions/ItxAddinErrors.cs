/*
 * Turns numeric add-in error codes into text by passing one fixed key per code to
 * LanguageManager._, and declares an exception type that carries only a message string. The two
 * types share no state and neither calls the other.
 */
using System;
using Talrebex.Core.Globalization;

namespace Itx2DevicePlugin.Itx.Native.Exceptions
{
	static class ItxAddinErrors
	{
		/// <summary>
		/// Each code from 1001 to 1019 maps to exactly one key; for example, 1014 passes the
		/// measurement-timeout key and returns whatever LanguageManager._ gives back.
		/// </summary>
		public static string TranslateError(uint errorCode)
		{
			switch (errorCode)
			{
			case 1001: return LanguageManager._("XDP.ITX.Errors.ERROR_ADDIN_GENERIC");
			case 1002: return LanguageManager._("XDP.ITX.Errors.ERROR_REMOVE_LISTENER_FROM_ADDIN");
			case 1003: return LanguageManager._("XDP.ITX.Errors.ERROR_COMMAND_NOT_SUPPORTED_BY_DEVICE");
			case 1004: return LanguageManager._("XDP.ITX.Errors.ERROR_RESPONSE_FORBIDDEN_FOR_VIEWING");
			case 1005: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_BADCOMMANDFORMAT");
			case 1006: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_LOCKNOTFOUND");
			case 1007: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_LOGFILEFAILURE");
			case 1008: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_DATAFILEFAILURE");
			case 1009: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_ALIGNMENTNOTFOUND");
			case 1010: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_VIFAILURE");
			case 1011: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_INVALIDSHEETLENGTH");
			case 1012: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_DEVICEINITFAILURE");
			case 1013: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_STATION_FAILURE_DURING_MEASUREMENT");
			case 1014: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_MEASUREMENT_TIMEOUT");
			case 1015: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_INSTRUMENT_MISSING_INITIAL_PACKETS");
			case 1016: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_APERTURE_SIZE_MISMATCH");
			case 1017: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_INVALID_PATCH_WIDTH");
			case 1018: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_INVALID_D65_CONFIGURATION");
			case 1019: return LanguageManager._("XDP.ITX.Errors.ERROR_CBR_POLARIZED_HEAD_REQUIRED");
			}

			// Any code outside 1001–1019, including 0, ends here, so callers must handle null.
			return null;
		}
	}

	/// <summary>
	/// Only a message constructor exists, so no inner exception or numeric code travels with this
	/// exception.
	/// </summary>
	public class ITXCommunicationException : Exception
	{
		public ITXCommunicationException(string msg)
			: base(msg)
		{

		}
	}

}
