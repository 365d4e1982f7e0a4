using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Talrebex.Core.Globalization;
using Talrebex.Core.Logging;
using Talrebex.Gui.Desktop.CustomMessageBox;
using Itx2DevicePlugin.Itx.Native.Exceptions;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// A named command with a payload, sent to the instrument and answered with a reply.
    /// </summary>
    internal abstract class ITXCommand
    {
        private const int RecvBufferLength = 4096;

        protected readonly List<byte> data = new List<byte>();

        /// <summary>
        /// The handle to the instrument
        /// </summary>
        protected readonly long handle;

        /// <summary>
        /// The name the instrument dispatches the command on
        /// </summary>
        public string CommandName { get; protected set; }

        protected ITXCommand(long handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Appends a value to the payload, least significant byte first.
        /// </summary>
        protected void addData(uint value)
        {
            data.AddRange(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Appends a struct or formatted class to the payload in its native layout.
        /// </summary>
        protected void addDataObject(object value)
        {
            var bytes = new byte[Marshal.SizeOf(value)];
            var buffer = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.StructureToPtr(value, buffer, false);
                Marshal.Copy(buffer, bytes, 0, bytes.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

            data.AddRange(bytes);
        }

        /// <summary>
        /// Sends the command and hands the reply to processResult.
        /// </summary>
        /// <exception cref="ITXCommunicationException">The instrument or the library reported an error.</exception>
        public virtual void Send()
        {
            var payload = data.ToArray();
            var recvBuffer = new byte[RecvBufferLength];
            uint numBytesReceived;
            if (!ITXNativeInterface.SendAndReceive(handle, CommandName, payload, (uint) payload.Length, recvBuffer,
                    (uint) recvBuffer.Length, out numBytesReceived, ITXDeviceConstants.DEFAULT_TIMEOUT))
            {
                uint errorId, errorSubclass;
                ITXNativeInterface.GetLastXdsError(handle, out errorId, out errorSubclass);
                var error = ITXErrors.TranslateErrors(errorId, errorSubclass);
                var message = errorId == (uint) ITXDeviceConstants.EventId.XDSEVENT_ERROR__DEVICE_INTERNAL_ERROR
                    ? ItxInstrumentErrors.TranslateError(errorSubclass)
                    : ItxAddinErrors.TranslateError(errorId) ?? error;
                var exception = new ITXCommunicationException(message);
                LogManager.GetLogger(GetType()).Error(CommandName + " failed: " + error, exception);
                throw exception;
            }

            processResult(recvBuffer, numBytesReceived);
        }

        /// <summary>
        /// Sends the command; a communication error is shown to the user and thrown again.
        /// </summary>
        public void SendWithMessageOnError()
        {
            try
            {
                Send();
            }
            catch (ITXCommunicationException ex)
            {
                WpfMessageBox.Show(ex.Message, LanguageManager._("XDP.ITX.Error"), MessageBoxImage.Error);
                throw;
            }
        }

        /// <summary>
        /// Evaluates the reply; commands without a reply to read keep this empty.
        /// </summary>
        protected virtual void processResult(byte[] recvBuffer, uint numBytesReceived)
        {
        }
    }
}
