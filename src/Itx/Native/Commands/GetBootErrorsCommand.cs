using System.Collections.Generic;
using System.Text;
using System.Windows;
using Talrebex.Core.Globalization;
using Talrebex.Gui.Desktop.CustomMessageBox;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Class that evaluates and collects boot errors
    /// </summary>
    internal class GetBootErrorsCommand : ITXCommand
    {
        /// <summary>
        /// Indicates if we have errrors after bootup
        /// </summary>
        public bool HasBootErrors { get; private set; }

        /// <summary>
        /// Gets the boot errors
        /// </summary>
        public List<string> Errors { get; private set; }

        /// <summary>
        /// Gets the formatted errors as string
        /// </summary>
        public string ErrorsAsString
        {
            // Each error goes on its own line, ending with a newline. An empty list gives an empty
            // string.
            get
            {
                var sb = new StringBuilder();
                foreach (string e in Errors)
                {
                    sb.AppendLine(e);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handle">The handle to the instrument </param>
        public GetBootErrorsCommand(long handle) : base(handle)
        {
            CommandName = "GetBootErrors";
            // These defaults stand until processResult runs, so reading them before a reply
            // arrives reports no errors.
            HasBootErrors = false;
            Errors = new List<string>();
        }

        /// <summary>
        /// evaluate the outcome of a command
        /// </summary>
        /// <param name="recvBuffer">The buffer with the result </param>
        /// <param name="numBytesReceived">The number of bytes revieved</param>
        protected override void processResult(byte[] recvBuffer, uint numBytesReceived)
        {
            // Fewer than two bytes cannot hold the error count, so the reply is treated as
            // error-free.
            if (numBytesReceived < 2)
            {
                HasBootErrors = false;
            }
            else
            {
                // The error count is a 16-bit little-endian value. For example, the bytes 02 00
                // give 2.
                int numberOfBootErrors = (recvBuffer[1] << 8) | recvBuffer[0];

                if (numberOfBootErrors > 0)
                {
                    HasBootErrors = true;
                    // Only the first error code is decoded, from bytes 2-3, little-endian. For
                    // example, 05 10 gives 0x1005. Any further errors in the reply are not read.
                    int bootError = (recvBuffer[3] << 8) | recvBuffer[2];

                    switch ((ITXDeviceConstants.BootError) bootError)
                    {
                        case ITXDeviceConstants.BootError.ErrorNewHeadDetected:
                            // The new-head and paper-stop cases warn the operator right away with
                            // a message box, and also record the same text in Errors.
                            WpfMessageBox.Show(LanguageManager._("XDP.ITX.NewHeadDetected"),
                                LanguageManager._("XDP.ITX.NewHeadDetectedCaption"),
                                MessageBoxImage.Warning);
                            Errors.Add(LanguageManager._("XDP.ITX.NewHeadDetected"));
                            break;
                        case ITXDeviceConstants.BootError.ErrorNeedsPaperStopCal:
                            WpfMessageBox.Show(LanguageManager._("XDP.ITX.NeedsPaperStopCalibration"),
                                LanguageManager._("XDP.ITX.NeedsPaperStopCalibrationCaption"),
                                MessageBoxImage.Warning);
                            Errors.Add(
                                LanguageManager._("XDP.ITX.NeedsPaperStopCalibration"));
                            break;
                        default:
                            // Unrecognised codes are only recorded, with their decimal number. No
                            // message box is shown.
                            Errors.Add(string.Format("Unknown error (number {0}", bootError));
                            break;
                    }
                }
            }
        }
    }
}
