using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Talrebex.Core.Logging;
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Native.Commands
{
    /// <summary>
    /// Class encapsulating the data and logic  of doing a patch measurement readings
    /// </summary>
    internal abstract class MeasurementCommand : ITXCommand
    {
        //keep a instance bound callback instance since GC will otherwise gulp in on it
        private ITXNativeInterface.ListenerCallback callback;

        #region Input
        /// <summary>
        /// Gets and sets if the color strip is flippien l-to-r
        /// </summary>
        public bool FlipColorStrip { get; set; }

        /// <summary>
        /// Gets and sets the recognizer header
        /// </summary>
        public TColorbarRecognitionHeaderV2 RecognitionHeader { get; set; }
        /// <summary>
        /// Gets and sets the recognizer color strip header
        /// </summary>
        public TColorbarHeader ColorbarHeader { get; set; }
        /// <summary>
        /// Gets and sets the color strip patch layout
        /// </summary>
        public List<TPatchSerialized> Patches { get; set; }

        #endregion

        //==============================================================
        //OUTPUT

        /// <summary>
        /// Gets the lock patch
        /// </summary>
        public TLockPatch LockPatch { get; private set; }

        /// <summary>
        /// Gets the read out measurements
        /// </summary>
        public List<TRecognizedPatchV2> MeasuredPatches { get; private set; }

        /// <summary>
        /// This guards LockPatch and MeasuredPatches, because they are written from the native
        /// listener callback while other code may read them.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handle">The handle to the instrument </param>
        public MeasurementCommand(long handle) : base(handle)
        {
            RecognitionHeader = new TColorbarRecognitionHeaderV2();
            ColorbarHeader = new TColorbarHeader();
            Patches = new List<TPatchSerialized>();
            MeasuredPatches = new List<TRecognizedPatchV2>();
        }

        /// <summary>
        /// Send the measurement command to the device
        /// </summary>
        public override void Send()
        {
            // The delegate is created once and kept in a field. This keeps it alive for as long as
            // the native side may call it, and a repeated Send reuses it.
            if(callback == null) 
                callback = new ITXNativeInterface.ListenerCallback(onListenerCallback);
            // The payload has to be built afresh before base.Send transmits the command.
            data.Clear();
            encodeData();
            // Patches and the lock patch arrive as USER events while the command runs.
            var listener = ITXNativeInterface.RegisterListener(handle, ITXDeviceConstants.XdsEvent.XDSEVENT_USER, callback, 0, false);
            try
            {
                base.Send();
            }
            finally
            {
                ITXNativeInterface.UnregisterListener(handle, listener);
            }
        }
        
        /// <summary>
        /// Absorb incoming events - scary reverse interface technique to make the DLL call us back hence
        /// with instance scope in order to extract and mirror back the incoming data
        /// </summary>
        /// <param name="e">The incoming event </param>
        /// <param name="listenerData">The listener data </param>
        /// <returns>Always true </returns>
        private bool onListenerCallback(XdsEvent e, uint listenerData)
        {
            // Every incoming event is logged, including ids that are ignored below.
            LogManager.GetLogger(GetType()).Debug("Incoming event: {0} ({1} with length {2})", e.ulId, e.puchData, e.ulDataLength);

            switch (e.ulId)
            {
                // Event ids not listed here are dropped without any effect.
                case ITXDeviceConstants.EventId.USER_CBR_LOCK_PATCH_INDEX:
                    // received as an integer in packet; tells us where color strip has been detected
                    processLockPatchForCallback(e);
                    break;
                case ITXDeviceConstants.EventId.USER_CBR_PATCH:
                    LogManager.GetLogger(GetType()).Debug(string.Format("Incoming patch: {0}", e.ulId));
                    processPatchForCallback(e);
                    break;
                case ITXDeviceConstants.EventId.USER_CBR_DEBUG:
                    //debug mode messages - not used here
                    break;
            }

            // The result is always true, whatever the event id.
            return true;
        }

        /// <summary>
        /// Process the lock patch and stash it away
        /// </summary>
        /// <param name="e">The incoming event </param>
        private void processLockPatchForCallback(XdsEvent e)
        {
            // This copies the lock patch out of native memory before taking the lock, so the lock
            // is held only for the assignment. A later lock event overwrites the earlier one.
            TLockPatch xLockPatch = (TLockPatch) Marshal.PtrToStructure(e.puchData, typeof(TLockPatch));
            lock (locker)
            {
                // position of color strip relative to patches is known
                LockPatch = xLockPatch;
            }
        }

        /// <summary>
        /// Process the Patch and stash it away
        /// </summary>
        /// <param name="e">The incoming event </param>
        private void processPatchForCallback(XdsEvent e)
        {
            try
            {
                // The struct is copied out of native memory. Patches are appended in the order
                // they arrive.
                TRecognizedPatchV2 xCBRPatch = (TRecognizedPatchV2) Marshal.PtrToStructure(e.puchData, typeof(TRecognizedPatchV2));
                LogManager.GetLogger(GetType()).Debug("Patch converted, adding now..." );
                lock (locker)
                {
                    MeasuredPatches.Add(xCBRPatch);
                }
            }
            catch (AccessViolationException ex)
            {
                // A bad native pointer only drops that one patch and logs it. The callback keeps
                // running.
                LogManager.GetLogger(GetType()).Error("Memory error", ex);
            }
        }

        /// <summary>
        /// Encodes the command appropriate for the instrument
        /// </summary>
        protected virtual void encodeData()
        {
            // The count has to be set before the header is serialized, so that it matches the
            // number of patch records that follow.
            ColorbarHeader.uiNumPatches = (uint) Patches.Count;
            addDataObject(RecognitionHeader);
            addDataObject(ColorbarHeader);
            // A flipped strip is sent in reverse without reordering the caller's list.
            var patches = FlipColorStrip ? Enumerable.Reverse(Patches) : Patches;
            // Patch records follow the two headers in that order. The instrument reads them in
            // that layout.
            foreach (TPatchSerialized p in patches)
            {
                addDataObject(p);
            }
        }
    }

    /// <summary>
    /// Class encapsulating the data and logic  of doing a single patch measurement readings
    /// </summary>
    internal class MeasurementScanCommand : MeasurementCommand
    {

        public MeasurementScanCommand(long handle) : base(handle)
        {
            // "CBM" is the command name sent to the instrument for a colour-bar scan.
            CommandName = "CBM";
        }
    }
}
