/*
 * Drives a WPF page of microphone settings: hardware profile mode buttons, per-endpoint microphone
 * volume and mute, mic boost, microphone type selection, direct monitoring, smart volume, voice
 * effects, EQ, reverb and pitch shift. On first load InitializePage runs the Initialize* methods,
 * which decide which control groups are visible and fill ranges and lists, and then the Update*
 * methods, which read current values into the visible controls. Later changes arrive in three
 * ways: through UpdateFeature by MalcolmControl ID, through hardware profile status events, and
 * through native audio-library callbacks queued onto the page's dispatcher. User edits flow back
 * through the event handlers to MalcolmControl or CTAudioLibrary. The shared bUpdateUI flag marks
 * code-driven control changes so change handlers do not write them back, and UnloadPage releases
 * the three native callback registrations made while initializing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    public partial class KaraokePage : MalcolmPage
    {
        /// <summary>
        /// Set in InitializeKaraokeMode from HWProfileMgr.SupportShowBusyCursor; when true, a
        /// ProfileLoadStarted status swaps in the wait cursor until the matching
        /// ProfileLoadCompleted.
        /// </summary>
        private bool ChangeProfileLoadCursor = false;

        /// <summary>
        /// MalCtrl and HWProfileMgr are tested for null in some paths; AudioLibrary is dereferenced
        /// directly by the volume and boost code, so those paths need it set.
        /// </summary>
        private MalcolmControl MalCtrl = null;
        private CTAudioLibrary AudioLibrary = null;
        private MalcolmHWProfile HWProfileMgr = null;

        /// <summary>
        /// Cursor remembered when a profile load starts. RestoreToLastCursor records that the wait
        /// cursor was applied, so ProfileLoadCompleted resets Mouse.OverrideCursor only after a
        /// matching start, and only once.
        /// </summary>
        private Cursor LastCursor = null;
        private bool RestoreToLastCursor = false;

        /// <summary>
        /// Held in fields so the delegates handed to native registration stay referenced for as
        /// long as the page lives; a delegate referenced only by native code can be garbage
        /// collected while the library still calls it.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERVOLUMEPROC MicMasterVolumeCallbackProc = null;
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC MicControlChangeCallbackProc = null;

        /// <summary>
        /// True while code, not the user, is changing control values; the ValueChanged and
        /// SelectionChanged handlers return early when it is set, so values read from the hardware
        /// are not written straight back.
        /// </summary>
        private bool bUpdateUI = false;

        /// <summary>
        /// True until the page has been initialized. While true, UpdateFeature ignores
        /// notifications, since KaraokePg_Loaded will run InitializePage and read every value
        /// anyway; ResetPage(false) sets it back to defer rebuilding to the next load.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set when a MicVIPSourceSelect notification arrives with AUpdateNow false;
        /// KaraokePg_Loaded later replays it with AUpdateNow true, which reruns
        /// UpdateRecordingDevices and clears the flag.
        /// </summary>
        private bool RecordingDevicesMotify = false;

        /// <summary>
        /// Invoked with the control ID at the end of each UpdateFeature call that is not ignored.
        /// It is passed by ref to MicEQDialog.ShowDialogWith, which can assign a handler so the
        /// dialog receives the same notifications.
        /// </summary>
        private MalcolmControlValueChangedNotify OnMeltazoControlValueChanged = null;

        /// <summary>
        /// Endpoint IDs whose master volume callbacks are registered. They start at a fixed string
        /// so the first Initialize*MicVolume call sees a difference from the current endpoint ID;
        /// the native callbacks filter on them, and an empty string blocks volume and mute writes.
        /// </summary>
        private String CurrentRecordingEndptID = "{0.0.0.00000000}.{00000000-0000-0000-0000-000000000000}";
        private String CurrentInstrumentMicEndptID = "{0.0.0.00000000}.{00000000-0000-0000-0000-000000000000}";
        /// <summary>
        /// Registration handles returned by CTAudioLibrary; IntPtr.Zero means nothing is
        /// registered. The Unregister* methods clear a handle only when unregistration succeeds,
        /// and the mic boost handle is also what the boost getter, setter and range query address.
        /// </summary>
        private IntPtr MicMasterVolumeHandle = IntPtr.Zero;
        private IntPtr InstruMicMasterVolumeHandle = IntPtr.Zero;
        private IntPtr MicBoostChangeHandle = IntPtr.Zero;

        /// <summary>
        /// Stores the dependencies and wires events but reads no hardware state; that waits for
        /// KaraokePg_Loaded or ResetPage(true).
        /// </summary>
        public KaraokePage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, MalcolmHWProfile AHWProfileMgr)
        {
            InitializeComponent();

            this.MalCtrl = ACtrl;
            this.AudioLibrary = AudioLib;
            this.HWProfileMgr = AHWProfileMgr;

            if (this.HWProfileMgr != null)
            {
                // Profile status events drive mode button selection and the busy cursor while a
                // profile loads.
                this.HWProfileMgr.MalcolmHWProfileStatusChanged += OnMeltazoHWProfileStatusChanged;
            }

            // Created once and reused by every registration, so the instances native code holds
            // are the ones these fields keep alive.
            this.MicMasterVolumeCallbackProc = OnMicMasterVolumeCallback;
            this.MicControlChangeCallbackProc = OnMicControlChangeCallback;

            ctrlPitchShift.PitchShiftValueChanged += OnPitchShiftValueChanged;
        }

        /// <summary>
        /// With AUpdateNow true the page is rebuilt at once; otherwise it is only marked for
        /// rebuilding on the next Loaded event, and UpdateFeature ignores changes until then.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
            {
                bFirstLaunch = true;
            }
        }

        /// <summary>
        /// Routes one changed control ID to the Update* method that rereads it, under the bUpdateUI
        /// guard. Save and Remove IDs are mapped to the matching EnumPreset ID because they change
        /// the preset list, so the combo box is rebuilt and its active entry reselected; for
        /// example Mic2EQRemovePreset calls UpdateMicEQID(Mic2EQEnumPreset). IDs not listed only
        /// reach the notification delegate.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (bFirstLaunch)
            {
                Util.PrintDebug("KaraokePage: Do not need to update");
                return;
            }

            // Saved and restored at the end instead of reset to false, so a call made while
            // another code-driven update already holds the flag leaves it set for that caller.
            Boolean bOldUpdateUI = this.bUpdateUI;

            //Indicate that we are now updateing user interface so that the event triggered 
            //for that change does not invoke the call back function twice
            this.bUpdateUI = true;
            switch (AID)
            {
                case MalcolmControlID.MixerDirectMonitorLineIn1Enable:
                case MalcolmControlID.MixerDirectMonitorMasterMicEnable:
                    this.UpdateMicMonitoringEnable(AID);
                    break;
                case MalcolmControlID.MixerDirectMonitorMic1Level:
                case MalcolmControlID.MixerDirectMonitorMic2Level:
                    this.UpdateMicMonitoringLevel(AID);
                    break;
                case MalcolmControlID.MicrophoneMasterMute:
                    this.UpdateMicMasterMute();
                    break;
                // A change in the source or type enumeration rebuilds both microphone combo boxes
                // instead of only reselecting an entry.
                case MalcolmControlID.MicrophoneConfigEnumSource:
                case MalcolmControlID.MicrophoneConfigEnumType:
                    this.InitializeMicrophoneConfig();
                    break;
                case MalcolmControlID.MicrophoneConfigMic1Type:
                    this.UpdateMicrophoneConfig1();
                    break;
                case MalcolmControlID.MicrophoneConfigMic2Type:
                    this.UpdateMicrophoneConfig2();
                    break;
                case MalcolmControlID.MicVoiceFXEnable:
                case MalcolmControlID.MicVoiceFXActivePreset:
                case MalcolmControlID.Mic2VoiceFXEnable:
                case MalcolmControlID.Mic2VoiceFXActivePreset:
                    this.UpdateMicVoiceFXID(AID);
                    break;
                case MalcolmControlID.MicVoiceFXEnumPreset:
                case MalcolmControlID.MicVoiceFXSavePreset:
                case MalcolmControlID.MicVoiceFXRemovePreset:
                    this.UpdateMicVoiceFXID(MalcolmControlID.MicVoiceFXEnumPreset);
                    break;
                case MalcolmControlID.Mic2VoiceFXEnumPreset:
                case MalcolmControlID.Mic2VoiceFXSavePreset:
                case MalcolmControlID.Mic2VoiceFXRemovePreset:
                    this.UpdateMicVoiceFXID(MalcolmControlID.Mic2VoiceFXEnumPreset);
                    break;
                case MalcolmControlID.MicSmrtVolEnable:
                case MalcolmControlID.MicSmrtVolValue:
                    this.UpdateMicSmartVolumeID(AID);
                    break;
                case MalcolmControlID.Mic2SmrtVolEnable:
                case MalcolmControlID.Mic2SmrtVolValue:
                    this.UpdateMicSmartVolumeID(AID);
                    break;
                case MalcolmControlID.MicEQEnable:
                case MalcolmControlID.MicEQActivePreset:
                case MalcolmControlID.Mic2EQEnable:
                case MalcolmControlID.Mic2EQActivePreset:
                    this.UpdateMicEQID(AID);
                    break;
                case MalcolmControlID.MicEQEnumPreset:
                case MalcolmControlID.MicEQSavePreset:
                case MalcolmControlID.MicEQRemovePreset:
                    this.UpdateMicEQID(MalcolmControlID.MicEQEnumPreset);
                    break;
                case MalcolmControlID.Mic2EQEnumPreset:
                case MalcolmControlID.Mic2EQSavePreset:
                case MalcolmControlID.Mic2EQRemovePreset:
                    this.UpdateMicEQID(MalcolmControlID.Mic2EQEnumPreset);
                    break;
                case MalcolmControlID.MicReverbEnable:
                case MalcolmControlID.MicReverbActivePreset:
                    this.UpdateMicReverbID(AID);
                    break;
                case MalcolmControlID.MicReverbEnumPreset:
                case MalcolmControlID.MicReverbSavePreset:
                case MalcolmControlID.MicReverbRemovePreset:
                    this.UpdateMicReverbID(MalcolmControlID.MicReverbEnumPreset);
                    break;
                case MalcolmControlID.PitchShiftFactor:
                    this.UpdatePitchShift();
                    break;
                case MalcolmControlID.MicVIPSourceSelect:
                    // The recording-source change is deferred when the caller does not want an
                    // immediate update, and replayed by KaraokePg_Loaded.
                    if (!AUpdateNow)
                    {
                        this.RecordingDevicesMotify = true;
                    }
                    else
                    {
                        this.UpdateRecordingDevices();
                        this.RecordingDevicesMotify = false;
                    }
                    break;
                default:
                    break;
            }

            // Forwarded for every ID that got past the first-launch check, including IDs the
            // switch ignores.
            if (this.OnMeltazoControlValueChanged != null)
            {
                OnMeltazoControlValueChanged(AID);
            }

            this.bUpdateUI = bOldUpdateUI;
        }

        /// <summary>
        /// The first load runs full initialization. Later loads do not reread all values; they only
        /// replay a recording-source change that an earlier UpdateFeature call deferred.
        /// </summary>
        void KaraokePg_Loaded(object sender, RoutedEventArgs e)
        {
            if(this.bFirstLaunch)
            {
                this.bFirstLaunch = false;
                this.InitializePage();
            }
            else
            {
                if(this.RecordingDevicesMotify)
                {
                    this.UpdateFeature(MalcolmGroupID.MicrophoneLineIn, MalcolmControlID.MicVIPSourceSelect, true);
                }
            }
        }

        /// <summary>
        /// Releases the three native registrations. A handle whose unregistration fails stays
        /// non-zero, so a later call tries it again.
        /// </summary>
        public override void UnloadPage()
        {
            this.UnregisterMicMasterVolumeCallback();
            this.UnregisterInstruMicMasterVolumeCallback();
            this.UnregisterMicBoostCallback();
        }

        /// <summary>
        /// Does nothing when nothing is registered; the handle is cleared only after the library
        /// confirms the unregistration.
        /// </summary>
        private void UnregisterMicMasterVolumeCallback()
        {
            if (this.MicMasterVolumeHandle != IntPtr.Zero)
            {
                if(this.AudioLibrary.UnregisterMasterVolumeCallback(MicMasterVolumeHandle))
                {
                    this.MicMasterVolumeHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Same rule for the line-in endpoint's volume registration, which shares the callback
        /// delegate with the vocal one.
        /// </summary>
        private void UnregisterInstruMicMasterVolumeCallback()
        {
            if (this.InstruMicMasterVolumeHandle != IntPtr.Zero)
            {
                if(this.AudioLibrary.UnregisterMasterVolumeCallback(InstruMicMasterVolumeHandle))
                {
                    this.InstruMicMasterVolumeHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Same rule for the boost registration. Once the handle is cleared, InitializeMicBoostInfo
        /// and UpdateMicBoost skip their reads.
        /// </summary>
        private void UnregisterMicBoostCallback()
        {
            if (this.MicBoostChangeHandle != IntPtr.Zero)
            {
                if(AudioLibrary.UnregisterMicBoostCallback(MicBoostChangeHandle))
                {
                    this.MicBoostChangeHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Handles profile status. A changed selection reselects the mode button and resets the
        /// recording-mode controls. Load start and completion bracket the wait cursor, which is
        /// applied only when ChangeProfileLoadCursor allows it. Other statuses are ignored.
        /// </summary>
        private void OnMeltazoHWProfileStatusChanged(object Sender, MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            switch (AID)
            {
                case MalcolmHWProfileStatusID.ProfileSelectedChanged:
                    this.UpdateKaraokeMode();
                    break;
                case MalcolmHWProfileStatusID.ProfileLoadStarted:
                    if(ChangeProfileLoadCursor)
                    {
                        // The page cursor is saved before the override so completion can put it
                        // back.
                        LastCursor = this.Cursor;
                        RestoreToLastCursor = true;
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    }
                    break;
                case MalcolmHWProfileStatusID.ProfileLoadCompleted:
                    // Restores only if the start step applied the wait cursor. The flag is cleared
                    // first, so a second completion, such as the one ctrlKModeBar_ModeButtonClick
                    // raises after a failed selection, changes nothing.
                    if(RestoreToLastCursor)
                    {
                        RestoreToLastCursor = false;
                        Mouse.OverrideCursor = LastCursor;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called by the audio library for registered endpoints. The vocal and line-in
        /// registrations share this delegate, so the endpoint ID in the data tells them apart. The
        /// native structure and channel array are copied into managed memory while the call runs,
        /// and HandleAudLibMasterVolumeCallback is queued on the page's dispatcher, because WPF
        /// controls may only be touched on their own thread. Success is returned for ignored
        /// endpoints too.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMicMasterVolumeCallback(IntPtr CTRegisterVolumeProcData, int lparamUserData)
        {
            MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA CTRegisterVolumeProcObj = new MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA();
            CTRegisterVolumeProcObj = (MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA)Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA));

            if (CTRegisterVolumeProcObj.lpcwszAudEndpointID == this.CurrentRecordingEndptID || CTRegisterVolumeProcObj.lpcwszAudEndpointID == this.CurrentInstrumentMicEndptID)
            {
                // uiChannels sets the array size; a stereo endpoint reporting 2 channels copies 2
                // floats from pflChannelVolumesArray.
                float[] flChannelVolumesArray = new float[CTRegisterVolumeProcObj.uiChannels];
                Marshal.Copy(CTRegisterVolumeProcObj.pflChannelVolumesArray, flChannelVolumesArray, 0, (int)CTRegisterVolumeProcObj.uiChannels);

                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new AudioLibAVolumeCallbackHandle(HandleAudLibMasterVolumeCallback), CTRegisterVolumeProcObj, flChannelVolumesArray);
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Runs on the UI thread. The endpoint ID is checked again against the current fields,
        /// since they can change between the native callback and this queued call; when neither
        /// matches, nothing is written. Values are written under the bUpdateUI guard so the slider
        /// handler does not send them back to the library.
        /// </summary>
        private void HandleAudLibMasterVolumeCallback(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA AData, float[] AflChannelVolumesArray)
        {
            Boolean bOldUpdateUI = this.bUpdateUI;

            this.bUpdateUI = true;

            Util.PrintDebug("Received Karaoke Master Volume");
            if (AData.lpcwszAudEndpointID == CurrentRecordingEndptID)
            {
                this.sldrKMicVolumeVol1.Value = AData.flMasterVolume;
                this.btnKMicVolumeMute1.IsChecked = AData.fMuted;
            }
            else if (AData.lpcwszAudEndpointID == CurrentInstrumentMicEndptID)
            {
                this.sldrKMicVolumeVol2.Value = AData.flMasterVolume;
                this.btnKMicVolumeMute2.IsChecked = AData.fMuted;
            }

            this.bUpdateUI = bOldUpdateUI;
        }

        /// <summary>
        /// Native control-change callback. Only a volume-subtype change on the current recording
        /// endpoint queues a boost refresh; no data is passed along, because the queued handler
        /// reads the boost value fresh through the handle. Success is returned in all cases.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMicControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcObj = new MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            CTRegisterControlChangeProcObj = (MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if (CTRegisterControlChangeProcObj.lpcwszAudEndpointID == this.CurrentRecordingEndptID)
            {
                if (CTRegisterControlChangeProcObj.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicBoostControlChangeCallbackFunction(this.HandleMicBoostControlChangeCallback));
                }
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Rereads the boost slider from the library with bUpdateUI set, so
        /// sldrKMicBoost_ValueChanged does not write the value back; the flag is left false
        /// afterwards.
        /// </summary>
        private void HandleMicBoostControlChangeCallback()
        {
            this.bUpdateUI = true;
            this.UpdateMicBoost();
            this.bUpdateUI = false;
        }

        /// <summary>
        /// The local LastCursor is separate from the field of the same name used during profile
        /// loads. The wait cursor covers both passes, and Initialize must come first because each
        /// Update* method checks the visibility its Initialize* counterpart decided.
        /// </summary>
        private void InitializePage()
        {
            Cursor LastCursor = this.Cursor;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            this.InitializeControls();
            this.UpdateControls();
            Mouse.OverrideCursor = LastCursor;
        }

        /// <summary>
        /// Every step runs under the bUpdateUI guard, because filling sliders and combo boxes can
        /// raise change events whose handlers would otherwise write defaults to the hardware.
        /// </summary>
        private void InitializeControls()
        {
            this.bUpdateUI = true;
            this.InitializeKaraokeMode();
            this.InitializeMicMasterMute();
            this.InitializeMicrophoneConfig();
            this.InitializeMicVolume();
            this.InitializeMicMonitoring();
            this.InitializeMicEQ();
            this.InitializeMicSmartVolume();
            this.InitializeMicVoiceFX();
            this.InitializePitchShift();
            this.InitializeMicReverb();
            this.InitializeVocalRemoval();
            this.InitializeMicBoost();
            this.bUpdateUI = false;
        }

        /// <summary>
        /// Reads current values into each visible control. InitializeKaraokeMode must already have
        /// built the mode buttons for UpdateKaraokeMode to select one.
        /// </summary>
        private void UpdateControls()
        {
            this.bUpdateUI = true;
            this.UpdateKaraokeMode();
            this.UpdateMicMasterMute();
            this.UpdateMicrophoneConfig();
            this.UpdateMicVolume();
            this.UpdateMicMonitoring();
            this.UpdateMicEQ();
            this.UpdateMicSmartVolume();
            this.UpdateMicVoiceFX();
            this.UpdatePitchShift();
            this.UpdateMicReverb();
            this.UpdateVocalRemoval();
            this.UpdateMicBoost();
            this.bUpdateUI = false;
        }

        /// <summary>
        /// Both row initializers must run before the group's visibility is derived from their rows.
        /// </summary>
        private void InitializeMicVolume()
        {
            this.InitializeVocalMicVolume();
            this.InitializeInstrumentMicVolume();

            //One of the volume controls show, then entire group show
            if (this.gridKMicVolume1.Visibility == Visibility.Visible || this.gridKMicVolume2.Visibility == Visibility.Visible)
            {
                this.gridKMicVolume.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridKMicVolume.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles a change of recording source. InitializeVocalMicVolume moves the volume
        /// registration to the library's current recording endpoint and updates
        /// CurrentRecordingEndptID, so comparing with the saved ID shows whether the endpoint
        /// moved. Only then are the volume values reread and the boost registration rebuilt, since
        /// the boost registration is tied to the recording endpoint.
        /// </summary>
        private void UpdateRecordingDevices()
        {
            String originalRecordingEndptID = this.CurrentRecordingEndptID; 

            //It is important to initialize the volume control first before doing boost callback registration
            this.InitializeVocalMicVolume();

            if (originalRecordingEndptID != this.CurrentRecordingEndptID)
            {
                //You need to update volume value for different endpoint id
                this.UpdateVocalMicVolume();

                this.InitializeMicBoost();
                this.UpdateMicBoost();
            }
        }

        /// <summary>
        /// Does nothing while the library still reports the same recording endpoint. On a change it
        /// drops the old registration, adopts the new ID and registers the shared volume callback.
        /// The row shows only on success; on failure or an empty ID it is collapsed, except under
        /// internal test, where it keeps its current visibility.
        /// </summary>
        private void InitializeVocalMicVolume()
        {
            //We need to check the endpoint change first before update the volume control.
            if (this.CurrentRecordingEndptID != this.AudioLibrary.RecordingEndpointID)
            {
                this.UnregisterMicMasterVolumeCallback();
                this.CurrentRecordingEndptID = this.AudioLibrary.RecordingEndpointID;

                //Check whether the new endpoint ID supports volume change
                if (this.CurrentRecordingEndptID != "" && this.AudioLibrary.RegisterMasterVolumeCallback(this.CurrentRecordingEndptID, this.MicMasterVolumeCallbackProc, ref this.MicMasterVolumeHandle))
                {
                    this.gridKMicVolume1.Visibility = Visibility.Visible;
                }
                else if (!MalcolmUtil.IsInternalTest()) this.gridKMicVolume1.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same steps as the vocal row, but the endpoint is the line-in endpoint that
        /// MalLgcyLib.GetLineInEndpointID returns for the library's adapter name, and the handle
        /// goes to InstruMicMasterVolumeHandle.
        /// </summary>
        private void InitializeInstrumentMicVolume()
        {
            String strLineInEndpoint = MalLgcyLib.GetLineInEndpointID(AudioLibrary.AdapterName);
            if (this.CurrentInstrumentMicEndptID != strLineInEndpoint)
            {
                this.UnregisterInstruMicMasterVolumeCallback();
                this.CurrentInstrumentMicEndptID = strLineInEndpoint;

                //Check whether the new endpoint ID supports volume change
                if (this.CurrentInstrumentMicEndptID != "" && this.AudioLibrary.RegisterMasterVolumeCallback(this.CurrentInstrumentMicEndptID, this.MicMasterVolumeCallbackProc, ref this.InstruMicMasterVolumeHandle))
                {
                    this.gridKMicVolume2.Visibility = Visibility.Visible;
                }
                else if (!MalcolmUtil.IsInternalTest()) this.gridKMicVolume2.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateMicVolume()
        {
            this.UpdateVocalMicVolume();
            this.UpdateInstrumentMicVolume();
        }

        /// <summary>
        /// Level and mute are read only when the row is visible, which follows a successful
        /// registration or internal test.
        /// </summary>
        private void UpdateVocalMicVolume()
        {
            //Update the value for microphone volume and checkbox
            if (this.gridKMicVolume1.Visibility == Visibility.Visible)
            {
                this.sldrKMicVolumeVol1.Value = this.AudioLibrary.GetMasterVolumeLevel(this.CurrentRecordingEndptID);
                this.btnKMicVolumeMute1.IsChecked = this.AudioLibrary.GetMasterVolumeMute(this.CurrentRecordingEndptID);
            }
        }

        private void UpdateInstrumentMicVolume()
        {
            //Update the value for microphone volume and checkbox
            if (this.gridKMicVolume2.Visibility == Visibility.Visible)
            {
                this.sldrKMicVolumeVol2.Value = this.AudioLibrary.GetMasterVolumeLevel(this.CurrentInstrumentMicEndptID);
                this.btnKMicVolumeMute2.IsChecked = this.AudioLibrary.GetMasterVolumeMute(this.CurrentInstrumentMicEndptID);
            }
        }

        /// <summary>
        /// Always drops the previous boost registration before registering on the current recording
        /// endpoint, so at most one registration is live. On success the slider range and value are
        /// loaded at once; on failure the row is collapsed unless under internal test.
        /// </summary>
        private void InitializeMicBoost()
        {
            this.UnregisterMicBoostCallback();

            if (this.AudioLibrary.RegisterMicBoostCallback(this.CurrentRecordingEndptID, this.MicControlChangeCallbackProc, ref this.MicBoostChangeHandle))
            {
                this.gridKMicBoost.Visibility = Visibility.Visible;
                this.InitializeMicBoostInfo();
                this.UpdateMicBoost();
            }
            else if (!MalcolmUtil.IsInternalTest())
            {
                this.gridKMicBoost.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The slider's minimum, maximum and step in dB come from the library; if the query fails,
        /// the slider keeps its previous range.
        /// </summary>
        private void InitializeMicBoostInfo()
        {
            if(this.MicBoostChangeHandle != IntPtr.Zero)
            {
                float flMinDB = 0;
                float flMaxDB = 0;
                float flStepDB = 0;

                if (this.AudioLibrary.GetMicBoostInfo(this.MicBoostChangeHandle, ref flMinDB, ref flMaxDB, ref flStepDB))
                {
                    this.sldrKMicBoost.MinValue = flMinDB;
                    this.sldrKMicBoost.MaxValue = flMaxDB;
                    this.sldrKMicBoost.StepSize = flStepDB;
                }
            }
        }

        /// <summary>
        /// Nothing is read without a boost registration.
        /// </summary>
        private void UpdateMicBoost()
        {
            if(this.MicBoostChangeHandle != IntPtr.Zero)
            {
                this.sldrKMicBoost.Value = AudioLibrary.GetMicBoostValue(this.MicBoostChangeHandle);
            }
        }

        /// <summary>
        /// Builds one mode button per hardware profile. With no profiles, internal test shows four
        /// labelled buttons that carry no profile object; otherwise the mode group is collapsed.
        /// The busy-cursor setting is refreshed whenever a profile manager exists.
        /// </summary>
        private void InitializeKaraokeMode()
        {
            if (this.HWProfileMgr != null)
            {
                List<HWProfileObject> HWProfileObjectList = HWProfileMgr.GetHWProfileList();
                if (HWProfileObjectList.Count > 0)
                {
                    this.gridKModeSelect.Visibility = System.Windows.Visibility.Visible;
                    int iHWProfileObjectIndex = 0;
                    foreach (HWProfileObject profileObj in HWProfileObjectList)
                    {
                        // Buttons are numbered from 0 in list order, labelled with the uppercased
                        // profile name, and carry the profile object so a click can select it.
                        this.ctrlKModeBar.AssignModeButton(iHWProfileObjectIndex++, MalcolmHWProfileUtil.GetHWProfileName(profileObj.MainIndex, profileObj.SubIndex).ToUpper(), profileObj);
                    }
                }
                else if (MalcolmUtil.IsInternalTest())
                {
                    // These placeholder buttons get a null tag, so clicking them selects nothing
                    // in ctrlKModeBar_ModeButtonClick.
                    this.gridKModeSelect.Visibility = System.Windows.Visibility.Visible;
                    this.ctrlKModeBar.AssignModeButton(0, MalcolmUtil.GetResourceString("resStrProfileKaraoke").ToUpper(), null);
                    this.ctrlKModeBar.AssignModeButton(1, MalcolmUtil.GetResourceString("resStrProfileChat").ToUpper(), null);
                    this.ctrlKModeBar.AssignModeButton(2, MalcolmUtil.GetResourceString("resStrProfileBroadcast").ToUpper(), null);
                    this.ctrlKModeBar.AssignModeButton(3, MalcolmUtil.GetResourceString("resStrProfileRecording").ToUpper(), null);
                }
                else this.gridKModeSelect.Visibility = System.Windows.Visibility.Collapsed;

                this.ChangeProfileLoadCursor = HWProfileMgr.SupportShowBusyCursor();
            }
            else this.gridKModeSelect.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Selects the button tagged with the current profile; if none matches, the miss is only
        /// logged. The recording-mode controls are refreshed either way.
        /// </summary>
        private void UpdateKaraokeMode()
        {
            if (this.HWProfileMgr != null)
            {
                HWProfileObject HWProfileObj = this.HWProfileMgr.CurrentHWProfile;
                if (!this.ctrlKModeBar.SelectModeButton(HWProfileObj))
                {
                    Util.PrintDebug("Active profile can not be found");
                }
                this.ShowHideRecordingModeControls();
            }
        }

        /// <summary>
        /// True only when the current profile is the Karaoke category with the recording sub-index.
        /// With no current profile, the answer is whether the build runs under internal test; with
        /// no profile manager, it is false.
        /// </summary>
        private bool IsRecordingMode()
        {
            if (this.HWProfileMgr != null)
            {
                HWProfileObject HWProfileObj = this.HWProfileMgr.CurrentHWProfile;
                if (HWProfileObj != null)
                    return (HWProfileObj.MainIndex == (UInt32)etProfileCategory.Karaoke && HWProfileObj.SubIndex == (UInt32)etProfileKaraokeIndex.KaraokeSubCategoryRecording);
                else return MalcolmUtil.IsInternalTest();
            }
            else return false;
        }

        /// <summary>
        /// Outside recording mode, the volume and listen wrappers are set to Hidden rather than
        /// Collapsed, which in WPF keeps their layout space so the page does not shift when the
        /// mode changes.
        /// </summary>
        private void ShowHideRecordingModeControls()
        {
            if(this.IsRecordingMode())
            {
                this.gridKMicVolVisibleCtrl.Visibility = System.Windows.Visibility.Visible;
                this.gridKMicListenVisibleCtrl.Visibility = System.Windows.Visibility.Visible;

                this.ShowHideMicrophoneConfigControls(cboxKMicSelect1, txtKMicSelect1, true);
                this.ShowHideMicrophoneConfigControls(cboxKMicSelect2, txtKMicSelect2, true);
            }
            else
            {
                this.gridKMicVolVisibleCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.gridKMicListenVisibleCtrl.Visibility = System.Windows.Visibility.Hidden;

                this.ShowHideMicrophoneConfigControls(cboxKMicSelect1, txtKMicSelect1, false);
                this.ShowHideMicrophoneConfigControls(cboxKMicSelect2, txtKMicSelect2, false);
            }
        }

        /// <summary>
        /// ValidateControl receives the grid for the mute control ID; UpdateMicMasterMute reads the
        /// value only if that grid ended up visible.
        /// </summary>
        private void InitializeMicMasterMute()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicrophoneMasterMute, gridKMicMasterMute);
        }

        private void UpdateMicMasterMute()
        {
            if (this.gridKMicMasterMute.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.MicrophoneMasterMute, this.btnKMicMasterMute);
            }
        }

        /// <summary>
        /// Rebuilds the microphone type choices from the hardware. Each reported source for
        /// microphone 1 or 2 marks its row present and fills its combo box from the type bitmask.
        /// The outer group is visible if either row is. Without the feature or without a MalCtrl,
        /// both flags stay false and the group is collapsed.
        /// </summary>
        private void InitializeMicrophoneConfig()
        {
            Boolean GotSomeMic1 = false;
            Boolean GotSomeMic2 = false;

            if (this.MalCtrl != null && this.MalCtrl.ValidateFeature(CTSoundCore._etFeature.MicrophoneConfig))
            {
                // Cleared before refilling, because UpdateFeature reruns this method when the
                // source or type enumeration changes.
                this.cboxKMicSelect1.Items.Clear();
                this.cboxKMicSelect2.Items.Clear();

                List<CTSoundCore._stMicrophoneConfigSourceInfo> MicrophoneConfigSourceInfoList = new List<CTSoundCore._stMicrophoneConfigSourceInfo>();
                if (this.MalCtrl.GetMicrophoneConfigSourceList(MalcolmControlID.MicrophoneConfigEnumSource, MicrophoneConfigSourceInfoList))
                {
                    for (int iMicrophoneConfigSourceInfo = 0; iMicrophoneConfigSourceInfo < MicrophoneConfigSourceInfoList.Count; iMicrophoneConfigSourceInfo++)
                    {
                        ComboBox cboxKMicSelect;
                        TextBlock txtKMicSelect;
                        // Only the two microphone sources map to a row; other sources skip the
                        // rest of the loop body and leave both flags unchanged.
                        switch (MicrophoneConfigSourceInfoList[iMicrophoneConfigSourceInfo].source)
                        {
                            case CTSoundCore._etMicrophoneConfigSource.MicrophoneConfigSource_Microphone1:
                                cboxKMicSelect = this.cboxKMicSelect1;
                                txtKMicSelect = this.txtKMicSelect1;
                                GotSomeMic1 = true;
                                break;
                            case CTSoundCore._etMicrophoneConfigSource.MicrophoneConfigSource_Microphone2:
                                cboxKMicSelect = this.cboxKMicSelect2;
                                txtKMicSelect = this.txtKMicSelect2;
                                GotSomeMic2 = true;
                                break;
                            default:
                                continue;
                        }

                        UInt32 uiMicType = 0;
                        // Bit 0x1 adds the vocal choice and bit 0x2 the instrument choice; a mask
                        // of 3 gives both items and a mask of 2 only the instrument item. Items
                        // are tagged with the ctMicrophoneConfigType value as UInt32 for later
                        // matching.
                        if (this.MalCtrl.GetMicrophoneConfigTypeBitmask(MalcolmControlID.MicrophoneConfigEnumType, MicrophoneConfigSourceInfoList[iMicrophoneConfigSourceInfo].source, ref uiMicType))
                        {
                            if ((uiMicType & 0x1) == 0x1) MalcolmUtil.AddComboBoxItem(cboxKMicSelect, MalcolmUtil.GetResourceString("resStrVocalMic"), (UInt32)ctMicrophoneConfigType.MicrophoneConfigType_Vocal);
                            if ((uiMicType & 0x2) == 0x2) MalcolmUtil.AddComboBoxItem(cboxKMicSelect, MalcolmUtil.GetResourceString("resStrInstrumentMic"), (UInt32)ctMicrophoneConfigType.MicrophoneConfigType_Instrument);
                        }

                        // Whether the combo box or the plain text shows depends on the item count
                        // and on recording mode.
                        this.ShowHideMicrophoneConfigControls(cboxKMicSelect, txtKMicSelect, this.IsRecordingMode());
                    }

                    this.gridKMicSelect1.Visibility = GotSomeMic1 ? Visibility.Visible : Visibility.Collapsed;
                    this.gridKMicSelect2.Visibility = GotSomeMic2 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (MalcolmUtil.IsInternalTest())
                {
                    // The test fallback adds plain strings, not ComboBoxItems, so
                    // SelectMicrophoneConfigType finds no tagged entry and
                    // cboxKMicSelect_SelectionChanged's cast ends in its catch block.
                    this.cboxKMicSelect1.Items.Add(MalcolmUtil.GetResourceString("resStrVocalMic"));
                    this.cboxKMicSelect1.Items.Add(MalcolmUtil.GetResourceString("resStrInstrumentMic"));
                    this.txtKMicSelect1.Visibility = Visibility.Collapsed;
                    GotSomeMic1 = true;

                    this.cboxKMicSelect2.Items.Add(MalcolmUtil.GetResourceString("resStrVocalMic"));
                    this.cboxKMicSelect2.Items.Add(MalcolmUtil.GetResourceString("resStrInstrumentMic"));
                    this.txtKMicSelect2.Visibility = Visibility.Collapsed;
                    GotSomeMic2 = true;
                }
            }

            this.gridKMicSelect.Visibility = (GotSomeMic1 || GotSomeMic2) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The combo box is offered only when there is a real choice, meaning more than one item,
        /// and the profile is in recording mode. With one item, such as only the instrument type,
        /// the text block shows the current type instead.
        /// </summary>
        private void ShowHideMicrophoneConfigControls(ComboBox AComboBox, TextBlock ATextBlock, Boolean ARecordingMode)
        {
            if (AComboBox.Items.Count > 1 && ARecordingMode)
            {
                AComboBox.Visibility = Visibility.Visible;
                ATextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                AComboBox.Visibility = Visibility.Collapsed;
                ATextBlock.Visibility = Visibility.Visible;
            }
        }

        private void UpdateMicrophoneConfig()
        {
            this.UpdateMicrophoneConfig1();
            this.UpdateMicrophoneConfig2();
        }

        /// <summary>
        /// Reads microphone 1's type, selects the matching entry and mirrors its name in the text
        /// block; if the read fails, the selection and text are cleared.
        /// </summary>
        private void UpdateMicrophoneConfig1()
        {
            if (this.gridKMicSelect1.Visibility == Visibility.Visible)
            {
                UInt32 uiMicType = 0;
                MalcolmControlID MicConfigCtrlID = MalcolmControlID.MicrophoneConfigMic1Type;
                if (this.MalCtrl.GetParamInt(MicConfigCtrlID, out uiMicType))
                {
                    this.SelectMicrophoneConfigType(cboxKMicSelect1, uiMicType);
                    this.txtKMicSelect1.Text = GetMicrophoneConfigText(uiMicType);
                }
                else
                {
                    this.cboxKMicSelect1.SelectedIndex = -1;
                    this.txtKMicSelect1.Text = "";
                }
            }
        }

        private void UpdateMicrophoneConfig2()
        {
            if (this.gridKMicSelect2.Visibility == Visibility.Visible)
            {
                UInt32 uiMicType = 0;
                MalcolmControlID MicConfigCtrlID = MalcolmControlID.MicrophoneConfigMic2Type;
                if (this.MalCtrl.GetParamInt(MicConfigCtrlID, out uiMicType))
                {
                    this.SelectMicrophoneConfigType(cboxKMicSelect2, uiMicType);
                    this.txtKMicSelect2.Text = GetMicrophoneConfigText(uiMicType);
                }
                else
                {
                    this.cboxKMicSelect2.SelectedIndex = -1;
                    this.txtKMicSelect2.Text = "";
                }

                // Microphone 2's type also decides which mic-2 processing rows are usable.
                this.UpdateMic2ConfigControlsUI(uiMicType);
            }
        }

        /// <summary>
        /// When microphone 2 is an instrument, its volume wrapper and the instrument listen wrapper
        /// show, and its EQ, smart volume and voice effect rows are disabled. For any other type
        /// the wrappers are Hidden and those rows are enabled.
        /// </summary>
        private void UpdateMic2ConfigControlsUI(UInt32 AMicType)
        {
            if((UInt32)ctMicrophoneConfigType.MicrophoneConfigType_Instrument == AMicType)
            {
                this.gridKMicVol2VisibleCtrl.Visibility = System.Windows.Visibility.Visible;
                this.gridKMicListenInstVisibleCtrl.Visibility = System.Windows.Visibility.Visible;
                this.gridKMicEQ2.IsEnabled = false;
                this.gridKMicSmrtVol2.IsEnabled = false;
                this.gridKMicVoiceFX2.IsEnabled = false;
            }
            else
            {
                this.gridKMicVol2VisibleCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.gridKMicListenInstVisibleCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.gridKMicEQ2.IsEnabled = true;
                this.gridKMicSmrtVol2.IsEnabled = true;
                this.gridKMicVoiceFX2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Selects the first ComboBoxItem whose Tag equals the type. Unboxing Tag to UInt32
        /// requires a boxed UInt32; entries that are not ComboBoxItems are skipped, and if nothing
        /// matches the previous selection stays.
        /// </summary>
        private void SelectMicrophoneConfigType(ComboBox AComboBox, UInt32 AMicType)
        {
            for(int i=0; i<AComboBox.Items.Count; ++i)
            {
                if(null!=(AComboBox.Items[i] as ComboBoxItem) && AMicType == (UInt32)(AComboBox.Items[i] as ComboBoxItem).Tag)
                {
                    AComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// An unknown type yields an empty string, which clears the text block.
        /// </summary>
        private string GetMicrophoneConfigText(UInt32 AMicType)
        {
            if ((UInt32)ctMicrophoneConfigType.MicrophoneConfigType_Vocal == AMicType) 
                return MalcolmUtil.GetResourceString("resStrVocalMic");
            else if ((UInt32)ctMicrophoneConfigType.MicrophoneConfigType_Instrument == AMicType) 
                return MalcolmUtil.GetResourceString("resStrInstrumentMic");
            else
                return "";
        }

        /// <summary>
        /// Marks which direct-monitor inputs the hardware reports. Microphones 1 and 2 get level
        /// rows, while the master microphone and line-in 1 get listen checkboxes. Each outer group
        /// shows if any of its members does, and internal test turns all four on when the source
        /// list cannot be read.
        /// </summary>
        private void InitializeMicMonitoring()
        {
            Boolean GotMasterMicMonitor = false;
            Boolean GotMic1Monitor = false;
            Boolean GotMic2Monitor = false;
            Boolean GotLineIn1Monitor = false;

            if (this.MalCtrl != null && this.MalCtrl.ValidateFeature(CTSoundCore._etFeature.Mixer_DirectMonitor))
            {
                List<CTSoundCore._stDirectMonitorInputSourceInfo> DirectMonitorInputSourceInfoList = new List<CTSoundCore._stDirectMonitorInputSourceInfo>();
                if (this.MalCtrl.GetDirectMonitorInputSourceList(MalcolmControlID.MixerEnumDirectMonitorSource, DirectMonitorInputSourceInfoList))
                {
                    for (int dwDirectMonitorInputSourceIndex = 0; dwDirectMonitorInputSourceIndex < DirectMonitorInputSourceInfoList.Count; ++dwDirectMonitorInputSourceIndex)
                    {
                        switch (DirectMonitorInputSourceInfoList[dwDirectMonitorInputSourceIndex].source)
                        {
                            case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_MasterMicrophone:
                                GotMasterMicMonitor = true;
                                break;
                            case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_Microphone1:
                                GotMic1Monitor = true;
                                break;
                            case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_Microphone2:
                                GotMic2Monitor = true;
                                break;
                            case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_LineIn1:
                                GotLineIn1Monitor = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if (MalcolmUtil.IsInternalTest())
                {
                    GotMasterMicMonitor = true;
                    GotMic1Monitor = true;
                    GotMic2Monitor = true;
                    GotLineIn1Monitor = true;
                }
            }

            if (GotMic1Monitor)
            {
                this.gridKMicInputVol1.Visibility = Visibility.Visible;
                MalcolmUtil.InitializeSlider(MalcolmControlID.MixerDirectMonitorMic1Level, this.sldrKMicInputVol1);
                // These rows expose a level slider only; their mute buttons are always collapsed.
                this.btnKMicInputVolMute1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else this.gridKMicInputVol1.Visibility = System.Windows.Visibility.Collapsed;

            if (GotMic2Monitor)
            {
                this.gridKMicInputVol2.Visibility = Visibility.Visible;
                MalcolmUtil.InitializeSlider(MalcolmControlID.MixerDirectMonitorMic2Level, this.sldrKMicInputVol2);
                this.btnKMicInputVolMute2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else this.gridKMicInputVol2.Visibility = System.Windows.Visibility.Collapsed;

            this.gridKMicInputVolume.Visibility = (GotMic1Monitor || GotMic2Monitor) ? Visibility.Visible : Visibility.Collapsed;



            // The vocal listen checkbox maps to the master microphone source and the instrument
            // one to line-in 1.
            this.ckboxKMicListenVocal.Visibility = GotMasterMicMonitor ? Visibility.Visible : Visibility.Collapsed;
            this.ckboxKMicListenInstrument.Visibility  = GotLineIn1Monitor ? Visibility.Visible : Visibility.Collapsed;
            this.gridKMicListen.Visibility = (GotMasterMicMonitor || GotLineIn1Monitor) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Each value is reread only for the controls that InitializeMicMonitoring left visible.
        /// </summary>
        private void UpdateMicMonitoring()
        {
            if(this.gridKMicInputVol1.Visibility == Visibility.Visible)
            {
                this.UpdateMicMonitoringLevel(MalcolmControlID.MixerDirectMonitorMic1Level);
            }

            if(this.gridKMicInputVol2.Visibility == Visibility.Visible)
            {
                this.UpdateMicMonitoringLevel(MalcolmControlID.MixerDirectMonitorMic2Level);
            }

            if (this.ckboxKMicListenVocal.Visibility == Visibility.Visible) this.UpdateMicMonitoringEnable(MalcolmControlID.MixerDirectMonitorMasterMicEnable);
            if (this.ckboxKMicListenInstrument.Visibility == Visibility.Visible) this.UpdateMicMonitoringEnable(MalcolmControlID.MixerDirectMonitorLineIn1Enable);
        }

        /// <summary>
        /// Only the master-microphone and line-in-1 IDs have a checkbox; any other ID returns at
        /// once. A read value of 1 checks the box and any other value unchecks it, and a failed
        /// read unchecks and disables the box.
        /// </summary>
        private void UpdateMicMonitoringEnable(MalcolmControlID AID)
        {
            CheckBox ckboxToUpdate;
            if (AID == MalcolmControlID.MixerDirectMonitorMasterMicEnable) ckboxToUpdate = this.ckboxKMicListenVocal;
            else if (AID == MalcolmControlID.MixerDirectMonitorLineIn1Enable) ckboxToUpdate = this.ckboxKMicListenInstrument;
            else return;

            UInt32 uiDirectMonitorEnabled;
            if (this.MalCtrl.GetParamInt(AID, out uiDirectMonitorEnabled))
            {
                ckboxToUpdate.IsChecked = (uiDirectMonitorEnabled == 1);
                ckboxToUpdate.IsEnabled = true;
            }
            else
            {
                ckboxToUpdate.IsChecked = false;
                ckboxToUpdate.IsEnabled = false;
            }
        }

        /// <summary>
        /// A failed read sets the slider to 0 instead of leaving the old value; any other ID
        /// returns without change.
        /// </summary>
        private void UpdateMicMonitoringLevel(MalcolmControlID AID)
        {
            CTSlider sldrKMicInputVol;
            if (AID == MalcolmControlID.MixerDirectMonitorMic1Level) sldrKMicInputVol = this.sldrKMicInputVol1;
            else if (AID == MalcolmControlID.MixerDirectMonitorMic2Level) sldrKMicInputVol = this.sldrKMicInputVol2;
            else return;

            double dbValue = 0;
            if (this.MalCtrl.GetParamDouble(AID, out dbValue)) sldrKMicInputVol.Value = dbValue;
            else sldrKMicInputVol.Value = 0;
        }

        /// <summary>
        /// Each microphone's slider range is loaded only when its enable control validated; the
        /// outer group shows if either microphone does.
        /// </summary>
        private void InitializeMicSmartVolume()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicSmrtVolEnable, this.gridKMicSmrtVol1);
            if (this.gridKMicSmrtVol1.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicSmrtVolValue, this.sldrKMicSmrtVol1);
            }

            MalcolmUtil.ValidateControl(MalcolmControlID.Mic2SmrtVolEnable, this.gridKMicSmrtVol2);
            if (this.gridKMicSmrtVol2.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2SmrtVolValue, this.sldrKMicSmrtVol2);
            }

            //One of the SmartVolume controls show, then entire group show
            if (this.gridKMicSmrtVol1.Visibility == Visibility.Visible || this.gridKMicSmrtVol2.Visibility == Visibility.Visible)
            {
                this.gridKMicSmrtVol.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridKMicSmrtVol.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateMicSmartVolume()
        {
            this.UpdateMicSmartVolumeMic1();
            this.UpdateMicSmartVolumeMic2();
        }

        private void UpdateMicSmartVolumeMic1()
        {
            if (this.gridKMicSmrtVol1.Visibility == Visibility.Visible)
            {
                this.UpdateMicSmartVolumeID(MalcolmControlID.MicSmrtVolEnable);
                this.UpdateMicSmartVolumeID(MalcolmControlID.MicSmrtVolValue);
            }
        }

        private void UpdateMicSmartVolumeMic2()
        {
            if (this.gridKMicSmrtVol2.Visibility == Visibility.Visible)
            {
                this.UpdateMicSmartVolumeID(MalcolmControlID.Mic2SmrtVolEnable);
                this.UpdateMicSmartVolumeID(MalcolmControlID.Mic2SmrtVolValue);
            }
        }

        /// <summary>
        /// Checkboxes are refreshed through MalcolmUtil. A value slider changes only when the read
        /// succeeds, so on failure it keeps its previous value.
        /// </summary>
        private void UpdateMicSmartVolumeID(MalcolmControlID AID)
        {
            double dbValue = 0;

            switch (AID)
            {
                case MalcolmControlID.MicSmrtVolEnable:
                    MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicSmrtVol1);
                    break;
                case MalcolmControlID.MicSmrtVolValue:
                    if (this.MalCtrl.GetParamDouble(AID, out dbValue)) this.sldrKMicSmrtVol1.Value = dbValue;
                    break;
                case MalcolmControlID.Mic2SmrtVolEnable:
                    MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicSmrtVol2);
                    break;
                case MalcolmControlID.Mic2SmrtVolValue:
                    if (this.MalCtrl.GetParamDouble(AID, out dbValue)) this.sldrKMicSmrtVol2.Value = dbValue;
                    break;
            }
        }

        /// <summary>
        /// The rows show only their enable checkbox and preset list; the per-microphone buttons
        /// next to them are always collapsed.
        /// </summary>
        private void InitializeMicVoiceFX()
        {
            Boolean bAtLeastOneValid = false;

            MalcolmUtil.ValidateControl(MalcolmControlID.MicVoiceFXEnable, this.gridKMicVoiceFX1);
            if (this.gridKMicVoiceFX1.Visibility == Visibility.Visible)
            {
                bAtLeastOneValid = true;
                this.btnKMicVoiceFX1.Visibility = System.Windows.Visibility.Collapsed;
            }

            MalcolmUtil.ValidateControl(MalcolmControlID.Mic2VoiceFXEnable, this.gridKMicVoiceFX2);
            if (this.gridKMicVoiceFX2.Visibility == Visibility.Visible)
            {
                bAtLeastOneValid = true;
                this.btnKMicVoiceFX2.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (bAtLeastOneValid) this.gridKMicVoiceFX.Visibility = Visibility.Visible;
            else this.gridKMicVoiceFX.Visibility = Visibility.Collapsed;
        }

        private void UpdateMicVoiceFX()
        {
            this.UpdateMicVoiceFX1();
            this.UpdateMicVoiceFX2();
        }

        private void UpdateMicVoiceFX1()
        {
            if (this.gridKMicVoiceFX1.Visibility == Visibility.Visible)
            {
                this.UpdateMicVoiceFXID(MalcolmControlID.MicVoiceFXEnable);
                this.UpdateMicVoiceFXID(MalcolmControlID.MicVoiceFXEnumPreset);
            }
        }

        private void UpdateMicVoiceFX2()
        {
            if (this.gridKMicVoiceFX2.Visibility == Visibility.Visible)
            {
                this.UpdateMicVoiceFXID(MalcolmControlID.Mic2VoiceFXEnable);
                this.UpdateMicVoiceFXID(MalcolmControlID.Mic2VoiceFXEnumPreset);
            }
        }

        /// <summary>
        /// An EnumPreset ID rebuilds the preset combo box and, only if that succeeds, reselects the
        /// active preset from the microphone's ActivePreset ID. An ActivePreset ID only reselects
        /// from the existing list. Other IDs do nothing.
        /// </summary>
        private void UpdateMicVoiceFXID(MalcolmControlID AID)
        {
           switch (AID)
           {
               case MalcolmControlID.MicVoiceFXEnable:
                   MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicVoiceFX1);
                   break;
               case MalcolmControlID.Mic2VoiceFXEnable:
                   MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicVoiceFX2);
                   break;
               case MalcolmControlID.MicVoiceFXEnumPreset:
                   if (MalcolmUtil.InitializeVoiceFXPresetComboBox(this.cboxKMicVoiceFX1, AID))
                       MalcolmUtil.GetCurrentVoiceFXPreset(this.cboxKMicVoiceFX1, MalcolmControlID.MicVoiceFXActivePreset);
                   break;
               case MalcolmControlID.Mic2VoiceFXEnumPreset:
                   if (MalcolmUtil.InitializeVoiceFXPresetComboBox(this.cboxKMicVoiceFX2, AID))
                       MalcolmUtil.GetCurrentVoiceFXPreset(this.cboxKMicVoiceFX2, MalcolmControlID.Mic2VoiceFXActivePreset);
                   break;
               case MalcolmControlID.MicVoiceFXActivePreset:
                   MalcolmUtil.GetCurrentVoiceFXPreset(this.cboxKMicVoiceFX1, AID);
                   break;
               case MalcolmControlID.Mic2VoiceFXActivePreset:
                   MalcolmUtil.GetCurrentVoiceFXPreset(this.cboxKMicVoiceFX2, AID);
                   break;
           }
        }

        /// <summary>
        /// Same layout as the voice effects: each microphone's row follows its enable control, its
        /// side button is collapsed, and the outer group shows if either row does.
        /// </summary>
        private void InitializeMicEQ()
        {
            Boolean bAtLeastOneValid = false;

            MalcolmUtil.ValidateControl(MalcolmControlID.MicEQEnable, gridKMicEQ1);
            if (this.gridKMicEQ1.Visibility == Visibility.Visible)
            {
                bAtLeastOneValid = true;
                this.btnKMicEQ1.Visibility = System.Windows.Visibility.Collapsed;
            }

            MalcolmUtil.ValidateControl(MalcolmControlID.Mic2EQEnable, gridKMicEQ2);
            if (this.gridKMicEQ2.Visibility == Visibility.Visible)
            {
                bAtLeastOneValid = true;
                this.btnKMicEQ2.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (bAtLeastOneValid) this.gridKMicEQ.Visibility = Visibility.Visible;
            else this.gridKMicEQ.Visibility = Visibility.Collapsed;
        }

        private void UpdateMicEQ()
        {
            this.UpdateMicEQ1();
            this.UpdateMicEQ2();
        }

        private void UpdateMicEQ1()
        {
            if (this.gridKMicEQ1.Visibility == Visibility.Visible)
            {
                this.UpdateMicEQID(MalcolmControlID.MicEQEnable);
                this.UpdateMicEQID(MalcolmControlID.MicEQEnumPreset);
            }
        }

        private void UpdateMicEQ2()
        {
            if (this.gridKMicEQ2.Visibility == Visibility.Visible)
            {
                this.UpdateMicEQID(MalcolmControlID.Mic2EQEnable);
                this.UpdateMicEQID(MalcolmControlID.Mic2EQEnumPreset);
            }
        }

        /// <summary>
        /// Same dispatch as UpdateMicVoiceFXID, using the EQ preset helpers and the EQ checkboxes.
        /// </summary>
        private void UpdateMicEQID(MalcolmControlID AID)
        {
           switch (AID)
           {
               case MalcolmControlID.MicEQEnable:
                   MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicEQ1);
                   break;
               case MalcolmControlID.Mic2EQEnable:
                   MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicEQ2);
                   break;
               case MalcolmControlID.MicEQEnumPreset:
                   if(MalcolmUtil.InitializeMicEQPresetComboBox(this.cboxKMicEQ1, AID))
                        MalcolmUtil.GetCurrentMicEQPreset(this.cboxKMicEQ1, MalcolmControlID.MicEQActivePreset);
                   break;
               case MalcolmControlID.Mic2EQEnumPreset:
                   if(MalcolmUtil.InitializeMicEQPresetComboBox(this.cboxKMicEQ2, AID))
                        MalcolmUtil.GetCurrentMicEQPreset(this.cboxKMicEQ2, MalcolmControlID.Mic2EQActivePreset);
                   break;
               case MalcolmControlID.MicEQActivePreset:
                   MalcolmUtil.GetCurrentMicEQPreset(this.cboxKMicEQ1, AID);
                   break;
               case MalcolmControlID.Mic2EQActivePreset:
                   MalcolmUtil.GetCurrentMicEQPreset(this.cboxKMicEQ2, AID);
                   break;
           }
        }

        /// <summary>
        /// The save-preset button shows only when MalCtrl knows the MicReverbSavePreset control ID;
        /// it is left unchanged when the reverb row is hidden.
        /// </summary>
        private void InitializeMicReverb()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicReverbEnable, this.gridKMicReverb);
            if (this.gridKMicReverb.Visibility == Visibility.Visible)
                this.btnKMicReverb.Visibility = this.MalCtrl.HasMalcolmControlID(MalcolmControlID.MicReverbSavePreset) ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// The preset list is refreshed only when the reverb checkbox is enabled after its state
        /// has just been reread.
        /// </summary>
        private void UpdateMicReverb()
        {
            if (this.gridKMicReverb.Visibility == Visibility.Visible)
            {
                UpdateMicReverbID(MalcolmControlID.MicReverbEnable);

                if(this.ckboxKMicReverb.IsEnabled) UpdateMicReverbID(MalcolmControlID.MicReverbEnumPreset);
            }
        }

        /// <summary>
        /// There is a single reverb row, so only the first-microphone IDs are handled here.
        /// </summary>
        private void UpdateMicReverbID(MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.MicReverbEnable:
                    MalcolmUtil.UpdateCheckboxValue(AID, this.ckboxKMicReverb);
                    break;
                case MalcolmControlID.MicReverbEnumPreset:
                    if (MalcolmUtil.InitializeMicReverbPresetComboBox(this.cboxKMicReverb, AID))
                        MalcolmUtil.GetCurrentMicReverbPreset(this.cboxKMicReverb, MalcolmControlID.MicReverbActivePreset);
                    break;
                case MalcolmControlID.MicReverbActivePreset:
                    MalcolmUtil.GetCurrentMicReverbPreset(this.cboxKMicReverb, AID);
                    break;
            }
        }

        /// <summary>
        /// The pitch shift control shows only if the parameter's range can be read. Its limits are
        /// cast to int, which truncates toward zero, so a range of -12.7 to 12.7 becomes -12 to 12.
        /// </summary>
        private void InitializePitchShift()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.PitchShiftFactor, this.gridKPitchShift);

            if (this.gridKPitchShift.Visibility == Visibility.Visible)
            {
                double dbDefault, dbMinimum, dbMaximum, dbStepSize;
                UInt32 uiAttribute;

                if (this.MalCtrl.GetParamInfoRange(MalcolmControlID.PitchShiftFactor, out dbDefault, out dbMinimum, out dbMaximum, out dbStepSize, out uiAttribute))
                {
                    this.ctrlPitchShift.Visibility = System.Windows.Visibility.Visible;
                    this.ctrlPitchShift.MinValue = (int)dbMinimum;
                    this.ctrlPitchShift.MaxValue = (int)dbMaximum;
                }
                else
                {
                    this.ctrlPitchShift.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The value is truncated to an int before it reaches the control, and a failed read leaves
        /// the current value unchanged.
        /// </summary>
        private void UpdatePitchShift()
        {
            if (this.gridKPitchShift.Visibility == Visibility.Visible)
            {
                if (this.ctrlPitchShift.Visibility == System.Windows.Visibility.Visible)
                {
                    double dbValue;
                    if (this.MalCtrl.GetParamDouble(MalcolmControlID.PitchShiftFactor, out dbValue)) this.ctrlPitchShift.CurrentValue = (int)dbValue;
                }
            }
        }

        /// <summary>
        /// The control's integer value is sent as a double, so 3 becomes 3.0.
        /// </summary>
        private void OnPitchShiftValueChanged(int ANewValue)
        {
            this.MalCtrl.SetParamDouble(MalcolmControlID.PitchShiftFactor, ANewValue);
        }

        /// <summary>
        /// The vocal removal group stays visible only under internal test.
        /// </summary>
        private void InitializeVocalRemoval()
        {
            if (!MalcolmUtil.IsInternalTest()) this.gridKVocalRemoval.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void UpdateVocalRemoval()
        {

        }

        /// <summary>
        /// Selects the profile carried by the clicked button if it differs from the current one.
        /// Buttons without a profile tag, such as the test placeholders, do nothing.
        /// </summary>
        private void ctrlKModeBar_ModeButtonClick(object sender, RoutedEventArgs e)
        {
            if(this.HWProfileMgr == null)return;

            if (sender is RadioButton)
            {
                Object profileObj = (sender as RadioButton).Tag;
                if (profileObj is HWProfileObject)
                {
                    HWProfileObject HWProfileObj = (HWProfileObject)profileObj;
                    if (HWProfileObj != this.HWProfileMgr.CurrentHWProfile) //Only when it is not the current profile we need to load it
                    { 
                        if (!this.HWProfileMgr.SelectHWProfile(HWProfileObj))
                        {
                            (sender as RadioButton).IsChecked = false;
                            // A completion status is raised locally so that a wait cursor set by a
                            // load start is restored after a failed selection.
                            this.OnMeltazoHWProfileStatusChanged(this, MalcolmHWProfileStatusID.ProfileLoadCompleted, false);
                        }
                    }
                }
            }
        }

        private void btnKRestoreMode_Click(object sender, RoutedEventArgs e)
        {
            if (this.HWProfileMgr != null)
            {
                // The button is disabled during the reset call and enabled again when it returns.
                this.btnKRestoreMode.IsEnabled = false;
                this.HWProfileMgr.ResetCurrentHWProfile(false);
                this.btnKRestoreMode.IsEnabled = true;
            }
        }

        /// <summary>
        /// Skipped during code-driven updates, and when no recording endpoint is known; the slider
        /// value is sent as a float.
        /// </summary>
        private void sldrKMicVolume1ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.bUpdateUI) return;

            if (this.CurrentRecordingEndptID != "") this.AudioLibrary.SetMasterVolumeLevel(this.CurrentRecordingEndptID, (float)this.sldrKMicVolumeVol1.Value);
        }

        private void btnKMicVolumeMute1Click(object sender, RoutedEventArgs e)
        {
            // Click fires only on user interaction, not when IsChecked is set from code, so no
            // bUpdateUI check is needed; an indeterminate state counts as unmuted.
            if (this.CurrentRecordingEndptID != "") this.AudioLibrary.SetMasterVolumeMute(this.CurrentRecordingEndptID, this.btnKMicVolumeMute1.IsChecked ?? false);
        }

        private void sldrKMicVolume2ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.bUpdateUI) return;

            // Same rule as the vocal slider, for the line-in endpoint.
            if (this.CurrentInstrumentMicEndptID != "") this.AudioLibrary.SetMasterVolumeLevel(this.CurrentInstrumentMicEndptID, (float)this.sldrKMicVolumeVol2.Value);
        }

        private void btnKMicVolumeMute2Click(object sender, RoutedEventArgs e)
        {
            if (this.CurrentInstrumentMicEndptID != "") this.AudioLibrary.SetMasterVolumeMute(this.CurrentInstrumentMicEndptID, this.btnKMicVolumeMute2.IsChecked ?? false);
        }

        private void sldrKMicBoost_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.bUpdateUI) return;
            // The boost value is written through the boost registration handle, not through an
            // endpoint ID.
            this.AudioLibrary.SetMicBoostValue(this.MicBoostChangeHandle, (float)this.sldrKMicBoost.Value);
        }

        private void btnKMicMasterMute_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate check state is sent as not muted.
            this.MalCtrl.SetParamBool(MalcolmControlID.MicrophoneMasterMute, this.btnKMicMasterMute.IsChecked ?? false);
        }

        /// <summary>
        /// Maps the sending combo box to its microphone's type control and sends the selected
        /// item's UInt32 tag. A null selection, such as after Items.Clear, or a plain string item
        /// throws inside the try block, and nothing is sent.
        /// </summary>
        private void cboxKMicSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.bUpdateUI) return;

            MalcolmControlID ConfigCtrlID;
            if (sender == cboxKMicSelect1) ConfigCtrlID = MalcolmControlID.MicrophoneConfigMic1Type;
            else if (sender == cboxKMicSelect2) ConfigCtrlID = MalcolmControlID.MicrophoneConfigMic2Type;
            else return;

            ComboBox ObjectComboBox = sender as ComboBox;

            try
            {
                ComboBoxItem CurrentMicPosItem = (ComboBoxItem)ObjectComboBox.SelectedItem;
                UInt32 uiMicTypePosition = (UInt32)CurrentMicPosItem.Tag;
                this.MalCtrl.SetParamInt(ConfigCtrlID, uiMicTypePosition);
            }
            catch
            {
            }
        }

        private void sldrKMicInputVolValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.bUpdateUI) return;

            MalcolmControlID AID;
            if (sender == this.sldrKMicInputVol1) AID = MalcolmControlID.MixerDirectMonitorMic1Level;
            else if (sender == this.sldrKMicInputVol2) AID = MalcolmControlID.MixerDirectMonitorMic2Level;
            else return;

            // Sends the slider's value unchanged, so the slider's scale must match the
            // parameter's.
            this.MalCtrl.SetParamDouble(AID, (sender as CTSlider).Value);
        }

        private void ckboxKMicListenVocal_Click(object sender, RoutedEventArgs e)
        {
            // A checked box sends 1; unchecked or indeterminate sends 0. The ?? operator binds
            // tighter than ?:, so the null check is applied before the choice.
            this.MalCtrl.SetParamInt(MalcolmControlID.MixerDirectMonitorMasterMicEnable, (UInt32)(this.ckboxKMicListenVocal.IsChecked??false ? 1 : 0));
        }

        private void ckboxKMicListenInstrument_Click(object sender, RoutedEventArgs e)
        {
            this.MalCtrl.SetParamInt(MalcolmControlID.MixerDirectMonitorLineIn1Enable, (UInt32)(this.ckboxKMicListenInstrument.IsChecked ?? false ? 1 : 0));
        }

        /// <summary>
        /// Sends the checkbox state to the matching microphone's smart volume enable; any other
        /// sender is ignored.
        /// </summary>
        private void ckboxKMicSmrtVolClick(object sender, RoutedEventArgs e)
        {
            if (sender == this.ckboxKMicSmrtVol1)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.MicSmrtVolEnable, this.ckboxKMicSmrtVol1.IsChecked ?? false);
            }
            else if (sender == this.ckboxKMicSmrtVol2)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.Mic2SmrtVolEnable, this.ckboxKMicSmrtVol2.IsChecked ?? false);
            }
        }

        private void sldrKMicSmrtVolValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.bUpdateUI) return;

            if (sender == this.sldrKMicSmrtVol1) this.MalCtrl.SetParamDouble(MalcolmControlID.MicSmrtVolValue, this.sldrKMicSmrtVol1.Value);
            else if (sender == this.sldrKMicSmrtVol2) this.MalCtrl.SetParamDouble(MalcolmControlID.Mic2SmrtVolValue, this.sldrKMicSmrtVol2.Value);
        }

        /// <summary>
        /// The preset tag is unboxed as int and then converted to UInt32, so it must hold a boxed
        /// int. A null selection or a tag of another type throws, the catch block absorbs it, and
        /// nothing is sent.
        /// </summary>
        private void cboxKMicVoiceFXSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.bUpdateUI) return;

            MalcolmControlID ActivePresetID = MalcolmControlID.Invalid;
            if (sender == this.cboxKMicVoiceFX1) ActivePresetID = MalcolmControlID.MicVoiceFXActivePreset;
            else if (sender == this.cboxKMicVoiceFX2) ActivePresetID = MalcolmControlID.Mic2VoiceFXActivePreset;
            else return;

            ComboBox ObjectComboBox = sender as ComboBox;

            try
            {
                ComboBoxItem CurrentPresetItem = (ComboBoxItem)ObjectComboBox.SelectedItem;
                int ulPresetIndex = (int)CurrentPresetItem.Tag;
                this.MalCtrl.SetActivePreset(ActivePresetID, (UInt32)ulPresetIndex);
            }
            catch
            {
            }
        }

        private void ckboxKMicVoiceFXClick(object sender, RoutedEventArgs e)
        {
            if (sender == this.ckboxKMicVoiceFX1)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.MicVoiceFXEnable, this.ckboxKMicVoiceFX1.IsChecked ?? false);
            }
            else if (sender == this.ckboxKMicVoiceFX2)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.Mic2VoiceFXEnable, this.ckboxKMicVoiceFX2.IsChecked ?? false);
            }
        }

        private void ckboxKMicEQClick(object sender, RoutedEventArgs e)
        {
            if (sender == this.ckboxKMicEQ1)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.MicEQEnable, this.ckboxKMicEQ1.IsChecked ?? false);
            }
            else if (sender == this.ckboxKMicEQ2)
            {
                this.MalCtrl.SetParamBool(MalcolmControlID.Mic2EQEnable, this.ckboxKMicEQ2.IsChecked ?? false);
            }
        }

        /// <summary>
        /// Same flow as the voice effect presets, aimed at the EQ ActivePreset IDs.
        /// </summary>
        private void cboxKMicEQSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.bUpdateUI) return;

            MalcolmControlID ActivePresetID = MalcolmControlID.Invalid;
            if (sender == this.cboxKMicEQ1) ActivePresetID = MalcolmControlID.MicEQActivePreset;
            else if (sender == this.cboxKMicEQ2) ActivePresetID = MalcolmControlID.Mic2EQActivePreset;
            else return;

            ComboBox ObjectComboBox = sender as ComboBox;

            try
            {
                ComboBoxItem CurrentPresetItem = (ComboBoxItem)ObjectComboBox.SelectedItem;
                int ulPresetIndex = (int)CurrentPresetItem.Tag;
                this.MalCtrl.SetActivePreset(ActivePresetID, (UInt32)ulPresetIndex);
            } 
            catch
            {
            }
        }

        private void ckboxKMicReverbClick(object sender, RoutedEventArgs e)
        {
            this.MalCtrl.SetParamBool(MalcolmControlID.MicReverbEnable, this.ckboxKMicReverb.IsChecked ?? false);
        }

        /// <summary>
        /// Single reverb list; the tag must be a boxed int, and otherwise nothing is sent.
        /// </summary>
        private void cboxKMicReverb_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this.bUpdateUI) return;

            try
            {
                ComboBoxItem CurrentPresetItem = (ComboBoxItem)this.cboxKMicReverb.SelectedItem;
                int ulPresetIndex = (int)CurrentPresetItem.Tag;
                this.MalCtrl.SetActivePreset(MalcolmControlID.MicReverbActivePreset, (UInt32)ulPresetIndex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the EQ dialog for the microphone whose button was clicked, centred on the main
        /// page area, with the main window as its owner. Any exception while placing or showing it
        /// is absorbed, so a failure closes nothing and reports nothing.
        /// </summary>
        private void btnKMicEQ_Click(object sender, RoutedEventArgs e)
        {
            MicrophoneID AMicID;
            if (sender == this.btnKMicEQ1) AMicID = MicrophoneID.Mic1;
            else if (sender == this.btnKMicEQ2) AMicID = MicrophoneID.Mic2;
            else return;

            MicEQDialog ObjectMicEQDialog = new MicEQDialog();
            try
            {
                // Centring uses the page size from resources; with a width of 800 and a dialog
                // width of 400, the left offset is 200. PointToScreen then turns that
                // page-relative point into screen coordinates.
                double dbDlgLeft = (MalcolmUtil.GetResourceDouble("MainPageWidth") - ObjectMicEQDialog.Width) / 2;
                double dbDlgTop = (MalcolmUtil.GetResourceDouble("MainPageHeight") - ObjectMicEQDialog.Height) / 2;
                Point ptDlg = this.PointToScreen(new Point(dbDlgLeft, dbDlgTop));

                ObjectMicEQDialog.Owner = System.Windows.Application.Current.MainWindow;
                ObjectMicEQDialog.Left = ptDlg.X;
                ObjectMicEQDialog.Top = ptDlg.Y;

                // Passing the notification delegate by ref lets the dialog attach to the
                // notifications UpdateFeature forwards while it is open.
                ObjectMicEQDialog.ShowDialogWith(this.MalCtrl, AMicID, ref this.OnMeltazoControlValueChanged);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches HandleMicBoostControlChangeCallback, which takes no arguments, so it can be
        /// queued through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void MicBoostControlChangeCallbackFunction();
    }
}
