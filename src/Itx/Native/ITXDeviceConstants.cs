namespace Itx2DevicePlugin.Itx.Native
{
    /// <summary>
    /// Contains constants used by the Itx device.
    /// </summary>
    public static class ITXDeviceConstants
    {
        /// <summary>
        /// Which network port the device listens on.
        /// </summary>
        public const uint DEFAULT_CONNECTION_PORT = 4900;

        /// <summary>
        /// What the add-in is called.
        /// That is shown in the title bar of the client applications.
        /// </summary>
        public const string ADDIN_NAME = "ATSIIInst";

        /// <summary>
        /// Default timeout value.
        /// </summary>
        public const uint DEFAULT_TIMEOUT = 5000;

        /// <summary>
        /// Max number of ink colors command sets can have.
        /// </summary>
        public const int NUM_INKS = 16;

        /// <summary>
        /// Number of wavelengths.
        /// </summary>
        public const int NUM_WAVELENGTHS = 31;

        /// <summary>
        /// How many ink colors there can be for a single patch.
        /// 0: ink, with coverage
        /// 1: tint, when processing can be solid and anything
        /// 2: paper, HVO, registration etc, rarely used
        /// </summary>
        public const int INKS_PER_PATCH = 3;

        /// <summary>
        /// Command names sent to the device; they must match the device's strings exactly.
        /// </summary>
        public const string CMD_GET_IS_OPTICS_TYPE_VALID = "GetIsOpticsTypeValid";
        public const string CMD_GET_BOOT_ERRORS = "GetBootErrors";
        public const string CMD_QUERY_WAVELENGTHS = "QueryWavelengths";
        public const string CMD_START_VACUUM_PUMP = "StartVacuumPump";
        public const string CMD_STOP_VACUUM_PUMP = "StopVacuumPump";
        public const string CMD_START_CALIBRATION = "StartCal";
        public const string CMD_COLORBAR_RECOGNITION = "CBR";
        public const string CMD_COLORBAR_MEASUREMENT = "CBM";
        public const string CMD_RESET_LEDS = "LEDReset";

        public const string LAST_TIME_CAL = "GetLastCalibrationTimeStamp";

        /// <summary>
        /// Defines how the colorbar is aligned.
        /// </summary>
        public enum Alignment
        {
            /// <summary>
            /// Alignment_MAX marks the count of real values and is not an alignment itself.
            /// </summary>
            LeftAlignment = 0,
            RightAlignment,
            CenterAlignment,
            AutoAlignment,
            Alignment_MAX
        }

        /// <summary>
        /// Defines the aperture size of the device.
        /// </summary>
        public enum ApertureSize
        {
            /// <summary>
            /// The values are sequential from 0, so inserting a member renumbers the ones after it.
            /// </summary>
            APERTURE_LARGE = 0,
            APERTURE_MEDIUM,
            APERTURE_SMALL,
            APERTURE_DP,
            APERTURE_MEDIUM_MX,
            APERTURE_SMALL_MX,

            APERTURE_MAX
        }

        /// <summary>
        /// Define the error if not fatal such as replace head/needsPaperCal.
        /// </summary>
        [System.Flags]
        public enum BootError
        {
            /// <summary>
            /// Marked as flags, but the two values share the 0x1000 bit, so they are not
            /// independent bits.
            /// </summary>
            ErrorNewHeadDetected = 0x1001,
            ErrorNeedsPaperStopCal = 0x1002,
        }

        /// <summary>
        /// Defines whether the colorbar is a normal type or a "solid" colorbar.
        /// </summary>
        public enum ColorbarType
        {
            /// <summary>
            /// SolidBar is 0, so a default-initialized field reads as SolidBar.
            /// </summary>
            SolidBar = 0,
            NormalBar,

            ColorbarType_Max
        }

        /// <summary>
        /// Indicates what type of density is being reported.
        /// </summary>
        public enum DensityStatus
        {
            /// <summary>
            /// The order fixes the numeric values that go across the interface.
            /// </summary>
            STATUS_A = 0,
            STATUS_E,
            STATUS_I,
            STATUS_T,
            SPECTRAL,
            SPECTRAL_X,
            STATUS_HIFI,
            STATUS_HEXACHROME,
            STATUS_Ex,
            STATUS_Txp,

            STATUS_MAX
        }

        /// <summary>
        /// Indicates what comm protocols there are.
        /// </summary>
        public enum EProtocol
        {
            /// <summary>
            /// NONE is 0, the default value.
            /// </summary>
            NONE = 0,
            RCI = 1,
            ICP = 2,
            BCP = 3,

            MAX_PROTOCOL
        }

        public enum EventId
        {
            /// <summary>
            /// Values follow on from 1111; each later member is one higher.
            /// </summary>
            USER_CBR_PATCH = 1111, // User defined event that we can throw from within the device.
            USER_CBR_FINISHED, // AT200 Ext cmd        
            USER_CBR_LOCK_PATCH_INDEX, // AT200 Ext cmd event        
            USER_CBR_SHEETLENGTH, // AT500 event with s measured length
            USER_CBR_PAPER_PATCH, // AT500 event with paper patch
            USER_CBR_ALIGNMENT, // AT500 event when alignment patches are detected
            USER_CBR_DEBUG, // AT500 event when CBR wants to log or just debug some strange operation
            USER_CBR_STATION_BUTTON_PRESSED, // notify client of button press         
            USER_CBR_TIER_FINISHED, // notify client of end of tier with tier data         
            USER_LASTCAL_TIME, // last cal time
            XDSEVENT_ERROR__DEVICE_INTERNAL_ERROR = 1000, // instrument error; its class comes as decimal text in pwszDesc
            XDSEVENT_ERROR__DEVICE_INTERNAL_WARNING = 1100 // instrument warning
        }

        /// <summary>
        /// Indicates whether the comm is a command or a data message.
        /// </summary>
        public enum IcpMessageType
        {
            /// <summary>
            /// Values start at 1, so 0 is not a defined message type.
            /// </summary>
            COMMAND = 1,
            DATA
        }

        /// <summary>
        /// Defines the illuminant/observant pairs.
        /// </summary>
        public enum IlluminantObs
        {
            /// <summary>
            /// Pairs alternate 2 and 10 degree observers, so an even value means 2 and an odd value
            /// means 10.
            /// </summary>
            A_2 = 0,
            A_10,
            C_2,
            C_10,
            D50_2,
            D50_10,
            D65_2,
            /// <summary>
            /// The explicit 7 matches the position it would get anyway and pins it there.
            /// </summary>
            D65_10 = 7,
            F2_2,
            F2_10,
            F7_2,
            F7_10,
            F11_2,
            F11_10,
            F12_2,
            F12_10,
            D75_2,
            D75_10,

            ILLUMINANT_MAX
        }

        /// <summary>
        /// This is the type of patch to measure.
        /// </summary>
        public enum PatchType
        {
            /// <summary>
            /// PATCH_SOLID is 0, the default for a new patch.
            /// </summary>
            PATCH_SOLID = 0,
            PATCH_TINT,
            PATCH_OVERPRINT,
            PATCH_GRAYSOLID,
            PATCH_OVERPRINTTINT,
            PATCH_PAPER,
            PATCH_GRAYTINT,
            /// <summary>
            /// PATCH_NOT_USED comes before PATCH_UNKNOWN; PATCH_MAX counts the members and is not a
            /// type.
            /// </summary>
            PATCH_NOT_USED, // Typically used for white tile
            PATCH_UNKNOWN,

            PATCH_MAX
        }

        /// <summary>
        /// The type of event that OPM can send to us.
        /// This stuff comes from our api.
        /// </summary>
        public enum XdsEvent
        {
            /// <summary>
            /// Error reported by the api.
            /// </summary>
            XDSEVENT_ERROR = 1,

            /// <summary>
            /// Message received from OPM, and we can reply to it.
            /// </summary>
            XDSEVENT_MESSAGE_RECEIVED,

            /// <summary>
            /// Framework event, typically connect, disconnect and such.
            /// </summary>
            XDSEVENT_FRAMEWORK,

            /// <summary>
            /// User-defined event - we - meaning our DLL - send back to OPM.
            /// </summary>
            XDSEVENT_USER,

            /// <summary>
            /// This is used only for debugging purposes to get raw
            /// XML data from the CommFW.
            /// </summary>
            XDSEVENT_RESERVED_DEBUG,

            /// <summary>
            /// This is used internally and should normally never be
            /// sent to OPM.
            /// </summary>
            XDSEVENT_RESERVED_INTERNAL,

            /// <summary>
            /// A count marker, not an event.
            /// </summary>
            MAX_XDSEVENT
        }
    }
}
