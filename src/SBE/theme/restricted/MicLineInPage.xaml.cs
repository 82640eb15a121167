/*
 * Drives a WPF settings page for the active microphone. It shows or hides each feature group
 * according to what the device control reports, fills checkboxes, sliders and combo boxes with
 * current values, and writes user changes back through MalCtrl or the audio library. On the first
 * Loaded event, or on ResetPage with AUpdateNow, InitializeControls decides visibility and
 * UpdateControls then loads values. After that, updates arrive through UpdateFeature, the
 * hardware-profile status event, and native callbacks that are queued onto the UI thread with
 * Dispatcher.BeginInvoke, and all these refresh paths share the bUpdateUI flag so that
 * value-changed handlers do not send programmatic updates back to the device. Volume, boost, AGC
 * and monitoring registrations are tied to CurrentRecordingEndptID and are redone whenever it
 * changes, while a microphone test temporarily switches off SBX, echo cancellation and input
 * monitoring and restores only what it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MicLineInPage.xaml
    /// </summary>
    public partial class MicLineInPage : MalcolmPage
    {
        /// <summary>
        /// Device control through which every MalcolmControlID value on this page is read and
        /// written.
        /// </summary>
        private MalcolmControl MalCtrl;
        /// <summary>
        /// Audio library used for endpoint volume, mute, boost, AGC, playback endpoint IDs and the
        /// input-monitoring test on the current recording endpoint.
        /// </summary>
        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Hardware profile manager; may be null, in which case the profile row stays collapsed and
        /// the profile helpers and buttons return early.
        /// </summary>
        private MalcolmHWProfile HWProfileMgr;
        /// <summary>
        /// Raised by the profile close button; it is only assigned in the constructor when a
        /// profile manager exists.
        /// </summary>
        private MalcolmPageChangedNotify HWProfilePageChangeHandler;
        /// <summary>
        /// Raised with an endpoint ID when the user picks a microphone from a plain endpoint list;
        /// in that path the page does not change CurrentRecordingEndptID itself.
        /// </summary>
        private RecordingEndpointChangedNotify RecordingEndpointChanged;

        /// <summary>
        /// Set while the page writes device values into its own controls. Value-changed and
        /// selection-changed handlers return early while it is true, so a refresh is not sent back
        /// to the device as a user change. Click handlers do not consult it.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Callback shared by the monitoring volume and mute registrations, held in a field so the
        /// same delegate instance stays referenced by the page for as long as native code may call
        /// it.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC OutputVolumeOfAudioInputEndpointControlChangeCallbackProc;
        /// <summary>
        /// True until the page has been initialized. While it is true, UpdateFeature ignores
        /// notifications and the next Loaded event performs the full initialization;
        /// ResetPage(false) sets it back to true.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Remember whether the microphone test switched SBX or echo cancellation off, so that
        /// stopping the test turns back on only what the test itself turned off.
        /// </summary>
        private bool IsSBXEnable = false;
        private bool IsAECEnable = false;

        /// <summary>
        /// The same start/stop bookkeeping for the three kinds of input monitoring the test
        /// silences: hardware monitoring mute, global software monitoring and a device-specific
        /// monitoring control.
        /// </summary>
        private bool IsHWInputMonitoringEnable = false;
        private bool IsSWInputMonitoringEnable = false;
        private bool IsProprietryInputMonitoringEnable = false;
        /// <summary>
        /// Event-context GUID passed when this page sets monitoring mute or volume.
        /// OnOutputVolumeOfAudioInputEndpointControlChangeCallback ignores notifications carrying
        /// it, so the page's own writes do not cause a reload of the same controls. One value is
        /// created per page instance.
        /// </summary>
        private Guid guidHWInputMonitoring = Guid.NewGuid();
        /// <summary>
        /// Native handles for the monitoring controls and their change callbacks. IntPtr.Zero means
        /// not open or not registered, and each one is reset to zero only after the matching close
        /// or unregister call succeeds.
        /// </summary>
        private IntPtr HWInputMonitoringMuteHandle = IntPtr.Zero;
        private IntPtr HWInputMonitoringVolumeHandle = IntPtr.Zero;
        private IntPtr OutputVolumeOfAudioInputEndpointChangeHandle = IntPtr.Zero;
        private IntPtr OutputMuteOfAudioInputEndpointChangeHandle = IntPtr.Zero;
        /// <summary>
        /// Encoder GUID text reported when global software monitoring was found running at test
        /// start; it is reused to restart monitoring when the test stops.
        /// </summary>
        private string SWInputMonitoringEncoderGuidStr = "";
        /// <summary>
        /// Control ID for device-specific monitoring, filled in by the support check at test start.
        /// The restore path skips its write while this is still Invalid.
        /// </summary>
        private MalcolmControlID ProprietryInputMonitorID = MalcolmControlID.Invalid;

        /// <summary>
        /// Set when a profile change arrives that cannot be shown right away; the next Loaded calls
        /// UpdateHWProfileControls, which clears it.
        /// </summary>
        private bool bUpdateHWProfileUI = false;

        /// <summary>
        /// Set when a recording-source change is reported with AUpdateNow false. The next Loaded
        /// replays it as an immediate MicVIPSourceSelect update, and InitializePage clears it
        /// because a full initialization already covers it.
        /// </summary>
        private bool RecordingDevicesMotify = false;

        /// <summary>
        /// True while the microphone test is routing the recording endpoint to a playback endpoint;
        /// Unloaded, StopActivities, UnloadPage and an endpoint switch all stop the test when it is
        /// set.
        /// </summary>
        private bool bIsInputMonitoring = false;

        /// <summary>
        /// Wires callbacks and event handlers before any device access takes place. When a profile
        /// manager with profiles exists, the Test button is moved from its own grid to the front of
        /// the profile panel and the profile row is shown; in every other case the profile row
        /// stays collapsed. The page body stays hidden until the first Loaded event shows it.
        /// </summary>
        public MicLineInPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, MalcolmHWProfile AHWProfileMgr, RecordingEndpointChangedNotify AEndpointChangedNotifyProc, MalcolmPageChangedNotify APageChangedNotifyProc)
        {
            InitializeComponent();

            // Logo visibility depends only on ProductInfo, so it is set once here and not in the
            // refresh paths.
            ckboxMicNoiseReduct.CheckBoxLogoIsVisible = ProductInfo.ShowNoiseReductionLogo();

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            HWProfileMgr = AHWProfileMgr;

            // These delegates must exist before UpdateRecordingDevices passes them to any Register
            // call during initialization.
            MicMasterVolumeCallbackProc = OnMicMasterVolumeCallback;

            MicControlChangeCallbackProc = OnMicControlChangeCallback;

            OutputVolumeOfAudioInputEndpointControlChangeCallbackProc = OnOutputVolumeOfAudioInputEndpointControlChangeCallback;

            RecordingEndpointChanged += AEndpointChangedNotifyProc;

            if (HWProfileMgr != null)
            {
                HWProfileMgr.MalcolmHWProfileStatusChanged += OnMeltazoHWProfileStatusChanged;
                HWProfilePageChangeHandler += APageChangedNotifyProc;

                if (HWProfileMgr.HasHWProfile)
                {
                    // IndexOf returns -1 when the button is not a direct child of gridMicTest, and
                    // in that case the profile row stays collapsed.
                    int iIdxTest = gridMicTest.Children.IndexOf(btnMicTest);
                    if (iIdxTest >= 0)
                    {
                        gridMicTest.Children.RemoveAt(iIdxTest);
                        spnlMicProfile.Children.Insert(0, btnMicTest);
                        gridMicProfile.Visibility = Visibility.Visible;
                    }
                    else
                        gridMicProfile.Visibility = Visibility.Collapsed;
                }
                else
                {
                    gridMicProfile.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                gridMicProfile.Visibility = Visibility.Collapsed;
            }

            gridMicLineIn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// With AUpdateNow true the page reinitializes at once. Otherwise it only marks itself as
        /// uninitialized, so UpdateFeature stops reacting and the next Loaded rebuilds everything.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

        /// <summary>
        /// Entry point for device notifications. Only the MicrophoneLineIn and DeviceFeature groups
        /// are handled, and nothing happens before the page's first initialization. Each handled ID
        /// refreshes one feature group while bUpdateUI is raised, so the refresh is not written
        /// back; for example, MicEQActivePreset rebuilds the EQ preset list through UpdateMicEQ.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.MicrophoneLineIn && AGroupID != MalcolmGroupID.DeviceFeature)
                return;
            if (bFirstLaunch)
            {
                Util.PrintDebug("MicLineInPage: Do not need to update");
                return;
            }

            bUpdateUI = true;
            switch (AID)
            {
                case MalcolmControlID.MicMasterOnOff:
                    UpdateMicMasterOnOff();
                    break;

                case MalcolmControlID.MicrophoneBoost:
                    UpdateSoundCoreMicBoost();
                    break;

                case MalcolmControlID.MicVoiceFXEnable:
                case MalcolmControlID.MicVoiceFXActivePreset:
                case MalcolmControlID.MicVoiceFXEnumPreset:
                case MalcolmControlID.MicVoiceFXSavePreset:
                case MalcolmControlID.MicVoiceFXRemovePreset:
                    UpdateVoiceFX();
                    break;

                case MalcolmControlID.MicSmrtVolEnable:
                case MalcolmControlID.MicSmrtVolValue:
                    UpdateMicSmartVolume();
                    break;

                case MalcolmControlID.MicEQEnable:
                case MalcolmControlID.MicEQActivePreset:
                case MalcolmControlID.MicEQEnumPreset:
                case MalcolmControlID.MicEQSavePreset:
                case MalcolmControlID.MicEQRemovePreset:
                    UpdateMicEQ();
                    break;
                case MalcolmControlID.MicEQBand1:
                case MalcolmControlID.MicEQBand2:
                case MalcolmControlID.MicEQBand3:
                case MalcolmControlID.MicEQBand4:
                case MalcolmControlID.MicEQBand5:
                case MalcolmControlID.MicEQBand6:
                case MalcolmControlID.MicEQBand7:
                case MalcolmControlID.MicEQBand8:
                    break;

                case MalcolmControlID.MicNoiseEnable:
                case MalcolmControlID.MicNoiseLevel:
                    UpdateNoiseReduction();
                    break;

                case MalcolmControlID.MicEchoEnable:
                    UpdateEchoCancellation();
                    break;

                case MalcolmControlID.MicVoiceFcsEnable:
                case MalcolmControlID.MicVoiceFcsValue:
                    UpdateVoiceFocus();
                    break;

                // A source change may arrive while the page is not shown. With AUpdateNow false it
                // is only flagged, and MicLineInPg_Loaded replays it later with AUpdateNow true.
                case MalcolmControlID.MicEnumVIPSource:
                case MalcolmControlID.MicVIPSourceSelect:
                    if (!AUpdateNow)
                        RecordingDevicesMotify = true;
                    else
                    {
                        // Re-resolving the recording device may change CurrentRecordingEndptID,
                        // and UpdateRecordingDevices then re-registers every endpoint-bound
                        // callback.
                        UpdateRecordingDevices();
                        RecordingDevicesMotify = false;
                    }
                    break;

                case MalcolmControlID.MicWindowsDefault:
                    UpdateWindowsDefaultButton();
                    break;

                case MalcolmControlID.ANCEnable:
                    UpdateANC();
                    break;

                case MalcolmControlID.MicEQPreampGain:

                    break;
                case MalcolmControlID.MicReverbEnable:

                    break;
                case MalcolmControlID.MicReverbActivePreset:

                    break;
                case MalcolmControlID.MicReverbEnumPreset:

                    break;
                case MalcolmControlID.MicReverbSavePreset:

                    break;
                case MalcolmControlID.MicReverbRemovePreset:

                    break;
                case MalcolmControlID.MicrophoneMasterMute:

                    break;
                case MalcolmControlID.MicrophoneConfigEnumSource:

                    break;
                case MalcolmControlID.MicrophoneConfigEnumType:

                    break;
                case MalcolmControlID.MicrophoneConfigMic1Type:

                    break;
                case MalcolmControlID.MicrophoneConfigMic2Type:

                    break;
                case MalcolmControlID.MicLineMic1Config:

                    break;
                case MalcolmControlID.MicLineMic2Config:

                    break;

            }
            bUpdateUI = false;
        }

        /// <summary>
        /// The first load performs the full initialization and reveals the page body. Later loads
        /// only catch up on work that was deferred while the page was hidden: a pending
        /// recording-source change and a pending profile refresh.
        /// </summary>
        private void MicLineInPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                gridMicLineIn.Visibility = Visibility.Visible;
                InitializePage();
            }
            else
            {
                if (RecordingDevicesMotify)
                    UpdateFeature(MalcolmGroupID.MicrophoneLineIn, MalcolmControlID.MicVIPSourceSelect, true);
                if (bUpdateHWProfileUI)
                    UpdateHWProfileControls();
            }

        }

        /// <summary>
        /// Stops a running microphone test when the page leaves the visual tree, which also
        /// restores any effects the test switched off.
        /// </summary>
        private void MicLineInPg_Unloaded(object sender, RoutedEventArgs e)
        {
            if (bIsInputMonitoring)
            {
                StartStopInputMonitoring(false);
            }
        }

        /// <summary>
        /// Stops the test first, so that its effect restore still finds the monitoring handles
        /// open, and only then releases the volume, boost, AGC and monitoring registrations.
        /// </summary>
        public override void UnloadPage()
        {
            StopActivities();
            UnregisterMasterVolumeCallback();

            UnregisterMicBoostCallback();

            UnregisterMicAGCCallback();

            UnregisterHWInputMonitoring();
        }

        /// <summary>
        /// Only the microphone test counts as an ongoing activity here; callback registrations stay
        /// in place.
        /// </summary>
        public override void StopActivities()
        {
            if (bIsInputMonitoring)
            {
                StartStopInputMonitoring(false);
            }            
        }

        /// <summary>
        /// intialize the all ui via the attribute setting by database
        /// </summary>
        private void InitializePage()
        {
            // Visibility must be decided before values are read, because every Update method skips
            // a group whose grid is not visible.
            InitializeControls();

            UpdateControls();

            // A full refresh already covers the recording devices, so any deferred source change
            // is dropped.
            RecordingDevicesMotify = false;
        }

        private void InitializeControls()
        {
            // Raised for the whole pass, so any value-changed or selection-changed event fired
            // while the controls are set up is not sent to the device.
            bUpdateUI = true;

            InitializeInputDeviceMultiplex();

            InitializeMicMasterOnOff();

            InitializeVoiceFX();

            InitializeMicSmartVolume();

            InitializeMicEQ();

            InitializeNoiseReduction();

            InitializeEchoCancellation();

            InitializeVoiceFocus();

            InitializeLineNoiseReduction();

            InitializeANC();

            // These two run last: InitializeHWProfileControls relies on the profile visibility set
            // by the constructor, and AdjustUIControls reads the display-only rows that the calls
            // above have just set.
            InitializeHWProfileControls();

            AdjustUIControls();

            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;

            // Runs first because it resolves CurrentRecordingEndptID, and the volume, boost, AGC
            // and monitoring controls registered inside it all depend on that ID.
            UpdateRecordingDevices();

            UpdateMicMasterOnOff();
            
            UpdateVoiceFX();

            UpdateMicSmartVolume();

            UpdateMicEQ();

            UpdateNoiseReduction();

            UpdateEchoCancellation();

            UpdateVoiceFocus();

            UpdateANC();

            UpdateHWProfileControls();

            bUpdateUI = false;
        }

        /// <summary>
        /// intialize the microphone multiplex input device UI
        /// </summary>
        private void InitializeInputDeviceMultiplex()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MixerMultiplexInput, btnMicInputDevice);
        }

        /// <summary>
        /// True when the boost slider is driven by the MicrophoneBoost device control rather than
        /// an audio-library boost handle; sldrMicBoost_ValueChanged and UpdateSoundCoreMicBoost
        /// both branch on it.
        /// </summary>
        private bool bUseSoundCoreMicBoost = false;
        /// <summary>
        /// Shows the boost row and returns true when the device control validates MicrophoneBoost;
        /// otherwise returns false, so UpdateMicBoostControls falls back to the audio library.
        /// </summary>
        private bool InitializeSoundCoreMicBoost()
        {
            if (MalcolmUtil.ValidateFeature(MalcolmControlID.MicrophoneBoost))
            {
                gridMicBoost.Visibility = Visibility.Visible;
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicrophoneBoost, sldrMicBoost);
                bUseSoundCoreMicBoost = true;
                Util.PrintDebug("SoundCore Mic Boost is available");
            }
            else
                bUseSoundCoreMicBoost = false;
            return bUseSoundCoreMicBoost;
        }

        private void InitializeMicMasterOnOff()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicMasterOnOff, btnMicPower);
        }

        /// <summary>
        /// intialize the voice effect UI
        /// </summary>
        private void InitializeVoiceFX()
        {
            // The enable control decides whether the whole Voice FX row appears, and the advanced
            // and delete buttons are then hidden inside it.
            MalcolmUtil.ValidateControl(MalcolmControlID.MicVoiceFXEnable, gridMicVoiceFX);
            if (gridMicVoiceFX.Visibility == System.Windows.Visibility.Visible)
            {
                btnMicVoiceFXAdv.Visibility = Visibility.Collapsed;//do not update UI control: not available in this app
                btnMicVoiceFXDelete.Visibility = Visibility.Collapsed;//do not update UI control: not available in this app
            }
        }

        /// <summary>
        /// intialize the smart volume UI
        /// the UI can be the on/off checkbox and level slider
        /// </summary>
        private void InitializeMicSmartVolume()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicSmrtVolEnable, gridMicSmrtVol);
            if (gridMicSmrtVol.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicSmrtVolValue, sldrMicSmrtVol);
            }
        }

        /// <summary>
        /// intialize the microphone EQ UI
        /// </summary>
        private void InitializeMicEQ()
        {
            // The save and remove buttons are validated separately, so a device can show EQ
            // presets without offering preset editing.
            MalcolmUtil.ValidateControl(MalcolmControlID.MicEQEnable, gridMicEQ);
            if (gridMicEQ.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.ValidateControl(MalcolmControlID.MicEQSavePreset, btnMicEQAdv);

                MalcolmUtil.ValidateControl(MalcolmControlID.MicEQRemovePreset, btnMicEQDelete);
            }
        }

        /// <summary>
        /// intialize the microphone Noise Reduction UI
        /// </summary>
        private void InitializeNoiseReduction()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.MicNoiseEnable, gridMicNoiseReduct);
            // The level slider is collapsed before the visibility test, so UpdateNoiseReduction
            // does not read the level while it stays hidden, although the slider's range is still
            // initialized.
            sldrMicNoiseReduct.Visibility = Visibility.Collapsed;   //do not update UI control: not available in this app

            if (gridMicNoiseReduct.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicNoiseLevel, sldrMicNoiseReduct);
            }
        }

        /// <summary>
        /// intialize the microphone Echo Cancellation UI
        /// </summary>
        private void InitializeEchoCancellation()
        {
            // Echo cancellation has two forms. One is the full checkbox row; when that is not
            // available, a display-only row driven by the etFeatureEcho feature is used instead.
            // Showing one form hides the other.
            MalcolmUtil.ValidateControl(MalcolmControlID.MicEchoEnable, gridMicEchoCancel);
            if (gridMicEchoCancel.Visibility == System.Windows.Visibility.Visible)
            {
                gridMicFeatureAEC.Visibility = Visibility.Collapsed;
            }
            else
                MalcolmUtil.ValidateDisplayOnlyControl(CTSoundCore._etFeature.etFeatureEcho, gridMicFeatureAEC);
        }

        /// <summary>
        /// intialize the microphone Voice Focus UI
        /// </summary>
        private void InitializeVoiceFocus()
        {
            // Uses the same pairing as echo cancellation: the wedge-angle slider row when
            // MicVoiceFcsEnable validates, otherwise a display-only row for etFeatureFocus.
            MalcolmUtil.ValidateControl(MalcolmControlID.MicVoiceFcsEnable, gridMicFocus);
            if (gridMicFocus.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicVoiceFcsValue, sldrMicVFWedgeAngle);
                gridMicFeatureFocus.Visibility = Visibility.Collapsed;
            }
            else
            {
                MalcolmUtil.ValidateDisplayOnlyControl(CTSoundCore._etFeature.etFeatureFocus, gridMicFeatureFocus);
            }
        }

        private void InitializeLineNoiseReduction()
        {
            MalcolmUtil.ValidateDisplayOnlyControl(CTSoundCore._etFeature.etFeatureNoiseReduction, gridMicFeatureLineNoiseReduction);
        }

        private void InitializeANC()
        {
            // Only an attribute value of exactly 1 shows the ANC row. Any other value, for example
            // 0 or 2, or a failed attribute check, hides it.
            uint uiAttrib = 0;
            if (MalcolmUtil.CheckControlAttribute(MalcolmControlID.ANCEnable, ref uiAttrib))
                gridMicFeatureANC.Visibility = ((uiAttrib == 1) ? Visibility.Visible : Visibility.Collapsed);
            else
                gridMicFeatureANC.Visibility = Visibility.Collapsed;
        }

        private void InitializeHWProfileControls()
        {
            // gridMicProfile is visible only when the constructor found a profile manager with
            // profiles, so HWProfileMgr is non-null past this check. The close button appears only
            // when there is more than one profile.
            if (gridMicProfile.Visibility != System.Windows.Visibility.Visible)
                return;

            btnMicProfileClose.Visibility = (HWProfileMgr.HWProfileCount > 1) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void AdjustUIControls()
        {
            // The feature summary area is shown when at least one of the three display-only rows
            // is visible; ANC is not part of this test.
            gridMicFeature.Visibility = ((gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible) ||
                                          (gridMicFeatureAEC.Visibility == Visibility.Visible) ||
                                          (gridMicFeatureFocus.Visibility == Visibility.Visible))
                                          ? Visibility.Visible : Visibility.Collapsed;

            if (gridMicFeature.Visibility == Visibility.Visible)
            {
                // Picks the separator to hide from the first visible row, in the order Focus, AEC,
                // line noise reduction; when Focus is visible, both separators are left unchanged.
                // For example, with AEC and line noise visible but Focus hidden, only the AEC
                // separator is hidden.
                if (gridMicFeatureFocus.Visibility == Visibility.Visible)
                {
                }
                else if (gridMicFeatureAEC.Visibility == Visibility.Visible)
                {
                    imgMicFeatureAECSep.Visibility = Visibility.Collapsed;
                }
                else if (gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible)
                {
                    imgMicFeatureLineNoiceReductionSep.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void UpdateHWProfileControls()
        {
            // Returns without doing anything while the profile row is hidden; in that case
            // bUpdateHWProfileUI also keeps its current value.
            if (gridMicProfile.Visibility != System.Windows.Visibility.Visible)
                return;

            bUpdateHWProfileUI = false;

            UpdateHWProfileControlsFromProfileDetail();

            UpdateHWProfileControlsFromProfileInfo();

        }

        private void UpdateHWProfileControlsFromProfileDetail()
        {
            if (HWProfileMgr == null)
                return;

            HWProfileObject pCurProfObj = HWProfileMgr.CurrentHWProfile;
            if (pCurProfObj != null)
            {
                // Save is enabled only for a customizable profile that the manager reports as
                // modified. Its enabled state is changed here only while the button is visible,
                // except that having no current profile always disables it.
                if (btnMicProfileSave.Visibility == Visibility.Visible)
                    btnMicProfileSave.IsEnabled = pCurProfObj.IsCustomizable && HWProfileMgr.IfCurrentProfileModified();
            }
            else
            {
                btnMicProfileSave.IsEnabled = false;
            }


        }

        private void UpdateHWProfileControlsFromProfileInfo()
        {
            if (HWProfileMgr == null)
                return;

            HWProfileObject pCurProfObj = HWProfileMgr.CurrentHWProfile;
            if (pCurProfObj != null)
            {
                btnMicProfileReset.IsEnabled = true;
                // Auto-save profiles hide the Save button. Without a current profile, Reset is
                // disabled and Save is hidden.
                btnMicProfileSave.Visibility = (pCurProfObj.IsAutoSave) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                btnMicProfileReset.IsEnabled = false;
                btnMicProfileSave.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reacts to hardware-profile events. Selection and feature changes are applied at once
        /// only when the sender asks for it; otherwise bUpdateHWProfileUI is set and the next
        /// Loaded does a full profile refresh. A detail change always refreshes just the Save
        /// button state.
        /// </summary>
        private void OnMeltazoHWProfileStatusChanged(object Sender, MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            switch (AID)
            {
                case MalcolmHWProfileStatusID.ProfileNameChanged:
                case MalcolmHWProfileStatusID.ProfileAvatarChanged:

                    break;

                case MalcolmHWProfileStatusID.ProfileDetailChanged:
                    UpdateHWProfileControlsFromProfileDetail();
                    break;
                case MalcolmHWProfileStatusID.ProfileInfoChanged:

                    break;
                case MalcolmHWProfileStatusID.ProfileSelectedChanged:
                    if (AUpdateProfileDetailNow)
                        UpdateHWProfileControls();
                    else
                        bUpdateHWProfileUI = true;
                    break;

                case MalcolmHWProfileStatusID.MalcolmFeatureChanged:
                    if (AUpdateProfileDetailNow)
                        UpdateHWProfileControlsFromProfileDetail();
                    else
                        bUpdateHWProfileUI = true;
                    break;

            }
        }

        private void UpdateRecordingDevices()
        {
            // The previous ID is kept because InitializeRecordingDevice overwrites
            // CurrentRecordingEndptID, and only an actual change re-registers the endpoint-bound
            // controls below.
            string sLastActiveRecordingEndpointID = CurrentRecordingEndptID;
            InitializeRecordingDevice();
            // An empty ID counts as inactive. Both the Test and Set Default buttons follow this
            // flag.
            IsCurrentRecordingEndptActive = ((CurrentRecordingEndptID != "") && MalLgcyLib.IsEndpointActive(CurrentRecordingEndptID));
            btnMicTest.IsEnabled = IsCurrentRecordingEndptActive;
            UpdateWindowsDefaultButton();

            if (sLastActiveRecordingEndpointID != CurrentRecordingEndptID)
            {
                if (bIsInputMonitoring)
                {//stop the input monitoring test when switching microphone
                    StartStopInputMonitoring(false);
                }

                // Each of these releases its handle for the old endpoint before registering for
                // the new one. Boost must run before AGC, because AGC is shown only when the boost
                // row has ended up hidden.
                UpdateMicMasterVolumeControls();

                UpdateMicBoostControls();

                UpdateMicAGCControls();

                UpdateMicMonitoringControls();
            }

        }

        /// <summary>
        /// update the master volume controls
        /// </summary>
        private void UpdateMicMasterVolumeControls()
        {
            // Releases any registration for the previous endpoint before registering the new one,
            // so at most one master-volume handle is held.
            UnregisterMasterVolumeCallback();

            // On success, the current level and mute state are read once and passed through the
            // same handler the callback uses, so the controls start in step without waiting for a
            // notification. On failure the row is hidden, except in internal test mode, where it
            // keeps its previous visibility.
            if (AudioLibrary.RegisterMasterVolumeCallback(CurrentRecordingEndptID, MicMasterVolumeCallbackProc, ref MicMasterVolumeHandle))
            {
                gridMicVolume.Visibility = Visibility.Visible;

                float flVolume = AudioLibrary.GetMasterVolumeLevel(CurrentRecordingEndptID);
                bool fMuted = AudioLibrary.GetMasterVolumeMute(CurrentRecordingEndptID);
                btnMicVolumeMute.Visibility = ProductInfo.SupportMicrophoneMuteControl(AudioLibrary.HardwareID) ? Visibility.Visible : Visibility.Collapsed;
                HandleAudLibMasterVolumeCallback(flVolume, fMuted);
            }
            else
            {
                if (!MalcolmUtil.IsInternalTest())
                    gridMicVolume.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// unregister the master volume callback
        /// </summary>
        private void UnregisterMasterVolumeCallback()
        {
            if (MicMasterVolumeHandle != IntPtr.Zero)
            {
                // The handle is cleared only when unregistering succeeds. After a failure it stays
                // set, and the next call tries again.
                if (AudioLibrary.UnregisterMasterVolumeCallback(MicMasterVolumeHandle))
                    MicMasterVolumeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// a delegate that is called to handle update UI
        /// </summary>
        /// <param name="AVolume"></param>
        /// <param name="AMute"></param>
        private delegate void MicMasterVolumeCallbackFunction(float AVolume, bool AMute);
        /// <summary>
        /// a callback method to receive master volume change notification and get call by audio library
        /// </summary>
        /// <param name="CTRegisterVolumeProcData"></param>
        /// <param name="lparamUserData"></param>
        /// <returns></returns>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMicMasterVolumeCallback(IntPtr CTRegisterVolumeProcData, int lparamUserData)
        {
            // Copies the native data into a managed struct and ignores notifications for any
            // endpoint other than the current one. The UI update is queued asynchronously on the
            // dispatcher, and the library is told that the call succeeded in every case.
            MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA tmpVolInfo = new MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA();
            tmpVolInfo = (MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA)System.Runtime.InteropServices.Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA));

            if (tmpVolInfo.lpcwszAudEndpointID == CurrentRecordingEndptID)
            {
                //GetMasterVolumeCallback needs to be called on the App_GUI thread the audio library is designed as a legacy non thread safe base component.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicMasterVolumeCallbackFunction(HandleAudLibMasterVolumeCallback), tmpVolInfo.flMasterVolume, tmpVolInfo.fMuted);
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }


        /// <summary>
        /// a method to update volume UI when master volume change
        /// </summary>
        /// <param name="AVolume"></param>
        /// <param name="AMute"></param>
        private void HandleAudLibMasterVolumeCallback(float AVolume, bool AMute)
        {
            // The previous flag value is restored rather than cleared, because this method is also
            // called directly from UpdateMicMasterVolumeControls in the middle of an
            // UpdateControls pass, where bUpdateUI must stay true.
            bool bUpdatePrior = bUpdateUI;
            bUpdateUI = true;
            Util.PrintDebug("Received Master Volume: " + AVolume.ToString() + " Muted: " + AMute.ToString());

            sldrMicVolume.Value = (double)AVolume;
            btnMicVolumeMute.IsChecked = AMute;
            bUpdateUI = bUpdatePrior;
        }

        /// <summary>
        /// Checks for changes in the microphone volume output destination, adjust the microphone accordingly.
        /// </summary>
        /// <param name="pCTRegisterControlChangeProcData"></param>
        /// <param name="lparamUserData"></param>
        /// <returns></returns>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnOutputVolumeOfAudioInputEndpointControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            // Skips notifications carrying guidHWInputMonitoring, the context this page passes
            // when it sets monitoring mute or volume itself. Only the monitoring volume and mute
            // subtypes are forwarded to the UI thread.
            MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA volOfCaptureOutDataInfo = new MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            volOfCaptureOutDataInfo = (MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)System.Runtime.InteropServices.Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if (volOfCaptureOutDataInfo.guidEventContext != guidHWInputMonitoring)
            {
                if ((volOfCaptureOutDataInfo.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputVolumeOfAudioInputEndpoint) ||
                    (volOfCaptureOutDataInfo.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputMuteOfAudioInputEndpoint))
                {
                    //GetMasterVolumeCallback needs to be called on the App_GUI thread the audio library is designed as a legacy non thread safe base component.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new OutputVolumeOfAudioInputEndpointControlChangeCallbackFunction(HandleOutputVolumeOfAudioInputEndpointControlChangeCallback), volOfCaptureOutDataInfo.subtypePart);
                }
            }
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// a delegate that is called to handle update UI
        /// </summary>
        /// <param name="APARTSUBTYPE"></param>
        private delegate void OutputVolumeOfAudioInputEndpointControlChangeCallbackFunction(MalcolmLegacy.CTPARTSUBTYPE APARTSUBTYPE);
        /// <summary>
        /// a method to update UI when a control change call back is received
        /// </summary>
        /// <param name="APARTSUBTYPE"></param>
        private void HandleOutputVolumeOfAudioInputEndpointControlChangeCallback(MalcolmLegacy.CTPARTSUBTYPE APARTSUBTYPE)
        {
            // Clears the flag at the end rather than restoring an earlier value; in the shown code
            // it is only reached from the dispatcher.
            bUpdateUI = true;
            if (APARTSUBTYPE == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputVolumeOfAudioInputEndpoint)
                UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint();
            else if (APARTSUBTYPE == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputMuteOfAudioInputEndpoint)
                UpdateMuteForTheOutputVolumeOfAudioInputEndpoint();
            bUpdateUI = false;
        }

        /// <summary>
        /// a method to updat microphone UI when master volume of capture output change
        /// </summary>
        private void UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint()
        {
            // Reads through the open monitoring-volume handle and changes the slider only when the
            // read succeeds; with no open handle, the slider keeps its value.
            if (HWInputMonitoringVolumeHandle != IntPtr.Zero)
            {
                float flVolume = 0.0f;
                if (MalcolmLegacy.CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringVolumeHandle, true, ref flVolume) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    sldrMicMonitoring.Value = flVolume;
                }
            }
        }

        /// <summary>
        /// a method to updat microphone UI when mute of capture output change
        /// </summary>
        private void UpdateMuteForTheOutputVolumeOfAudioInputEndpoint()
        {
            if (HWInputMonitoringMuteHandle != IntPtr.Zero)
            {
                bool Mute = false;
                if (MalcolmLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, ref Mute) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    btnMicMonitoringMute.IsChecked = Mute;
                }
            }
        }


        /// <summary>
        /// update microphone ON/OFF 
        /// </summary>
        private void UpdateMicMasterOnOff()
        {
            // The power button is read only while it is visible, which means MicMasterOnOff
            // validated during initialization.
            if (btnMicPower.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.MicMasterOnOff, btnMicPower);
            }
        }

        private void UpdateMicMonitoringControls()
        {
            // Starts from a clean state by dropping the callbacks and handles for the previous
            // endpoint. Volume and mute are opened and registered independently, and each loads
            // its current value once on success. The row is shown only when both succeed. If an
            // open succeeds but its registration fails, the handle stays open until the next
            // UnregisterHWInputMonitoring.
            UnregisterHWInputMonitoring();
            bool bVolRegistered = false;
            bool bMuteRegistered = false;

            if (MalcolmLegacy.CSCTOpenMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(CurrentRecordingEndptID, ref HWInputMonitoringVolumeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                if (MalcolmLegacy.CSCTRegisterControlChangeCallback(
                    CurrentRecordingEndptID,
                    MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputVolumeOfAudioInputEndpoint,
                    OutputVolumeOfAudioInputEndpointControlChangeCallbackProc,
                    0,
                    ref OutputVolumeOfAudioInputEndpointChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint();
                    bVolRegistered = true;
                }

            }

            if (MalcolmLegacy.CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(CurrentRecordingEndptID, ref HWInputMonitoringMuteHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                if (MalcolmLegacy.CSCTRegisterControlChangeCallback(
                    CurrentRecordingEndptID,
                    MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_OutputMuteOfAudioInputEndpoint,
                    OutputVolumeOfAudioInputEndpointControlChangeCallbackProc,
                    0,
                    ref OutputMuteOfAudioInputEndpointChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    UpdateMuteForTheOutputVolumeOfAudioInputEndpoint();
                    bMuteRegistered = true;
                }
            }

            gridMicMonitoring.Visibility = ((bVolRegistered && bMuteRegistered)) ? Visibility.Visible : Visibility.Collapsed;
        }
        private void UnregisterHWInputMonitoring()
        {
            // Callbacks are removed before the handles they report on are closed.
            UnregisterMicMonitoringCallback();

            CloseMicMonitoringHandle();
        }

        private void CloseMicMonitoringHandle()
        {
            if (HWInputMonitoringVolumeHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringVolumeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    HWInputMonitoringVolumeHandle = IntPtr.Zero;
            }

            if (HWInputMonitoringMuteHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    HWInputMonitoringMuteHandle = IntPtr.Zero;
            }
        }
        private void UnregisterMicMonitoringCallback()
        {
            // As with the other handles, each is cleared only after a successful unregister, so a
            // failed call leaves it in place for a later retry.
            if (OutputVolumeOfAudioInputEndpointChangeHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTUnregisterControlChangeCallback(OutputVolumeOfAudioInputEndpointChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    OutputVolumeOfAudioInputEndpointChangeHandle = IntPtr.Zero;
            }

            if (OutputMuteOfAudioInputEndpointChangeHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTUnregisterControlChangeCallback(OutputMuteOfAudioInputEndpointChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    OutputMuteOfAudioInputEndpointChangeHandle = IntPtr.Zero;
            }
        }

        private void UpdateSoundCoreMicBoost()
        {
            // Used only for the device-control boost path. A failed read shows 0 and disables the
            // slider.
            if (bUseSoundCoreMicBoost)
            {
                double dblData;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicrophoneBoost, out dblData))
                {
                    sldrMicBoost.Value = dblData;
                    sldrMicBoost.IsEnabled = true;
                }
                else
                {
                    sldrMicBoost.Value = 0;
                    sldrMicBoost.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// update the voice effect UI
        /// </summary>
        private void UpdateVoiceFX()
        {
            if (gridMicVoiceFX.Visibility == System.Windows.Visibility.Visible)
            {
                // The checkbox update also sets IsEnabled. Presets are rebuilt only when the
                // checkbox stays enabled, and the delete button stays disabled until a custom
                // preset is picked in the selection handler.
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicVoiceFXEnable, ckboxMicVoiceFX);
                if (ckboxMicVoiceFX.IsEnabled)
                {
                    btnMicVoiceFXDelete.IsEnabled = false;
                    // always initialize presets because user could have added or deleted presets
                    if (MalcolmUtil.InitializeVoiceFXPresetComboBox(cboxMicVoiceFX, MalcolmControlID.MicVoiceFXEnumPreset))
                    {
                        MalcolmUtil.GetCurrentVoiceFXPreset(cboxMicVoiceFX, MalcolmControlID.MicVoiceFXActivePreset);
                    }
                }
            }
        }

        /// <summary>
        /// update the smart volume UI
        /// </summary>
        private void UpdateMicSmartVolume()
        {
            if (gridMicSmrtVol.Visibility == System.Windows.Visibility.Visible)
            {
                // The level is applied only when GetParamDouble succeeds; on failure the slider
                // keeps its previous value.
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicSmrtVolEnable, ckboxMicSmrtVol);

                double dblData;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicSmrtVolValue, out dblData))
                    sldrMicSmrtVol.Value = dblData;
            }
        }

        /// <summary>
        /// update the microphone EQ UI
        /// </summary>
        private void UpdateMicEQ()
        {
            if (gridMicEQ.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicEQEnable, ckboxMicEQ);
                if (ckboxMicEQ.IsEnabled)
                {
                    btnMicEQDelete.IsEnabled = false;
                    // always initialize presets because user could have added or deleted presets
                    if (MalcolmUtil.InitializeMicEQPresetComboBox(cboxMicEQ, MalcolmControlID.MicEQEnumPreset))
                    {
                        MalcolmUtil.GetCurrentMicEQPreset(cboxMicEQ, MalcolmControlID.MicEQActivePreset);
                    }
                    // Advanced is enabled only when no preset is selected (SelectedIndex -1) and
                    // EQ is on. For example, with preset index 2 selected, it stays disabled even
                    // when EQ is enabled.
                    btnMicEQAdv.IsEnabled = ((cboxMicEQ.SelectedIndex == -1) && (bool)(ckboxMicEQ.IsChecked));
                }
            }
        }

        /// <summary>
        /// update the microphone Noise Reduction UI
        /// </summary>
        private void UpdateNoiseReduction()
        {
            if (gridMicNoiseReduct.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicNoiseEnable, ckboxMicNoiseReduct);

                if (sldrMicNoiseReduct.Visibility == System.Windows.Visibility.Visible)
                {
                    double dblData;
                    if (MalCtrl.GetParamDouble(MalcolmControlID.MicNoiseLevel, out dblData))
                        sldrMicNoiseReduct.Value = dblData;
                }
            }
        }

        /// <summary>
        /// update the microphone Echo Cancellation UI
        /// </summary>
        private void UpdateEchoCancellation()
        {
            if (gridMicEchoCancel.Visibility == System.Windows.Visibility.Visible)
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicEchoEnable, ckboxMicEchoCancel);
        }

        /// <summary>
        /// update the microphone Voice Focus UI
        /// </summary>
        private void UpdateVoiceFocus()
        {
            if (gridMicFocus.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicVoiceFcsEnable, ckboxMicVoiceFcs);

                double dblData;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicVoiceFcsValue, out dblData))
                    sldrMicVFWedgeAngle.Value = dblData;
            }
        }

        private void UpdateANC()
        {
            if (gridMicFeatureANC.Visibility == System.Windows.Visibility.Visible)
            {
                // The bool read here is the ANC enable state. The label text comes from an on or
                // off resource format with the adapter name inserted, and a failed read clears the
                // label.
                bool isAudio;
                if (MalCtrl.GetParamBool(MalcolmControlID.ANCEnable, out isAudio))
                {
                    if (isAudio)
                        lblMicFeatureANC.Content = string.Format(MalcolmUtil.GetResourceString("resStrTextMicANCOn"), AudioLibrary.AdapterName);
                    else
                        lblMicFeatureANC.Content = string.Format(MalcolmUtil.GetResourceString("resStrTextMicANCOff"), AudioLibrary.AdapterName);
                }
                else
                    lblMicFeatureANC.Content = "";
            }
        }

        #region UI helper function

        /// <summary>
        /// Endpoint ID used by every volume, boost, AGC, monitoring and test call. It starts as
        /// non-empty text, and InitializeRecordingDevice sets it to empty before resolving, so the
        /// first UpdateRecordingDevices registers the endpoint controls whenever the resolved ID
        /// differs from that starting text. An empty value means no usable endpoint.
        /// </summary>
        private string CurrentRecordingEndptID = "{0.0.0.00000000}.{00000000-0000-0000-0000-000000000000}";
        private bool IsCurrentRecordingEndptActive = false;

        private void UpdateWindowsDefaultButton()
        {
            // Set Default is offered only for a known, active endpoint that the audio library does
            // not report as the Windows recording endpoint.
            btnMicSetDefault.IsEnabled = ((CurrentRecordingEndptID != "") && (!AudioLibrary.IsWindowsRecordingEndpointID(CurrentRecordingEndptID)) && IsCurrentRecordingEndptActive);
        }

        private void InitializeRecordingDevice()
        {
            // There are two modes. When the device exposes VIP sources, the combo box lists them
            // with the numeric source as each item's tag, and the selected source decides the
            // endpoint. Otherwise the audio library's recording endpoint is used and shown as a
            // list or a label. The ID is cleared first, so any failed lookup leaves it empty.
            CurrentRecordingEndptID = "";
            if (MalCtrl.HasMalcolmControlID(MalcolmControlID.MicEnumVIPSource))
            {
                gridMicSelect.Visibility = Visibility.Visible;
                gridMicCurrent.Visibility = Visibility.Collapsed;
                tboxMicSelectInstruct.Visibility = Visibility.Visible;
                // Resetting the selection and clearing the items both raise SelectionChanged. This
                // always runs with bUpdateUI raised, so cboxMicSelect_SelectionChanged ignores
                // those events.
                cboxMicSelect.SelectedIndex = -1;
                cboxMicSelect.Items.Clear();
                List<stVIPInputSourceInfo> CTVipInfoList = new List<stVIPInputSourceInfo>();
                if (MalCtrl.GetVIPSourceList(MalcolmControlID.MicEnumVIPSource, CTVipInfoList))
                {
                    cboxMicSelect.IsEnabled = true;
                    for (int i = 0; i < CTVipInfoList.Count; i++)
                    {
                        // The display name is the endpoint name followed by its state text, and
                        // the numeric VIP source is kept as the item tag.
                        string sDeviceID = new string(CTVipInfoList[i].deviceId);
                        string sDeviceName = MalLgcyLib.GetEndpointName(sDeviceID) + MalLgcyLib.GetEndpointIDStateStr(sDeviceID);
                        AddVIPComboBoxItem(cboxMicSelect, sDeviceName, (UInt32)CTVipInfoList[i].source);
                    }

                    uint uiSelectedVIPSource;
                    // Combo index i matches list index i because the items were added in list
                    // order, so the selected source maps straight to SelectedIndex. If the read
                    // fails or no source matches, nothing is selected and the ID stays empty.
                    if (MalCtrl.GetParamInt(MalcolmControlID.MicVIPSourceSelect, out uiSelectedVIPSource))
                    {
                        for (int i = 0; i < CTVipInfoList.Count; i++)
                        {
                            if ((uint)CTVipInfoList[i].source == uiSelectedVIPSource)
                            {
                                string sDeviceID = new string(CTVipInfoList[i].deviceId);
                                // The ID arrives as a fixed-size character array and is cut at the
                                // first NUL character, so a buffer holding ABC followed by NULs
                                // yields ABC. A NUL at position 0, or no NUL at all, leaves the
                                // text unchanged.
                                int iIndex = sDeviceID.IndexOf("\0");
                                if (iIndex > 0)//clean up the DeviceID string
                                    CurrentRecordingEndptID = sDeviceID.Substring(0, iIndex);
                                else
                                    CurrentRecordingEndptID = sDeviceID;

                                cboxMicSelect.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without a source list the combo box is disabled, except in internal test
                    // mode, where it keeps its current state.
                    if (!MalcolmUtil.IsInternalTest())
                        cboxMicSelect.IsEnabled = false;

                }

            }
            else
            {
                tboxMicSelectInstruct.Visibility = Visibility.Collapsed;
                
                // In this mode, with no VIP sources, the endpoint comes from the audio library and
                // the selection instruction text is hidden.
                CurrentRecordingEndptID = AudioLibrary.RecordingEndpointID;
                ShowCurrentRecordingDeviceInfo(CurrentRecordingEndptID);
            }
        }

        /// <summary>
        /// The tag's type tells the selection handler what to do: a UInt32 tag is a VIP source
        /// written to the device control, and a string tag is an endpoint ID passed to
        /// RecordingEndpointChanged.
        /// </summary>
        private void AddVIPComboBoxItem(ComboBox AComboBox, string AContent, object ATag)
        {
            ComboBoxItem tmpCBoxItem = new ComboBoxItem();
            tmpCBoxItem.Content = AContent;
            tmpCBoxItem.Tag = ATag;
            AComboBox.Items.Add(tmpCBoxItem);
        }

        private void ShowCurrentRecordingDeviceInfo(string ARecordingEndpointID)
        {
            List<MalcolmLegacy.CTAUDENDPOINT> EndpointList = new List<MalcolmLegacy.CTAUDENDPOINT>();
            // Lists supported microphones of any manufacturer on the current adapter. With two or
            // more, a selectable list is shown, with endpoint IDs as tags and the current one
            // preselected. With one or none, only a name label is shown, or nothing at all when
            // the ID is empty.
            MalLgcyLib.GetSupportedMicrophoneList(AudioLibrary.AdapterName, MalcolmLegacy.CTAUDMANUFACTURER.CTAUDMANUFACTURER_All, EndpointList);
            if (EndpointList.Count > 1)
            {
                gridMicSelect.Visibility = Visibility.Visible;
                gridMicCurrent.Visibility = Visibility.Collapsed;
                cboxMicSelect.SelectedIndex = -1;
                cboxMicSelect.Items.Clear();
                for (int i = 0; i < EndpointList.Count; i++)
                {
                    string sDeviceID = EndpointList[i].lpwszID;
                    string sDeviceName = EndpointList[i].lpwszDesc;
                    AddVIPComboBoxItem(cboxMicSelect, sDeviceName, sDeviceID);
                    if (sDeviceID == ARecordingEndpointID)
                        cboxMicSelect.SelectedIndex = i;
                }
            }
            else
            {
                gridMicSelect.Visibility = Visibility.Collapsed;
                if (ARecordingEndpointID != "")
                {
                    gridMicCurrent.Visibility = Visibility.Visible;
                    lblMicCurrentName.Content = MalLgcyLib.GetEndpointName(ARecordingEndpointID);
                }
                else
                {
                    gridMicCurrent.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        /// <summary>
        /// event cboxMicSelect Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxMicSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes caused by rebuilding the list during a refresh; only user
            // choices with an index inside the item range go any further.
            if (bUpdateUI)
                return;

            int iIndex = cboxMicSelect.SelectedIndex;

            if ((iIndex >= 0) && (iIndex < cboxMicSelect.Items.Count))
            {
                if ((cboxMicSelect.Items[iIndex] as ComboBoxItem).Tag is UInt32)
                {
                    MalCtrl.SetParamInt(MalcolmControlID.MicVIPSourceSelect, (UInt32)(cboxMicSelect.Items[iIndex] as ComboBoxItem).Tag);
                }
                else if ((cboxMicSelect.Items[iIndex] as ComboBoxItem).Tag is string)
                {
                    SelectRecordingEndpoint((cboxMicSelect.Items[iIndex] as ComboBoxItem).Tag as string);
                }
            }
        }

        /// <summary>
        /// a method to select the line microphone recording endpoint
        /// </summary>
        /// <param name="ARecEndpointID"></param>
        private void SelectRecordingEndpoint(string ARecEndpointID)
        {
            // The page does not switch endpoints itself. It raises the delegate passed to the
            // constructor and does nothing when none was supplied.
            if (RecordingEndpointChanged != null)
                RecordingEndpointChanged(ARecEndpointID);

        }


        /// <summary>
        /// event cboxMicVoiceFX Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxMicVoiceFX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If combobox is showing the selected preset (and is not in drop down mode) the selected index is -1
            // so disable the remove button otherwise enable it if the selected item is a custom preset
            if (cboxMicVoiceFX.SelectedIndex >= 0
                && (cboxMicVoiceFX.SelectedItem is ComboBoxItem))
            {
                // Custom presets are recognized by the text color returned from
                // MalcolmUtil.GetCustomPresetTextColor, so only those enable the delete button.
                btnMicVoiceFXDelete.IsEnabled = ((cboxMicVoiceFX.SelectedItem as ComboBoxItem).Foreground == MalcolmUtil.GetCustomPresetTextColor());
            }
            else
                btnMicVoiceFXDelete.IsEnabled = false;

            // Button states are updated before the bUpdateUI check, so they also follow selections
            // made during a refresh.
            btnMicVoiceFXAdv.IsEnabled = ((cboxMicVoiceFX.SelectedIndex == -1) && (bool)(ckboxMicVoiceFX.IsChecked));

            if (bUpdateUI)
                return;
            try
            {
                // The item's Tag holds the preset index as an int. Any exception, for example from
                // a null SelectedItem or a Tag of another type, is swallowed, and no preset is
                // applied.
                ComboBoxItem item = (ComboBoxItem)cboxMicVoiceFX.SelectedItem;
                int index = (int)item.Tag;
                MalCtrl.SetActivePreset(MalcolmControlID.MicVoiceFXActivePreset, (UInt32)index);
            }
            catch
            {
            }
        }

        /// <summary>
        /// event cboxMicEQ Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxMicEQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If combobox is showing the selected preset (and is not in drop down mode) the selected index is -1
            // so disable the remove button otherwise enable is if the selected item is a custom preset
            if (cboxMicEQ.SelectedIndex >= 0
                && (cboxMicEQ.SelectedItem is ComboBoxItem))
            {
                // Applies the same rules as the Voice FX list to the EQ presets and their delete
                // and advanced buttons.
                btnMicEQDelete.IsEnabled = ((cboxMicEQ.SelectedItem as ComboBoxItem).Foreground == MalcolmUtil.GetCustomPresetTextColor());
            }
            else
                btnMicEQDelete.IsEnabled = false;

            btnMicEQAdv.IsEnabled = ((cboxMicEQ.SelectedIndex == -1) && (bool)(ckboxMicEQ.IsChecked));

            if (bUpdateUI)
                return;
            try
            {
                ComboBoxItem item = (ComboBoxItem)cboxMicEQ.SelectedItem;
                int index = (int)item.Tag;
                MalCtrl.SetActivePreset(MalcolmControlID.MicEQActivePreset, (UInt32)index);
            }
            catch
            {
            }
        }

        /// <summary>
        /// event ckboxMicNoiseReduct Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicNoiseReduct_CheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Click handlers like this one write the checkbox state straight to the device and are
            // not guarded by bUpdateUI.
            MalCtrl.SetParamBool(MalcolmControlID.MicNoiseEnable, (bool)ckboxMicNoiseReduct.IsChecked);
        }

        /// <summary>
        /// event sldrMicNoiseReduct Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicNoiseReduct_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            MalCtrl.SetParamDouble(MalcolmControlID.MicNoiseLevel, sldrMicNoiseReduct.Value);
        }

        /// <summary>
        /// event ckboxMicEchoCancel Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicEchoCancel_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicEchoEnable, (bool)ckboxMicEchoCancel.IsChecked);
        }

        /// <summary>
        /// event ckboxMicVoiceFcs Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicVoiceFcs_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicVoiceFcsEnable, (bool)ckboxMicVoiceFcs.IsChecked);
        }

        /// <summary>
        /// event ckboxMicSmrtVol Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicSmrtVol_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicSmrtVolEnable, (bool)ckboxMicSmrtVol.IsChecked);
        }

        /// <summary>
        /// event sldrMicSmrtVol Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicSmrtVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            MalCtrl.SetParamDouble(MalcolmControlID.MicSmrtVolValue, sldrMicSmrtVol.Value);
        }

        /// <summary>
        /// event ckboxMicVoiceFX Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicVoiceFX_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicVoiceFXEnable, (bool)ckboxMicVoiceFX.IsChecked);
        }

        /// <summary>
        /// event ckboxMicEQ Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicEQ_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicEQEnable, (bool)ckboxMicEQ.IsChecked);
            // Advanced follows the EQ switch immediately, using the same rule as UpdateMicEQ.
            btnMicEQAdv.IsEnabled = ((cboxMicEQ.SelectedIndex == -1) && (bool)(ckboxMicEQ.IsChecked));
        }

        /// <summary>
        /// a method to test the microphone volume
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicTest_Click(object sender, RoutedEventArgs e)
        {
            // The Test button toggles: a running test is stopped, and a new test starts only when
            // a recording endpoint is known.
            if (bIsInputMonitoring)
            {
                StartStopInputMonitoring(false);
            }
            else if (CurrentRecordingEndptID != "")
            {
                StartStopInputMonitoring(true);
            }

        }

        /// <summary>
        /// a method to start(test) or stop the microphone volum
        /// </summary>
        /// <param name="AStart"></param>
        private void StartStopInputMonitoring(bool AStart)
        {
            if (AStart)
            {
                // With dual-endpoint support the test plays to the active playback endpoint;
                // otherwise it plays to the library's playback endpoint. Effects are switched off
                // before monitoring starts.
                string sPlaybackDeviceID = ProductInfo.SupportDualEndpoint() ? AudioLibrary.ActivePlaybackEndpointID : AudioLibrary.PlaybackEndpointID;
                TurnOffEffectForMicrophoneTest(true);

                // Headset products monitor at a level of 0.5 and other products at 1.0. If
                // starting fails, the effects that were just switched off are restored at once,
                // and the button label stays unchanged.
                if (AudioLibrary.StartMonitorAudioInputEndpoint(sPlaybackDeviceID, CurrentRecordingEndptID, ProductInfo.IsHeadsetProduct() ? 0.5f : 1.0f))
                {
                    bIsInputMonitoring = true;
                    btnMicTest.Content = MalcolmUtil.GetResourceString("resStrStop");
                }
                else
                {//restore to the original state if StartMonitorAudioInputEndpoint failed
                    TurnOffEffectForMicrophoneTest(false);
                }
            }
            else
            {
                // Stopping clears the flag, stops playback and resets the label, and only then
                // restores the effects recorded at test start.
                bIsInputMonitoring = false;
                AudioLibrary.StopMonitorAudioInputEndpoint();
                btnMicTest.Content = MalcolmUtil.GetResourceString("resStrTest");
                TurnOffEffectForMicrophoneTest(false);
            }
        }

        /// <summary>
        /// Turn off all effects to do the accurate microphone volume test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TurnOffEffectForMicrophoneTest(bool AMicTestStart)
        {
            //Temp Turn off SBX
            TempTurnOffSBXForMicrophoneTest(AMicTestStart);

            //Temp Turn off AEC
            TempTurnOffAECForMicrophoneTest(AMicTestStart);

            //Turn off Input Monitoring
            TempTurnOffInputMonitoring(AMicTestStart);
        }

        /// <summary>
        /// Turn off SBX for mic test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TempTurnOffSBXForMicrophoneTest(bool AMicTestStart)
        {
            // Applies only when the product asks for SBX to be off during the test and the device
            // has an SBX switch. For example, if SBX is on when the test starts, IsSBXEnable
            // becomes true and SBX is switched off; when the test stops, SBX is switched back on
            // and the flag is cleared. Start and stop calls must come in pairs, since a second
            // start would record the already-off state.
            if (!ProductInfo.CheckMicTestTurnOffSBX())
                return;
            if (!MalCtrl.HasMalcolmControlID(MalcolmControlID.SBXMasterOnOff))
                return;
            if (AMicTestStart)
            {
                try
                {
                    bool bIsSBX;
                    if (MalCtrl.GetParamBool(MalcolmControlID.SBXMasterOnOff, out bIsSBX))
                    {
                        IsSBXEnable = bIsSBX;
                        if (IsSBXEnable)
                        {
                            MalCtrl.SetParamBool(MalcolmControlID.SBXMasterOnOff, false);
                        }
                    }
                    else
                        IsSBXEnable = false;
                }
                catch
                {
                    // A failed read or an exception counts as SBX being off, so nothing is
                    // restored later.
                    IsSBXEnable = false;
                }
            }
            else
            {
                if (IsSBXEnable)
                {
                    IsSBXEnable = false;
                    try
                    {
                        MalCtrl.SetParamBool(MalcolmControlID.SBXMasterOnOff, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Turn off AEC for mic test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TempTurnOffAECForMicrophoneTest(bool AMicTestStart)
        {
            // Follows the same pattern as SBX for MicEchoEnable, gated by a hardware-specific
            // product check; IsAECEnable is the only record of what to restore.
            if (!ProductInfo.CheckMicTestTurnOffAEC(AudioLibrary.HardwareID))
                return;
            if (AMicTestStart)
            {
                try
                {
                    bool bIsAECEnable;
                    if (MalCtrl.GetParamBool(MalcolmControlID.MicEchoEnable, out bIsAECEnable))
                    {
                        IsAECEnable = bIsAECEnable;
                        if (IsAECEnable)
                        {
                            MalCtrl.SetParamBool(MalcolmControlID.MicEchoEnable, false);
                        }
                    }
                    else
                        IsAECEnable = false;
                }
                catch
                {
                    IsAECEnable = false;
                }
            }
            else
            {
                if (IsAECEnable)
                {
                    IsAECEnable = false;
                    try
                    {
                        MalCtrl.SetParamBool(MalcolmControlID.MicEchoEnable, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Turn off all input monitors for mic test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TempTurnOffInputMonitoring(bool AMicTestStart)
        {
            // The three monitoring paths are checked independently, so each one that was active is
            // silenced and later restored on its own.
            TurnOffHardwareInputMonitoring(AMicTestStart);
            TurnOffSoftwareInputMonitoring(AMicTestStart);
            TurnOffProprietryInputMonitoring(AMicTestStart);
        }

        /// <summary>
        /// Turn off hardware input monitoring for mic test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TurnOffHardwareInputMonitoring(bool AMicTestStart)
        {
            // A fresh GUID is used as the event context here instead of guidHWInputMonitoring, so
            // the monitoring callback does not filter out these mute changes and the mute checkbox
            // can follow the test.
            Guid guidMuteNotification = Guid.NewGuid();
            if (AMicTestStart)
            {
                //check hardware input monitoring
                if (HWInputMonitoringMuteHandle != IntPtr.Zero)
                {
                    Util.PrintDebug("Check hardware input monitoring");
                    bool bMute = false;
                    if (MalcolmLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, ref bMute) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        // Monitoring counts as enabled when the output is unmuted, and only in
                        // that case is it muted now and unmuted again at test stop.
                        IsHWInputMonitoringEnable = !bMute;
                        if (IsHWInputMonitoringEnable)
                            MalcolmLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, true, ref guidMuteNotification);
                    }
                    else
                        IsHWInputMonitoringEnable = false;
                }
                else
                    IsHWInputMonitoringEnable = false;
            }
            else
            {
                if (HWInputMonitoringMuteHandle != IntPtr.Zero)
                {
                    if (IsHWInputMonitoringEnable)
                    {
                        IsHWInputMonitoringEnable = false;
                        MalcolmLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, false, ref guidMuteNotification);
                    }
                }
            }
        }

        /// <summary>
        /// Turn off software input monitoring for mic test
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TurnOffSoftwareInputMonitoring(bool AMicTestStart)
        {
            // Runs only on products that support software input monitoring. If global monitoring
            // from the current recording endpoint to the playback endpoint is running, it is
            // stopped and its encoder GUID is kept; stopping the test restarts it with that GUID
            // and the default flag.
            if (!ProductInfo.SupportSoftwareInputMonitoring())
                return;
            if (AMicTestStart)
            {
                //check software global input monitoring
                if (MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID, out SWInputMonitoringEncoderGuidStr))
                {
                    Util.PrintDebug("Check software global input monitoring");
                    IsSWInputMonitoringEnable = true;
                    if (IsSWInputMonitoringEnable)
                        MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID);
                }
                else
                    IsSWInputMonitoringEnable = false;
            }
            else
            {
                //restore software global input monitoring
                if (IsSWInputMonitoringEnable)
                {
                    IsSWInputMonitoringEnable = false;
                    MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(CurrentRecordingEndptID, AudioLibrary.PlaybackEndpointID, SWInputMonitoringEncoderGuidStr, MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default);
                }
            }
        }

        /// <summary>
        /// Turn off proprietry input monitoring for mic test
        /// this mainly is for SB1550 product
        /// </summary>
        /// <param name="AMicTestStart"></param>
        private void TurnOffProprietryInputMonitoring(bool AMicTestStart)
        {
            if (AMicTestStart)
            {
                // The support check supplies the control ID for this endpoint. A read value of 1
                // means monitoring is on, so 0 is written now and 1 is written back when the test
                // stops; any other value is left alone.
                if (MalcolmUtil.CheckIfSoundcoreProprietryInputMonitoringSupported(CurrentRecordingEndptID, ref ProprietryInputMonitorID))
                {
                    Util.PrintDebug("Check proprietry input monitoring");
                    uint uiData;
                    if (MalCtrl.GetParamInt(ProprietryInputMonitorID, out uiData))
                    {
                        IsProprietryInputMonitoringEnable = (uiData == 1);
                        if (IsProprietryInputMonitoringEnable)
                        {
                            MalCtrl.SetParamInt(ProprietryInputMonitorID, 0);
                        }
                    }
                    else
                        IsProprietryInputMonitoringEnable = false;
                }
                else
                    IsProprietryInputMonitoringEnable = false;
            }
            else
            {
                if (IsProprietryInputMonitoringEnable)
                {
                    IsProprietryInputMonitoringEnable = false;
                    if (ProprietryInputMonitorID != MalcolmControlID.Invalid)
                        MalCtrl.SetParamInt(ProprietryInputMonitorID, 1);
                }
            }
        }

        private void btnMicEQDelete_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation, showing the preset name currently in the combo box. For
            // example, the third list entry, with SelectedIndex 2, removes preset 3. After a
            // successful removal, the list and the active preset are reloaded.
            if (MessageBox.Show(string.Format(MalcolmUtil.GetResourceString("resStrAreYouSure"), cboxMicEQ.Text), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                bool bRemovePreset = MalCtrl.RemovePreset(MalcolmControlID.MicEQRemovePreset, cboxMicEQ.SelectedIndex + 1); //cboxMicEQ includes the default entry which is not part of the deletable presets list
                if (bRemovePreset)
                {
                    // always initialize presets because user could have added or deleted presets
                    if (MalcolmUtil.InitializeMicEQPresetComboBox(cboxMicEQ, MalcolmControlID.MicEQEnumPreset))
                    {
                        MalcolmUtil.GetCurrentMicEQPreset(cboxMicEQ, MalcolmControlID.MicEQActivePreset);
                    }
                }
            }
        }

        /// <summary>
        /// event sldrMicVFWedgeAngle Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicVFWedgeAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            MalCtrl.SetParamDouble(MalcolmControlID.MicVoiceFcsValue, sldrMicVFWedgeAngle.Value);
        }

        /// <summary>
        /// event btnMicEQAdv Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicEqAdv_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMicPower_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicMasterOnOff, (bool)btnMicPower.IsChecked);
        }

        #region Microphone Level Control

        /// <summary>
        /// Audio-library handles for the master volume, boost and AGC registrations on the current
        /// endpoint; zero means not registered.
        /// </summary>
        private IntPtr MicMasterVolumeHandle = IntPtr.Zero;
        private IntPtr MicBoostChangeHandle = IntPtr.Zero;
        private IntPtr MicAGCChangeHandle = IntPtr.Zero;
        /// <summary>
        /// Callback delegates created in the constructor and kept here, so the same instances are
        /// passed to every registration. MicControlChangeCallbackProc is shared by boost and AGC.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERVOLUMEPROC MicMasterVolumeCallbackProc;
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC MicControlChangeCallbackProc;

        /// <summary>
        /// event sldrMicVolume Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            // The slider writes straight to the current endpoint. When the library reports the
            // change back, the queued update runs with bUpdateUI set and does not write again.
            AudioLibrary.SetMasterVolumeLevel(CurrentRecordingEndptID, (float)sldrMicVolume.Value);
        }

        /// <summary>
        /// event btnMicVolumeMute Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicVolumeMute_Click(object sender, RoutedEventArgs e)
        {
            AudioLibrary.SetMasterVolumeMute(CurrentRecordingEndptID, (bool)btnMicVolumeMute.IsChecked);
        }

        /// <summary>
        /// event btnMicMonitoringMute Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicMonitoringMute_Click(object sender, RoutedEventArgs e)
        {
            // Passes guidHWInputMonitoring as the context, so the callback skips the resulting
            // notification. With no open mute handle, the click has no effect.
            if (HWInputMonitoringMuteHandle != IntPtr.Zero)
                MalcolmLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringMuteHandle, (bool)btnMicMonitoringMute.IsChecked, ref guidHWInputMonitoring);
        }

        /// <summary>
        /// event sldrMicMonitoring Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicMonitoring_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            if (HWInputMonitoringVolumeHandle != IntPtr.Zero)
            {
                // Uses the same context GUID as the mute button, so the page does not reload the
                // value it has just written.
                MalcolmLegacy.CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(HWInputMonitoringVolumeHandle, true, (float)sldrMicMonitoring.Value, ref guidHWInputMonitoring);
            }
        }

        /// <summary>
        /// event btnMicSetDefault Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicSetDefault_Click(object sender, RoutedEventArgs e)
        {
            // Only a known endpoint can be made the Windows default; the button's enabled state
            // additionally requires the endpoint to be active.
            if (CurrentRecordingEndptID != "")
                MalLgcyLib.SetWindowDefaultEndpointID(CurrentRecordingEndptID);
        }

        #endregion

        #region Mic Boost Control
        /// <summary>
        /// event sldrMicBoost Value Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sldrMicBoost_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            // The boost slider has two back ends: the device-control MicrophoneBoost value when it
            // is available, and otherwise the audio library's boost handle.
            if (bUseSoundCoreMicBoost)
                MalCtrl.SetParamDouble(MalcolmControlID.MicrophoneBoost, sldrMicBoost.Value);
            else
                AudioLibrary.SetMicBoostValue(MicBoostChangeHandle, (float)sldrMicBoost.Value);
        }

        /// <summary>
        /// a method to update the microphone boost UI
        /// </summary>
        private void UpdateMicBoostControls()
        {
            // Drops the old library registration, then prefers the device-control boost. Without
            // it, the library boost is registered for the current endpoint: on success its range
            // and value are loaded, and on failure the row is hidden, except in internal test
            // mode.
            UnregisterMicBoostCallback();
            if (InitializeSoundCoreMicBoost())
                UpdateSoundCoreMicBoost();
            else
            {
                if (AudioLibrary.RegisterMicBoostCallback(CurrentRecordingEndptID, MicControlChangeCallbackProc, ref MicBoostChangeHandle))
                {
                    gridMicBoost.Visibility = Visibility.Visible;
                    UpdateMicBoostInfo();
                    UpdateMicBoostValue();
                }
                else if (!MalcolmUtil.IsInternalTest())
                {
                    gridMicBoost.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// a method to unregister the microphone boost control change call back
        /// </summary>
        private void UnregisterMicBoostCallback()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                if (AudioLibrary.UnregisterMicBoostCallback(MicBoostChangeHandle))
                    MicBoostChangeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// a method to update the microphone boost range of the slider
        /// </summary>
        private void UpdateMicBoostInfo()
        {
            // Applies the library's range to the slider; for example, a minimum of 0, maximum of
            // 30 and step of 10 give a slider from 0 to 30 that moves in steps of 10. A failed
            // query leaves the previous range in place.
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                float flMin = 0.0f;
                float flMax = 0.0f;
                float flStep = 0.0f;
                if (AudioLibrary.GetMicBoostInfo(MicBoostChangeHandle, ref flMin, ref flMax, ref flStep))
                {
                    sldrMicBoost.MinValue = flMin;
                    sldrMicBoost.MaxValue = flMax;
                    sldrMicBoost.StepSize = flStep;
                    sldrMicBoost.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// a method to update microphone boost value
        /// </summary>
        private void UpdateMicBoostValue()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                sldrMicBoost.Value = AudioLibrary.GetMicBoostValue(MicBoostChangeHandle);
            }
        }

        /// <summary>
        /// a callback method to receive microphone boost and AGC change notification from audio library
        /// </summary>
        /// <param name="pCTRegisterControlChangeProcData"></param>
        /// <param name="lparamUserData"></param>
        /// <returns></returns>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMicControlChangeCallback(IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            // Shared by the boost and AGC registrations. It ignores other endpoints and, by
            // control subtype, queues the boost handler for the volume subtype or the AGC handler
            // for the automatic gain control subtype on the UI thread. Any other subtype is
            // ignored.
            MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA micCtrlDataInfo = new MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            micCtrlDataInfo = (MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)System.Runtime.InteropServices.Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if (micCtrlDataInfo.lpcwszAudEndpointID == CurrentRecordingEndptID)
            {
                if (micCtrlDataInfo.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint)
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicBoostControlChangeCallbackFunction(HandleMicBoostControlChangeCallback));
                else if (micCtrlDataInfo.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint)
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new MicAGCControlChangeCallbackFunction(HandleMicAGCControlChangeCallback));
            }
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// a delegate that is called to handle update UI
        /// </summary>
        private delegate void MicBoostControlChangeCallbackFunction();
        /// <summary>
        /// a method to handle the mic boost control change call back
        /// </summary>
        private void HandleMicBoostControlChangeCallback()
        {
            // Reloads the boost value from the library with bUpdateUI raised, so the ValueChanged
            // handler does not send it back.
            bUpdateUI = true;
            UpdateMicBoostValue();
            bUpdateUI = false;
        }

        /// <summary>
        /// a method to update a microphone AGC UI
        /// </summary>
        private void UpdateMicAGCControls()
        {
            // AGC is offered only when no boost row is shown, which depends on
            // UpdateMicBoostControls having already run for the same endpoint.
            UnregisterMicAGCCallback();
            if (gridMicBoost.Visibility == Visibility.Visible)
                gridMicAGC.Visibility = Visibility.Collapsed;
            else
            {
                if (AudioLibrary.RegisterMicAGCCallback(CurrentRecordingEndptID, MicControlChangeCallbackProc, ref MicAGCChangeHandle))
                {
                    gridMicAGC.Visibility = Visibility.Visible;
                    UpdateMicAGCValue();
                }
                else
                    gridMicAGC.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// a method to unregister the microphone AGC control change call back
        /// </summary>
        private void UnregisterMicAGCCallback()
        {
            if (MicAGCChangeHandle != IntPtr.Zero)
            {
                if (AudioLibrary.UnregisterMicAGCCallback(MicAGCChangeHandle))
                    MicAGCChangeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// a method to update microphone AGC value
        /// </summary>
        private void UpdateMicAGCValue()
        {
            if (MicAGCChangeHandle != IntPtr.Zero)
            {
                ckboxMicAGC.IsChecked = AudioLibrary.GetMicAGCState(MicAGCChangeHandle);
            }
        }

        /// <summary>
        /// a delegate that is called to handle update UI
        /// </summary>
        private delegate void MicAGCControlChangeCallbackFunction();
        /// <summary>
        /// a method to handle the microphone AGC change call back
        /// </summary>
        private void HandleMicAGCControlChangeCallback()
        {
            bUpdateUI = true;
            UpdateMicAGCValue();
            bUpdateUI = false;
        }

        /// <summary>
        /// event ckboxMicAGC Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckboxMicAGC_Click(object sender, RoutedEventArgs e)
        {
            // Writes through the AGC handle. The checkbox is visible only when that handle was
            // registered successfully.
            AudioLibrary.SetMicAGCValue(MicAGCChangeHandle, (bool)ckboxMicAGC.IsChecked);
        }

        #endregion

        #region Incoming Call
        /// <summary>
        /// event btnMicInputDevice Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMicInputDevice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                    // The dialog returns the chosen index for MixerMultiplexInput. The device
                    // control is written only when the dialog reports a choice, and any exception
                    // is swallowed.
                    uint uiIndex;
                    RetaskDialog wnd = new RetaskDialog();
                    wnd.Owner = System.Windows.Application.Current.MainWindow;
                    if (wnd.ShowGetRestaskID(MalCtrl, out uiIndex))
                    {
                        MalCtrl.SetParamInt(MalcolmControlID.MixerMultiplexInput, uiIndex);
                    }
            }
            catch
            {

            }
        }
        #endregion

        #region CV Info Dialogs

        /// <summary>
        /// hook event method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CVInfoClick(Object sender, RoutedEventArgs e)
        {
            // Maps the clicked info button to a dialog section, and an unknown sender opens
            // nothing. The paired buttons in the full and display-only rows open the same section.
            if (bUpdateUI)
                return;

            CVInfoDialog.CVInfoIndex Index;
            if (sender == btnMicFXInfo)
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_FX;
            else if (sender == btnMicSmrtVolInfo)
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_SmartVolume;
            else if (sender == btnMicNoiseReductInfo)
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_NoiseReduction;
            else if ((sender == btnMicEchoCancelInfo) || (sender == btnMicFeatureAECInfo))
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_AEC;
            else if ((sender == btnMicFocusInfo) || (sender == btnMicFeatureFocusInfo))
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_Focus;
            else if (sender == btnMicFeatureLineNoiseReductionInfo)
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_IncomingCall;
            else if (sender == btnMicFeatureANCInfo)
                Index = CVInfoDialog.CVInfoIndex.CVInfoIndex_ANC;
            else
                return;

            // Builds a bit mask of the feature rows currently shown and passes it to the dialog;
            // for example, with only the Voice FX and echo rows visible, it holds CVInfoStatus_FX
            // combined with CVInfoStatus_AEC.
            int Status = 0;
            if (gridMicVoiceFX.Visibility == Visibility.Visible)
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_FX;
            if (gridMicSmrtVol.Visibility == Visibility.Visible)
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_SmrtVol;
            if (gridMicNoiseReduct.Visibility == Visibility.Visible)
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_NoiseReduct;
            if ((gridMicEchoCancel.Visibility == Visibility.Visible) || (gridMicFeatureAEC.Visibility == Visibility.Visible))
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_AEC;
            if ((gridMicFocus.Visibility == Visibility.Visible) || (gridMicFeatureFocus.Visibility == Visibility.Visible))
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_Focus;
            if (gridMicFeatureLineNoiseReduction.Visibility == Visibility.Visible)
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_IncomingCall;
            if(gridMicFeatureANC.Visibility == Visibility.Visible)
                Status |= (int)CVInfoDialog.CVInfoStatus.CVInfoStatus_ANC;

            try
            {
                CVInfoDialog wnd = new CVInfoDialog();
                // Translating within the same window leaves the page position unchanged, so adding
                // the window's Left and Top places the dialog's top-left corner at the page origin
                // on screen.
                Point SrcPoint = Application.Current.MainWindow.TranslatePoint(WindowUtil.GetPagePosition(), Application.Current.MainWindow);
                SrcPoint.X += Application.Current.MainWindow.Left;
                SrcPoint.Y += Application.Current.MainWindow.Top;
                wnd.Owner = Application.Current.MainWindow;
                wnd.Left = SrcPoint.X;
                wnd.Top = SrcPoint.Y;
                wnd.ShowDialogWithInfo(Index, Status);
            }
            catch
            { }
        }

        #endregion

        private void btnMicProfileReset_Click(object sender, RoutedEventArgs e)
        {
            if (HWProfileMgr != null)
            {
                // Reset is disabled while it runs. Its argument is true when the Save button is
                // both visible and enabled, that is, when the current profile is customizable and
                // modified and is not auto-saved.
                btnMicProfileReset.IsEnabled = false;
                HWProfileMgr.ResetCurrentHWProfile((btnMicProfileSave.Visibility == Visibility.Visible && btnMicProfileSave.IsEnabled));
                btnMicProfileReset.IsEnabled = true;
            }
        }

        private void btnMicProfileSave_Click(object sender, RoutedEventArgs e)
        {
            if (HWProfileMgr != null)
            {
                HWProfileMgr.SaveCurrentHWProfile();
            }
        }

        private void btnMicProfileClose_Click(object sender, RoutedEventArgs e)
        {
            // Leaving the profile view is left to the page-change handler supplied in the
            // constructor; without a profile manager, that handler is never assigned.
            if (HWProfilePageChangeHandler != null)
                HWProfilePageChangeHandler();
        }
    }
}
