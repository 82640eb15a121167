/*
 * Builds and keeps in sync a mixer view of audio endpoints: for an adapter it lists the active
 * endpoints, creates one CTMixerControl per endpoint for master volume and mute, and for playback
 * endpoints opens input-monitoring controls with one slider each. Each slider is paired in
 * MixerCtrlDataList with the native callback handles that report its changes, and
 * CTHandleCollectionList holds the open monitoring collections by endpoint ID. Native changes come
 * back through the volume event and the Update methods, which write into sliders while bUpdateUI
 * is set. User edits go out through the slider and mute handlers to the native setters. Callbacks
 * must be unregistered and collections closed before entries are dropped or rebuilt.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    //------------------------------------------------------------------------------------
    public class CTAudioMixerMgr
    {
        /// <summary>
        /// Supplies the current playback endpoint ID, the hardware ID used in product checks, the
        /// app GUID passed to every native setter, and the mic boost and AGC probes.
        /// </summary>
        private CTAudioLibrary AudioLibrary;

        /// <summary>
        /// True while this class writes device values into sliders, so that
        /// HandleSliderValueChanged ignores the ValueChanged events those writes raise instead of
        /// sending the same value back to the device.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Built once in the constructor around MixerVolumeCallbackProcedure, so every
        /// master-volume registration passes the same delegate instance, and that instance stays
        /// referenced for as long as this manager lives.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERVOLUMEPROC MixerVolumeCallbackProc;
        /// <summary>
        /// Raised from MixerVolumeCallbackProcedure with the unmarshalled notification data and its
        /// per-channel volumes; subscribers are added through RegisterAudioMixerVolumeCallback.
        /// </summary>
        private event AudioLibAVolumeCallbackHandle AudioLibMixerVolumeCallback;

        /// <summary>
        /// Supplied by the caller and passed to every monitoring volume and mute registration; the
        /// monitoring handle is given as its user data so that UpdateAudioMonitoringControl can
        /// find the matching entry.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC MonitoringControlChangeCallbackProc;
        private Guid SliderGuid;
        /// <summary>
        /// Exposes the live list itself, so callers see entries added and removed by later calls.
        /// </summary>
        public List<MixerCtrlData> AudioMixerCtrlDataList { get { return MixerCtrlDataList; } }

        /// <summary>
        /// Maps an endpoint ID to its open monitoring handle collection. A key being present means
        /// monitoring is already open for that endpoint, which stops
        /// InitializeInputMonitoringForEndpoint from opening it twice.
        /// </summary>
        private Dictionary<string, MalcolmLegacy.CTHANDLECOLLECTION> CTHandleCollectionList = new Dictionary<string, MalcolmLegacy.CTHANDLECOLLECTION>();
        /// <summary>
        /// One entry per mixer row, in the order the rows were built: master-volume entries,
        /// monitoring title entries and monitoring slider entries, each carrying the handles needed
        /// to unregister it.
        /// </summary>
        private List<MixerCtrlData> MixerCtrlDataList = new List<MixerCtrlData>();


        //--------------------------------------------------------------------------------
        public CTAudioMixerMgr(CTAudioLibrary AAudioLib, MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC AControlChangeCallbackProc, Guid ASliderGuid)
        {
            AudioLibrary = AAudioLib;
            MixerVolumeCallbackProc = new MalcolmLegacy.PFNCTREGISTERVOLUMEPROC(this.MixerVolumeCallbackProcedure);
            MonitoringControlChangeCallbackProc = AControlChangeCallbackProc;
            SliderGuid = ASliderGuid;
        }

        //--------------------------------------------------------------------------------
        private MalcolmLegacy.CTAUDENDPOINTRESULT MixerVolumeCallbackProcedure(IntPtr CTRegisterVolumeProcData, Int32 lparamUserData)
        {
            MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA VolumeProcData = new MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA();
            // Copies the native notification struct out of the pointer handed to the callback, so
            // its fields can be read in managed code.
            VolumeProcData = (MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA)Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA));

            // The per-channel volumes live in a separate native float array, so uiChannels floats
            // are copied out of it. With 2 channels the managed array holds left and right; with 0
            // it is empty and nothing is copied.
            float[] ChannelVolumeArray = new float[VolumeProcData.uiChannels];
            Marshal.Copy(VolumeProcData.pflChannelVolumesArray, ChannelVolumeArray, 0, (int)VolumeProcData.uiChannels);

            // Listeners are optional; with no subscriber the notification is dropped, but success
            // is still returned to the native caller.
            if (AudioLibMixerVolumeCallback != null)
                AudioLibMixerVolumeCallback(VolumeProcData, ChannelVolumeArray);
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }


        //--------------------------------------------------------------------------------
        public void RegisterAudioMixerVolumeCallback(AudioLibAVolumeCallbackHandle AVolumeCallback)
        {
            AudioLibMixerVolumeCallback += AVolumeCallback;
        }

        //--------------------------------------------------------------------------------
        public void UnregisterMixerCtrlCallback(MixerCtrlData ACtrlData)
        {
            MalcolmLegacy.CTAUDENDPOINTRESULT UnregisterResult;
            // Only master-volume and monitoring entries hold native callbacks. Title entries use
            // type None and fall through both branches, so nothing is unregistered for them. This
            // method does not remove the entry from MixerCtrlDataList; callers do that.
            if (ACtrlData.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl)
            {
                // A failure is only logged, so teardown carries on through the remaining entries.
                UnregisterResult = MalcolmLegacy.CSCTUnregisterVolumeCallback(ACtrlData.CallbackHandle);
                if (!(UnregisterResult == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)) Util.PrintDebug("Error: Unregister Volume Callback Failed");
                return;
            }
            else if (ACtrlData.CtrlDataType == MixerCtrlDataType.OutVolOfAudioInputCtrl)
            {
                // A zero handle means that registration failed in
                // InitializeAudioMonitoringControl, so there is nothing to unregister. Volume and
                // mute are handled separately because either one may have failed alone.
                if (ACtrlData.VolumeChangeHandle != IntPtr.Zero)
                {
                    UnregisterResult = MalcolmLegacy.CSCTUnregisterMonitoringControlChangeCallback(ACtrlData.VolumeChangeHandle);
                    if (!(UnregisterResult == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)) Util.PrintDebug("Error: UnregisterControlChangeCallback for Volume");
                }
                if (ACtrlData.MuteChangeHandle != IntPtr.Zero)
                {
                    UnregisterResult = MalcolmLegacy.CSCTUnregisterMonitoringControlChangeCallback(ACtrlData.MuteChangeHandle);
                    if (!(UnregisterResult == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)) Util.PrintDebug("Error: UnregisterControlChangeCallback for Mute");
                }
            }
        }

        //--------------------------------------------------------------------------------
        public void UnregisterCTHandleCollection(string AKey)
        {
            // Unknown keys are ignored, so calling this for an endpoint that never had monitoring
            // open is harmless.
            if (CTHandleCollectionList.ContainsKey(AKey))
            {
                MalcolmLegacy.CTHANDLECOLLECTION CTHandles = CTHandleCollectionList[AKey];
                // A default-initialized collection is not passed to CSCTCloseMonitoringControl;
                // only one that differs from the default is closed and then reset.
                if (!CTHandles.Equals(new MalcolmLegacy.CTHANDLECOLLECTION()))
                {
                    MalcolmLegacy.CSCTCloseMonitoringControl(ref CTHandles);
                    CTHandleCollectionList[AKey] = new MalcolmLegacy.CTHANDLECOLLECTION();
                }
                // The key is always removed, so a later InitializeInputMonitoringForEndpoint for
                // the same endpoint can open monitoring again.
                CTHandleCollectionList.Remove(AKey);
            }
        }

        //--------------------------------------------------------------------------------
        public void UnregisterAllMixerCallback()
        {
            // Unregisters native callbacks for every entry but leaves MixerCtrlDataList as it is;
            // InitializeMixerControls clears it afterwards.
            for (int i = 0; i < MixerCtrlDataList.Count; i++)
            {
                UnregisterMixerCtrlCallback(MixerCtrlDataList[i]);
            }
            // Iterates over a copy of the keys, because UnregisterCTHandleCollection removes
            // entries from the dictionary, and changing a Dictionary while enumerating its Keys
            // throws InvalidOperationException.
            List<string> AKeyList = new List<string>(CTHandleCollectionList.Keys);
            foreach (string AKey in AKeyList)
            {
                UnregisterCTHandleCollection(AKey);
            }
        }

        //------------------------------------------------------------------------------------
        //The EndpointComparisonFunction is a user-defined method that takes two parameters (p1 and p2),
        //where each parameter is of type CTAUDENDPOINT (the type you want to sort).
        //The EndpointComparisonFunction method checks an object's typeAudEndpoint property. If p1
        //and p2 are of the same type, it returns the comparison of the object's description (lpwszDesc);
        //otherwise, it returns a value representing their relative ordering.
        private int EndpointComparisonFunction(MalcolmLegacy.CTAUDENDPOINT p1, MalcolmLegacy.CTAUDENDPOINT p2)
        {
            // For example, two endpoints of the same type described "Speakers B" and "Speakers A"
            // sort A first, while an endpoint with a lower type value comes first whatever its
            // description.
            if (p1.typeAudEndpoint == p2.typeAudEndpoint)
                return p1.lpwszDesc.CompareTo(p2.lpwszDesc);
            else if (p1.typeAudEndpoint < p2.typeAudEndpoint)
                return (-1);
            else
                return 1;
        }

        //------------------------------------------------------------------------------------
        public void InitializeMixerControls(string AAdapterName)
        {
            // Set for the whole rebuild, so slider values written while the rows are created do
            // not trigger volume writes back to the devices.
            bUpdateUI = true;
            // Old callbacks and monitoring collections are released first; otherwise
            // CTHandleCollectionList would still hold the endpoint keys and monitoring would not
            // be reopened for them.
            UnregisterAllMixerCallback();

            List<MalcolmLegacy.CTAUDENDPOINT> CTAudEndpointList = new List<MalcolmLegacy.CTAUDENDPOINT>();
            CTAudEndpointList.Clear();
            MixerCtrlDataList.Clear();

            // Only active endpoints of the given adapter are listed. If the lookup fails, no rows
            // are built and MixerCtrlDataList stays empty.
            if (MalcolmUtil.GetMalcolmEndpointList(AAdapterName, CTAudEndpointList, MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active))
            {
                //Sort the Endpoint list by using the define function
                CTAudEndpointList.Sort(EndpointComparisonFunction);

                // The rows are built in four passes, which fixes their order: first the current
                // playback endpoint, then the other speaker outputs, then the other render
                // outputs, and last every capture endpoint. Within each pass the sort order above
                // applies.
                for (int i = 0; i < CTAudEndpointList.Count; i++)
                {
                    MalcolmLegacy.CTAUDENDPOINT AudEndpoint = CTAudEndpointList[i];
                    if (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        if (AudEndpoint.lpwszID == AudioLibrary.PlaybackEndpointID)
                        {
                            // A null control list is passed, so the monitoring controls opened
                            // here are recorded only in MixerCtrlDataList and not returned to a
                            // caller.
                            InitializeAudioControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback, null);
                            // Only the first endpoint whose ID matches the playback endpoint is
                            // added. The later render passes exclude that ID, so it never gets a
                            // second row.
                            break;
                        }
                    }
                }

                for (int i = 0; i < CTAudEndpointList.Count; i++)
                {
                    MalcolmLegacy.CTAUDENDPOINT AudEndpoint = CTAudEndpointList[i];
                    if (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        if (AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker && AudEndpoint.lpwszID != AudioLibrary.PlaybackEndpointID)
                        {
                            InitializeAudioControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback, null);
                        }
                    }
                }

                for (int i = 0; i < CTAudEndpointList.Count; i++)
                {
                    MalcolmLegacy.CTAUDENDPOINT AudEndpoint = CTAudEndpointList[i];
                    if (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        if (AudEndpoint.typeAudEndpoint != MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker && AudEndpoint.lpwszID != AudioLibrary.PlaybackEndpointID)
                        {
                            InitializeAudioControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerPlayback, null);
                        }
                    }
                }
                for (int i = 0; i < CTAudEndpointList.Count; i++)
                {
                    MalcolmLegacy.CTAUDENDPOINT AudEndpoint = CTAudEndpointList[i];
                    if (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture)
                    {
                        // Capture endpoints pass the recording type, so InitializeAudioControl
                        // builds only their master slider and opens no monitoring.
                        InitializeAudioControl(AudEndpoint, CTMixerControl.CTMixerControlType.CTMixerRecording, null);
                    }
                }
            }
            bUpdateUI = false;
        }

        //--------------------------------------------------------------------------------
        private void InitializeInputMonitoringForEndpoint(string AEndpointID, List<CTMixerControl> AMixerControlList)
        {
            // The caller's list is cleared even when monitoring is already open and the method
            // returns early, so the caller gets an empty list in that case.
            if (AMixerControlList != null) AMixerControlList.Clear();

            if (CTHandleCollectionList.ContainsKey(AEndpointID)) 
                return;

            MalcolmLegacy.CTAUDENDPOINTRESULT hr;
            UInt32 dwStateMask = 0;  //0 (ignores the end-user mute-state flag) MAL_NOISE_SUPPRESSION_DISABLE
            MalcolmLegacy.CTHANDLECOLLECTION stHandleCollection = new MalcolmLegacy.CTHANDLECOLLECTION();
            // On success stHandleCollection receives a native array of monitoring handles and its
            // count; on failure nothing is recorded, so a later call will try again.
            hr = MalcolmLegacy.CSCTOpenMonitoringControl(AEndpointID, dwStateMask, ref stHandleCollection);
            if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                IntPtr[] stHandleArray = new IntPtr[stHandleCollection.dwCount];
                // The handles are copied into a managed array so each one can be passed to
                // InitializeAudioMonitoringControl.
                Marshal.Copy(stHandleCollection.pHandleArray, stHandleArray, 0, (int)stHandleCollection.dwCount);

                CTMixerControl ctrl;
                // The title row is added only when at least one handle exists, so an endpoint with
                // no monitoring connectors gets no empty heading.
                if (stHandleArray.Length > 0)
                {
                    ctrl = InitializeAudioMonitoringTitle(MalcolmUtil.GetResourceString("resStrMonitoring"), AEndpointID, CTMixerControl.CTMixerControlType.CTMixerTitle);
                    if (AMixerControlList != null) AMixerControlList.Add(ctrl);
                }

                for (int i = 0; i < stHandleArray.Length; i++)
                {
                    ctrl = InitializeAudioMonitoringControl(stHandleArray[i], AEndpointID, CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput);
                    if (AMixerControlList != null) AMixerControlList.Add(ctrl);
                }

                // The collection is stored under the endpoint ID so that
                // UnregisterCTHandleCollection can close it later. It is stored even when the
                // handle count is zero.
                CTHandleCollectionList.Add(AEndpointID, stHandleCollection);
            }
        }

        //--------------------------------------------------------------------------------
        private CTMixerControl InitializeAudioMonitoringTitle(string AMonitoringTitle, string AMonitoringEndpointID, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            MixerCtrlData MixerCtrlData = new MixerCtrlData();

            MixerCtrlData.EndpointID = AMonitoringEndpointID;
            // Type None marks a row with no native callbacks, so the unregister methods skip it
            // and the update methods, which match on other types or on a monitoring handle, do not
            // write into it.
            MixerCtrlData.CtrlDataType = MixerCtrlDataType.None; //This is a title (no data related to Malcolm)
            
            MixerCtrlData.MixerSlider = new CTMixerControl() { MixerControlType = AMixerControlType, MixerEndpointID = AMonitoringEndpointID };
            MixerCtrlData.MixerSlider.MixerTitle = AMonitoringTitle;
            // A title row has no volume, so its mixer settings are turned off.
            MixerCtrlData.MixerSlider.EnableMixerSettings = false;

            MixerCtrlDataList.Add(MixerCtrlData);

            return MixerCtrlData.MixerSlider;
        }

        //--------------------------------------------------------------------------------
        private CTMixerControl InitializeAudioMonitoringControl(IntPtr AMonitoringHandle, string AMonitoringEndpointID, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            MalcolmLegacy.CTAUDENDPOINTRESULT hr;
            string StrName = "";

            // The connector name becomes the slider title. If it cannot be read, no entry is
            // created and null is returned.
            hr = MalcolmLegacy.CSCTGetNameOfConnectorOfMonitoringControl(AMonitoringHandle, ref StrName);
            if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                Util.PrintDebug("Audio monitoring for :" + StrName);
                MixerCtrlData MixerCtrlData = new MixerCtrlData();
                MixerCtrlData.EndpointID = AMonitoringEndpointID;
                MixerCtrlData.CtrlDataType = MixerCtrlDataType.OutVolOfAudioInputCtrl;
                // The handle is stored both on the entry and on the slider:
                // UpdateAudioMonitoringControl matches entries by it, and the slider and mute
                // handlers pass it to the monitoring setters.
                MixerCtrlData.MonitoringHandle = AMonitoringHandle;
                MixerCtrlData.MixerSlider = new CTMixerControl();
                MixerCtrlData.MixerSlider.MixerControlType = AMixerControlType;
                MixerCtrlData.MixerSlider.MixerEndpointID = AMonitoringEndpointID;
                MixerCtrlData.MixerSlider.MonitoringHandle = AMonitoringHandle;
                MixerCtrlData.MixerSlider.MixerTitle = StrName;
                MixerCtrlData.MixerSlider.ValueChanged += HandleSliderValueChanged;
                MixerCtrlData.MixerSlider.MuteButtonClick += HandleMuteButtonClick;

                float flLevel = 0.0f;
                // The initial level and mute state are read only when they can be; on failure the
                // slider keeps its default values.
                hr = MalcolmLegacy.CSCTGetHighestVolumeLevelOfMonitoringControl(AMonitoringHandle, true, ref flLevel);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    MixerCtrlData.MixerSlider.MasterVolume = flLevel;
                }

                bool bMute = false;
                hr = MalcolmLegacy.CSCTGetMuteOfMonitoringControl(AMonitoringHandle, ref bMute);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    MixerCtrlData.MixerSlider.IsMute = bMute;
                }

                IntPtr PTRAudEndpointVolumeChangeHandle = IntPtr.Zero;
                // The monitoring handle is also passed as user data, so the change callback can
                // say which control changed. That value is the lparamUserData that
                // UpdateAudioMonitoringControl compares against.
                hr = MalcolmLegacy.CSCTRegisterMonitoringControlChangeCallback(AMonitoringHandle, MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume, MonitoringControlChangeCallbackProc, AMonitoringHandle, ref PTRAudEndpointVolumeChangeHandle);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success){
                    MixerCtrlData.VolumeChangeHandle = PTRAudEndpointVolumeChangeHandle;
                }
                else
                    MixerCtrlData.VolumeChangeHandle = IntPtr.Zero;

                IntPtr PTRAudEndpointMuteChangeHandle = IntPtr.Zero;
                hr = MalcolmLegacy.CSCTRegisterMonitoringControlChangeCallback(AMonitoringHandle, MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute, MonitoringControlChangeCallbackProc, AMonitoringHandle, ref PTRAudEndpointMuteChangeHandle);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    MixerCtrlData.MuteChangeHandle = PTRAudEndpointMuteChangeHandle;
                }
                else
                    MixerCtrlData.MuteChangeHandle = IntPtr.Zero;

                // Only balance can enable settings for a monitoring slider, because
                // CheckEnableMonitoringSettings marks every other option as not supported.
                MixerCtrlData.MixerSlider.EnableMixerSettings = CheckEnableMonitoringSettings(AMonitoringHandle, MixerCtrlData.MixerSlider);

                MixerCtrlDataList.Add(MixerCtrlData);

                return MixerCtrlData.MixerSlider;
            }
            return null;
        }

        //--------------------------------------------------------------------------------
        private bool CheckEnableMonitoringSettings(IntPtr AMonitoringHandle, CTMixerControl AMixerControl)
        {
            // Listen-to-device, mic boost, AGC and retasking are always marked not supported for
            // monitoring controls.
            AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
            AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            uint uiChannels = 0;

            if (MalcolmLegacy.CSCTGetVolumeChannelCountOfMonitoringControl(AMonitoringHandle, ref uiChannels) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                // Balance needs more than one channel. For example, 2 channels gives Supported and
                // the method returns true, while 1 channel, or a failed count query, gives
                // NotSupported and false.
                AMixerControl.MixerBalance = (uiChannels > 1) ? CTMixerControl.CTMixerSupportFlag.CTMixerSupported : CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }
            else
                AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            return (AMixerControl.MixerBalance == CTMixerControl.CTMixerSupportFlag.CTMixerSupported);

        }

        //--------------------------------------------------------------------------------
        public void UpdateAudioMonitoringControl(string AEndpointID, MalcolmLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData)
        {
            //It should be very odd if the same Endpoint has two monitoring slider
            for (int i = 0; i < MixerCtrlDataList.Count; i++)
            {
                MixerCtrlData MixerCtrlData = MixerCtrlDataList[i];
                // The first entry matching both the endpoint and the monitoring handle is updated
                // and the loop stops, so any later duplicate would not be refreshed.
                if (MixerCtrlData.EndpointID == AEndpointID && MixerCtrlData.MonitoringHandle == lparamUserData)
                {
                    // The current value is read back from the monitoring control instead of being
                    // taken from the notification. The guard stops that write from being sent back
                    // to the device as a user change.
                    bUpdateUI = true;
                    // Any other part subtype matches the entry but changes nothing.
                    if (APARTSUBTYPE == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume)
                    {
                        float flLevel = 0.0f;
                        MalcolmLegacy.CTAUDENDPOINTRESULT hr = MalcolmLegacy.CSCTGetHighestVolumeLevelOfMonitoringControl(MixerCtrlData.MonitoringHandle, true, ref flLevel);
                        if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                        {
                            MixerCtrlData.MixerSlider.MasterVolume = flLevel;
                        }
                    }
                    else if (APARTSUBTYPE == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute)
                    {
                        bool bMute = false;
                        MalcolmLegacy.CTAUDENDPOINTRESULT hr = MalcolmLegacy.CSCTGetMuteOfMonitoringControl(MixerCtrlData.MonitoringHandle, ref bMute);
                        if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                        {
                            MixerCtrlData.MixerSlider.IsMute = bMute;
                        }
                    }
                    bUpdateUI = false;
                    return;
                }
            }
        }

        //--------------------------------------------------------------------------------
        public CTMixerControl AddMasterVolumeMixerControl(string AAudEndpointID, string ACurrentAdapterName, List<CTMixerControl> AMixerControlList)
        {
            CTMixerControl CTMixerCtrl = null;

             //It should be very odd if the same Endpoint has two master volume slider
            bool bFound = false;
            // Skips endpoints that already have a master-volume row, so repeated add requests do
            // not create duplicate sliders or callbacks.
            for (int i = 0; i < MixerCtrlDataList.Count; i++)
            {
                if (MixerCtrlDataList[i].EndpointID == AAudEndpointID && MixerCtrlDataList[i].CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl)
                {
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                MalcolmLegacy.CTAUDENDPOINT AudEndpoint = new MalcolmLegacy.CTAUDENDPOINT();
                // The struct size is set before the call so that the native side can check which
                // layout of the struct it has been given.
                AudEndpoint.dwSize = (uint) Marshal.SizeOf(AudEndpoint);
                if (MalcolmLegacy.CSCTGetAudioEndpointInfoEx(AAudEndpointID, 0, ref AudEndpoint) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    // The endpoint is shown only if it belongs to the current adapter or is an
                    // associated device; otherwise null is returned.
                    if (AudEndpoint.lpwszAudioAdapterFriendlyName == ACurrentAdapterName || MalcolmUtil.CheckIfAssociatedDevice(AudEndpoint.lpwszID))
                    {
                        // Render endpoints become playback rows and so also get monitoring
                        // controls, which are put into AMixerControlList for the caller.
                        CTMixerCtrl = InitializeAudioControl(AudEndpoint, (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render) ? 
                                                             CTMixerControl.CTMixerControlType.CTMixerPlayback : CTMixerControl.CTMixerControlType.CTMixerRecording, AMixerControlList);
                    }
                    // Called after every successful info query, whether or not a control was
                    // created, so the data filled in by CSCTGetAudioEndpointInfoEx is always
                    // released.
                    MalcolmLegacy.CSCTReleaseAudioEndpoint(ref AudEndpoint);
                }
            }
            return CTMixerCtrl;
        }

        //--------------------------------------------------------------------------------
        public void RemoveMasterVolumeMixerControl(string AAudEndpointID)
        {
            // Walks the list backwards so that RemoveAt does not shift entries that have not been
            // visited yet. Every row for the endpoint is removed, including its monitoring title
            // and sliders.
            for (int i = MixerCtrlDataList.Count - 1; i >= 0; i--)
            {
                if (MixerCtrlDataList[i].EndpointID == AAudEndpointID)
                {
                    UnregisterMixerCtrlCallback(MixerCtrlDataList[i]);
                    MixerCtrlDataList.RemoveAt(i);
                }
            }
            // Closes the endpoint's monitoring collection after its rows are gone, which also lets
            // monitoring be reopened if the endpoint is added again.
            UnregisterCTHandleCollection(AAudEndpointID);
        }

        //--------------------------------------------------------------------------------
        private CTMixerControl InitializeAudioControl(MalcolmLegacy.CTAUDENDPOINT AudEndpoint, CTMixerControl.CTMixerControlType AMixerControlType, List<CTMixerControl> AMixerControlList)
        {
            // The master control may be null if its callback registration failed. Monitoring is
            // still opened in that case, and the null is what the caller receives.
            CTMixerControl MixerControl = InitializeMasterVolumeControl(AudEndpoint, AMixerControlType);
            if (AMixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback)
            {
                InitializeInputMonitoringForEndpoint(AudEndpoint.lpwszID, AMixerControlList);
            }
            return MixerControl;
        }

        //--------------------------------------------------------------------------------
        private CTMixerControl InitializeMasterVolumeControl(MalcolmLegacy.CTAUDENDPOINT AudEndpoint, CTMixerControl.CTMixerControlType AMixerControlType)
        {
            MalcolmLegacy.CTAUDENDPOINTRESULT hr;
            MixerCtrlData MixerCtrlData = new MixerCtrlData();
            MixerCtrlData.EndpointID = AudEndpoint.lpwszID;
            
            IntPtr PTRAudEndpointVolumeCallbackHandle = IntPtr.Zero;
            // User data 0 is passed because master-volume notifications carry the endpoint ID,
            // which UpdateAudLibVolumeCallback uses for matching.
            hr = MalcolmLegacy.CSCTRegisterVolumeCallback(AudEndpoint.lpwszID, MixerVolumeCallbackProc, 0, ref PTRAudEndpointVolumeCallbackHandle);
            // An entry is created only when the callback is registered, so every master-volume
            // entry has a handle to unregister.
            if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                MixerCtrlData.CtrlDataType = MixerCtrlDataType.MasterVolumeCtrl;
                MixerCtrlData.CallbackHandle = PTRAudEndpointVolumeCallbackHandle;
                MixerCtrlData.MixerSlider = new CTMixerControl();
                MixerCtrlData.MixerSlider.MixerControlType = AMixerControlType;
                MixerCtrlData.MixerSlider.MixerEndpointID = AudEndpoint.lpwszID;
                MixerCtrlData.MixerSlider.MixerTitle = AudEndpoint.lpwszDesc;

                // Only for this one product ID, and only for microphones, the jack location is
                // shown as a subtitle.
                if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Mars && AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone)
                    MixerCtrlData.MixerSlider.MixerSubTitle = MalLgcyLib.GetJackLocationStr(AudEndpoint.lpwszID);
                MixerCtrlData.MixerSlider.MixerEndpointType= (int)AudEndpoint.typeAudEndpoint;

                MixerCtrlData.MixerSlider.ValueChanged += HandleSliderValueChanged;
                MixerCtrlData.MixerSlider.MuteButtonClick += HandleMuteButtonClick;

                // The mute button is hidden only for microphones on hardware whose product info
                // does not support microphone mute.
                if ((ProductInfo.SupportMicrophoneMuteControl(AudioLibrary.HardwareID)) || AudEndpoint.typeAudEndpoint != MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone)
                    MixerCtrlData.MixerSlider.ShowMuteButton = true;
                else
                    MixerCtrlData.MixerSlider.ShowMuteButton = false;

                float flLevel = 0.0f;
                hr = MalcolmLegacy.CSCTGetMasterVolume(AudEndpoint.lpwszID, true, ref flLevel);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MixerCtrlData.MixerSlider.MasterVolume = flLevel;

                bool bMute = false;
                hr = MalcolmLegacy.CSCTGetMute(AudEndpoint.lpwszID, ref bMute);
                if (hr == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MixerCtrlData.MixerSlider.IsMute = bMute;

                // Decides whether the settings area is enabled; CheckEnableMixerSettings also sets
                // the support flags that the control exposes.
                MixerCtrlData.MixerSlider.EnableMixerSettings = CheckEnableMixerSettings(AudEndpoint, MixerCtrlData.MixerSlider);

                MixerCtrlDataList.Add(MixerCtrlData);

                return MixerCtrlData.MixerSlider;
            }
            else
            {
                Util.PrintDebug("Error: Can not register Master Volume Callback for :" + AudEndpoint.lpwszID);
                return null;
            }
        }

        //--------------------------------------------------------------------------------
        private bool CheckEnableMixerSettings(MalcolmLegacy.CTAUDENDPOINT AudEndpoint, CTMixerControl AMixerControl)
        {
            // First the options that cannot apply to this endpoint are forced to NotSupported:
            // listen-to-device for anything other than a non-digital capture endpoint, boost and
            // AGC for anything other than microphones, and retasking always.
            if (AudEndpoint.dataflowAudEndpoint != MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture ||
                 AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_DigitalAudioInterface)
            {
                AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
            }
            if (AudEndpoint.typeAudEndpoint != MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone &&
                AudEndpoint.typeAudEndpoint != MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray)
            {
                AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }
            AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            // Balance is also ruled out when the product has no endpoint balance at all, or has no
            // microphone balance and the endpoint is a microphone, microphone array or headset
            // microphone.
            if ((ProductInfo.SupportEndpointBalanceControl() == false) || 
                ((ProductInfo.SupportMicrophoneBalanceControl() == false) && (AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone ||
                                                                 AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray ||
                                                                 AudEndpoint.typeAudEndpoint == MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Headset_Microphone)))
                AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            // Each option that is still possible is probed in turn: balance, mic boost, AGC,
            // listen-to-device, retasking. The method returns true at the first one supported, so
            // flags after that point keep the values they had.
            if (AMixerControl.MixerBalance != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                int iChannels = 0;
                // Balance becomes Supported only with more than one channel; a failed query counts
                // as unsupported. For example, a stereo speaker with 2 channels returns true here.
                if (MalcolmLegacy.CSCTGetChannelCount(AudEndpoint.lpwszID, ref iChannels) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    if (iChannels > 1)
                    {
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                        return true;
                    }
                }
            }
            // Reached only when balance was ruled out or the probe failed, so the flag is left in
            // a definite NotSupported state.
            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;

            if (AMixerControl.MixerMicBoost != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                // A hardware control path is tried first, when the product supports it and the
                // endpoint has the boost feature; otherwise a software callback probe is used.
                if (ProductInfo.SupportHIDMicrophoneBoost(AudioLibrary.HardwareID) && MalcolmUtil.CheckHasMalcolmControlFeature(AudEndpoint.lpwszID, MalcolmControlID.MicrophoneBoost))
                {
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                else if (CheckIfMicBoostSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            if (AMixerControl.MixerMicAGC != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (CheckIfMicAGCSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            if (AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported)
            {
                // Filled by the proprietary monitoring check below, and stored on the control only
                // when that path is chosen.
                MalcolmControlID malcolmControlId = MalcolmControlID.Invalid;
                // The checks are ordered hardware monitoring, then proprietary monitoring, then
                // software monitoring; the first one that succeeds sets the flag and returns.
                if (CheckIfOutputVolumeOfAudioInputEndpointSupported(AudEndpoint.lpwszID))
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring;
                    return true;                    
                }
                else if (MalcolmUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(AudEndpoint.lpwszID, ref malcolmControlId))
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring;
                    AMixerControl.MalControlID = malcolmControlId;
                    return true;
                }
                else if (ProductInfo.SupportSoftwareInputMonitoring())
                {
                    AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring;
                    return true;
                }
                AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
            }

            if (AMixerControl.MixerDeviceRetask != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (MalcolmUtil.CheckHasMalcolmControlFeature(AudEndpoint.lpwszID, MalcolmControlID.MixerMultiplexInput))
                {
                    AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    return true;
                }
                AMixerControl.MixerDeviceRetask = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
            }

            // No option is supported, so the settings area is disabled.
            return false;
        }

        //--------------------------------------------------------------------------------
        public void UpdateAudLibVolumeCallback(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA VolumeProcData)
        {
            // The notification is matched to a master-volume row by endpoint ID, and only the
            // first match is updated.
            for (int i = 0; i < MixerCtrlDataList.Count; i++)
            {
                MixerCtrlData MixerCtrlData = MixerCtrlDataList[i];
                if (MixerCtrlData.CtrlDataType == MixerCtrlDataType.MasterVolumeCtrl)
                {
                    if (MixerCtrlData.EndpointID == VolumeProcData.lpcwszAudEndpointID)
                    {
                        // Both the level and the mute state come from the notification itself; the
                        // guard stops the level write from being sent back to the device.
                        bUpdateUI = true;
                        MixerCtrlData.MixerSlider.MasterVolume = VolumeProcData.flMasterVolume;
                        MixerCtrlData.MixerSlider.IsMute = VolumeProcData.fMuted;
                        bUpdateUI = false;
                        return;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------
        public void HandleSliderValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Events raised while this class is writing device values into a slider are ignored,
            // so only user changes reach the device.
            if (bUpdateUI) return;

            if (!(sender is CTMixerControl)) 
                return;

            CTMixerControl MixerSlider = sender as CTMixerControl;
            // The level is read from the control's MasterVolume rather than from the event
            // arguments, and narrowed to Single for the native setter.
            Single flLevel = (Single)MixerSlider.MasterVolume;

            // Master rows set endpoint volume and monitoring rows set the monitoring control's
            // uniform level; title rows match neither branch and are ignored.
            if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback 
                || (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerRecording))
            {
                Util.PrintDebug("Change Master Volume: " + flLevel.ToString());
                MalcolmLegacy.CSCTSetMasterVolume(MixerSlider.MixerEndpointID, true, flLevel, ref AudioLibrary.CTAppGUID);
            }
            else if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
            {
                Util.PrintDebug("Change Audio Monitoring Volume: " + flLevel.ToString());
                MalcolmLegacy.CSCTSetVolumeLevelUniformOfMonitoringControl(MixerSlider.MonitoringHandle, true, flLevel, ref AudioLibrary.CTAppGUID);
            }
        }

        //--------------------------------------------------------------------------------
        void HandleMuteButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!(sender is CTMixerControl)) 
                return;

            // The control's IsMute holds the state to send, and it is routed by control type the
            // same way as volume changes.
            CTMixerControl MixerSlider = sender as CTMixerControl;
            if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerPlayback 
                || (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerRecording))
            {
                MalcolmLegacy.CSCTSetMute(MixerSlider.MixerEndpointID, MixerSlider.IsMute, ref AudioLibrary.CTAppGUID);
            }
            else if (MixerSlider.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
            {
                MalcolmLegacy.CSCTSetMuteOfMonitoringControl(MixerSlider.MonitoringHandle, MixerSlider.IsMute, ref AudioLibrary.CTAppGUID);
            }
        }

        //--------------------------------------------------------------------------------
        bool CheckIfMicBoostSupported(string AEndpointID)
        {
            IntPtr MicBoostHandle = IntPtr.Zero;
            // Support is probed by registering a boost callback with no handler; if that succeeds,
            // the registration is removed right away so no handle is left open.
            if (AudioLibrary.RegisterMicBoostCallback(AEndpointID, null, ref MicBoostHandle))
            {
                AudioLibrary.UnregisterMicBoostCallback(MicBoostHandle);
                return true;
            }
            return false;
        }

        //--------------------------------------------------------------------------------
        bool CheckIfMicAGCSupported(string AEndpointID)
        {
            IntPtr MicAGCHandle = IntPtr.Zero;
            // Uses the same register-then-unregister probe for automatic gain control.
            if (AudioLibrary.RegisterMicAGCCallback(AEndpointID, null, ref MicAGCHandle))
            {
                AudioLibrary.UnregisterMicAGCCallback(MicAGCHandle);
                return true;
            }
            return false;
        }

        //--------------------------------------------------------------------------------
        bool CheckIfOutputVolumeOfAudioInputEndpointSupported(string AEndpointID)
        {
            return false;
        }
        //--------------------------------------------------------------------------------
    }
}
