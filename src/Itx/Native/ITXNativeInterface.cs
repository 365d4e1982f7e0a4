using System.Runtime.InteropServices;

namespace Itx2DevicePlugin.Itx.Native
{
    /// <summary>
    /// Calls into the vendor's communication library, which talks to the instrument.
    /// </summary>
    public static class ITXNativeInterface
    {
        private const string Library = "Xds";

        /// <summary>
        /// Called by the library for each event of the type it was registered for.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool ListenerCallback(XdsEvent xdsEvent, uint listenerData);

        /// <summary>
        /// The library reports success with a return code of 0.
        /// </summary>
        public static bool ReturnCodeOK(int returnCode)
        {
            return returnCode == 0;
        }

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern long CreateEthernetConnectionEx([MarshalAs(UnmanagedType.LPStr)] string address, uint port,
            ITXDeviceConstants.EProtocol protocol, [MarshalAs(UnmanagedType.LPStr)] string addinName, out int errorCode);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Connect(long handle);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Disconnect(long handle);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DestroyConnection(long handle);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetLastXdsError(long handle, out uint errorId, out uint errorSubclass);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetXdsError(uint errorId, uint errorSubclass);

        /// <summary>
        /// Returns the listener's handle, or 0 when it could not be registered.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint RegisterListener(long handle, ITXDeviceConstants.XdsEvent eventType, ListenerCallback callback,
            uint listenerData, bool callOnce);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool UnregisterListener(long handle, uint listenerHandle);

        /// <summary>
        /// Sends a named command with its payload and waits for the reply.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendAndReceive(long handle, [MarshalAs(UnmanagedType.LPStr)] string command, byte[] data,
            uint dataLength, [Out] byte[] recvBuffer, uint recvBufferLength, out uint numBytesReceived, uint timeout);
    }
}
