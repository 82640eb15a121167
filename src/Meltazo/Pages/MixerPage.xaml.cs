/*
 * Drives a WPF page that shows one mixer slider per audio endpoint, split into a playback panel
 * and a recording panel, plus a floating settings panel for whichever slider is current. The
 * settings panel covers channel balance, microphone boost, AGC, listen-to-device and the recording
 * input selector. CTAudioMixerMgr builds the slider list, while device, volume and control-change
 * callbacks arrive off the UI thread and are re-posted through the Dispatcher before they touch
 * any control. Changes that arrive while the page is hidden are recorded in notify flags and
 * replayed by the Loaded handler; bFirstLaunch defers all work until the first InitializePage. The
 * bUpdateUI flag is raised whenever code writes device values into sliders, so the value-changed
 * handlers do not write those values back to the device.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MixerPage.xaml
    /// </summary>
    public partial class MixerPage : MalcolmPage
    {
        /// <summary>
        /// Source of integer parameters such as the speaker configuration and the SoundCore
        /// monitoring toggles, and of the current playback SoundCoreObject used by the recording
        /// input selector.
        /// </summary>
        private MalcolmControl      MalCtrl         = null;
        /// <summary>
        /// Supplies the adapter name, hardware ID, playback endpoint IDs and the mic boost/AGC
        /// registration calls; it is also handed to the mixer manager.
        /// </summary>
        private CTAudioLibrary      AudioLibrary    = null;
        /// <summary>
        /// Owns the mixer sliders and their volume and monitoring callbacks; created in the
        /// constructor and asked to release its callbacks in UnloadPage.
        /// </summary>
        private CTAudioMixerMgr     AudioMixerMgr   = null;

        /// <summary>
        /// True until InitializePage has run for the current device state. While it is set, feature
        /// and device notifications are ignored, because the next Loaded event rebuilds everything
        /// from scratch.
        /// </summary>
        private bool bFirstLaunch = true;

        /// <summary>
        /// Holding the callback delegates in fields keeps the same instances referenced for as long
        /// as they stay registered, so they cannot be garbage-collected while a caller still holds
        /// them.
        /// </summary>
        private AudioLibAVolumeCallbackHandle           AudLibVolumeCallback            = null;
        private AudioLibDeviceNotifyCallbackHandle      AudLibDeviceNotifyCallback      = null;
        /// <summary>
        /// One procedure serves both the mic boost and the AGC registrations;
        /// OnMicControlChangeCallback tells them apart by the part subtype in the callback data.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC                MicControlChangeCallbackProc    = null;
        /// <summary>
        /// Handed to CTAudioMixerMgr at construction for its monitoring controls.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC                MonitoringControlChangeCallbackProc    = null;
        /// <summary>
        /// Registered lazily, only once some slider uses software input monitoring.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC              AudioEndpointMonitoringChangeCallbackProc   = null;

        /// <summary>
        /// Re-entrancy guard. It is set while code writes device state into sliders, so the
        /// ValueChanged handlers return early instead of sending the same value back to the device.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// The slider whose settings are shown. It is null when no slider is selected or when the
        /// recording input selector is shown instead.
        /// </summary>
        private CTMixerControl CurrentMixerControl  = null;
        /// <summary>
        /// Channel count last applied to the balance sliders; UpdateMixerBalanceControls compares
        /// against it to skip redundant refreshes. It stays 0 when the current slider is a
        /// monitoring control.
        /// </summary>
        private int     LastChannelCount            = 0;

        /// <summary>
        /// Native registration handles, where IntPtr.Zero means not registered. Each unregister
        /// helper resets its handle only when the native call succeeds, so a failed release is
        /// tried again on the next call.
        /// </summary>
        private IntPtr  MicBoostChangeHandle            = IntPtr.Zero;
        private IntPtr  MicAGCChangeHandle              = IntPtr.Zero;
        private IntPtr  OutputVolumeOfAudioInputEndpointChangeHandle   = IntPtr.Zero;
        private IntPtr  OutputMuteOfAudioInputEndpointChangeHandle   = IntPtr.Zero;
        /// <summary>
        /// Open handles behind the listen-to-device volume slider and checkbox; closed by
        /// UnregisterOutputVolumeOfAudioInputEndpointHandle.
        /// </summary>
        private IntPtr  MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle   = IntPtr.Zero;
        private IntPtr  MuteForTheOutputVolumeOfAudioInputEndpointHandle   = IntPtr.Zero;
        private IntPtr  AudioEndpointMonitoringChangeHandle         = IntPtr.Zero;

        /// <summary>
        /// SoundCore object used for mic boost on hardware that supports it.
        /// InitializeMixerSettingsSoundcoreObject creates one per selection, and the previous one
        /// is released first.
        /// </summary>
        private SoundCoreObject CurrentSndCoreObject    = null;

        /// <summary>
        /// Chooses which back end the mic boost slider talks to: the SoundCore object when true,
        /// the audio library handle otherwise.
        /// </summary>
        private bool    bUseSoundCoreMicBoost           = false;

        /// <summary>
        /// Endpoint whose channel volumes the balance sliders show and write. It is empty when
        /// balance is hidden, or when the sliders drive a monitoring control through its handle
        /// instead.
        /// </summary>
        private string  SelectedMixerBalanceEndpointID      = "";
        /// <summary>
        /// Adapter name recorded at the last InitializeMixerControls; InitializePage compares
        /// against it to decide whether the section selectors need reconfiguring.
        /// </summary>
        private string  CurrentAdapterName                  = "";

        /// <summary>
        /// Per-page GUID created in the constructor. It is handed to the mixer manager and passed
        /// as the context for listen-to-device writes.
        /// </summary>
        private Guid    guidMixerSlider = Guid.Empty;

    /// <summary>
    /// Set by ResetDeviceInfo to force ConfigureSelectionControls on the next InitializePage, even
    /// when the adapter name has not changed.
    /// </summary>
    private bool bAdapterHasChanged = false;

    /// <summary>
    /// Deferred-work flags: each records a change that arrived while the page could not update, so
    /// MixerPg_Loaded can replay it. InitializePage clears all three because its full rebuild
    /// already covers them.
    /// </summary>
    private bool ChannelChangeNotify    = false;
    private bool MixerChangedNotify = false;
    private bool InputDeviceChangeNotify = false;
    /// <summary>
    /// True when the speaker configuration matches the single value for which the side left/right
    /// balance sliders mirror the rear pair.
    /// </summary>
    private bool bPseudo71 = false;

        /// <summary>
        /// Signature used to post SoundCore callbacks to the UI thread together with the control ID
        /// that changed.
        /// </summary>
        public delegate void SoundCoreObjectCallbackFunction( MalcolmControlID AID );
        #region MixerPage base functionality

        /// <summary>
        /// The order of setup matters: the monitoring delegate and the page GUID must exist before
        /// CTAudioMixerMgr is created with them. The settings panel starts collapsed until a slider
        /// is selected. The device-notify callback is registered here, so notifications can arrive
        /// before the first load; bFirstLaunch turns them into no-ops until then.
        /// </summary>
        public MixerPage( MalcolmControl ACtrl, CTAudioLibrary AudioLib )
        {
            InitializeComponent();

            gridMixerSettings.Visibility = Visibility.Collapsed;

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;

            guidMixerSlider = Guid.NewGuid();

            AudLibVolumeCallback = new AudioLibAVolumeCallbackHandle( OnAudLibMasterVolumeCallback );
            MicControlChangeCallbackProc = new MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC( OnMicControlChangeCallback );
            MonitoringControlChangeCallbackProc = new MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC( OnMonitoringControlChangeCallback );

            AudioMixerMgr = new CTAudioMixerMgr( AudioLibrary, MonitoringControlChangeCallbackProc, guidMixerSlider );
            AudioMixerMgr.RegisterAudioMixerVolumeCallback( AudLibVolumeCallback );

            AudLibDeviceNotifyCallback = new AudioLibDeviceNotifyCallbackHandle( OnAudLibDeviceNotifyCallback );
            AudioLibrary.RegisterDeviceNotifyCallback(AudLibDeviceNotifyCallback);
            AudioEndpointMonitoringChangeCallbackProc = new MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(
                OnAudioEndpointMonitoringChangeCallback);
        }

        /// <summary>
        /// Called when device state should be re-read. On a loaded page with AUpdateNow the page
        /// rebuilds at once. Otherwise bFirstLaunch is raised, so the next Loaded event does a full
        /// rebuild and skips replaying the notify flags.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow && this.IsLoaded)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

    /// <summary>
    /// Only flags the change; the work happens in the next InitializePage.
    /// </summary>
    public override void ResetDeviceInfo()
    {
        bAdapterHasChanged = true;
    }

    /// <summary>
    /// Handles feature notifications from the mixer group plus speaker-configuration changes.
    /// Before the first launch nothing is done, since the initial build reads current values
    /// anyway. When AUpdateNow is false, the work is deferred through the notify flags instead of
    /// running now.
    /// </summary>
    public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            // Continues when the group is Mixer, or when the ID is SpkConfig whatever its group.
            if (AGroupID != MalcolmGroupID.Mixer && AID != MalcolmControlID.SpkConfig)
                return;

            if (bFirstLaunch)
                Util.PrintDebug("MixerPage: Do not need to update");
            else
            {
                switch (AID)
                {
                    case MalcolmControlID.MixerEnumMultiplexInputs:
                    case MalcolmControlID.MixerMultiplexInput:
                        if (AUpdateNow)
                            UpdateInputDeviceMultiplex(AID);
                        else
                            InputDeviceChangeNotify = true;

                        break;
                    // A change to the direct-monitor source list needs no UI work here.
                    case MalcolmControlID.MixerEnumDirectMonitorSource:
                        break;
                    case MalcolmControlID.MixerDirectMonitorLineIn1Enable:
                    case MalcolmControlID.MixerDirectMonitorLineIn2Enable:
                    case MalcolmControlID.MixerDirectMonitorMic1Enable:
                    case MalcolmControlID.MixerDirectMonitorMic2Enable:
                    case MalcolmControlID.MixerDirectMonitorFPMic1Enable:
                    case MalcolmControlID.MixerDirectMonitorFPAux1Enable:
                        // Direct-monitor toggles only matter when the shown slider uses SoundCore
                        // monitoring; its stored control ID is re-read so the listen checkbox
                        // follows the device.
                        if (CurrentMixerControl != null)
                        {
                            if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring)
                                UpdateSoundcoreProprietryInputMonitoring(CurrentMixerControl.MalControlID);
                        }

                        break;

                    case MalcolmControlID.SpkConfig:
                        // A speaker configuration change can alter the channel count and the
                        // pseudo 7.1 mirroring. Balance is rebuilt only when the balance sliders
                        // are showing the default playback endpoint.
                        if (AudioLibrary.PlaybackEndpointID == SelectedMixerBalanceEndpointID)
                        {
                            if (AUpdateNow)
                                InitializeMixerBalanceCtrls(CurrentMixerControl);
                            else
                                ChannelChangeNotify = true;
                        }

                        break;
                }
            }
        }
        #endregion
        #region MixerPage Event Handlers

        /// <summary>
        /// The first load after construction, or after a ResetPage without immediate update, does a
        /// full build. Later loads replay only what was flagged while the page was hidden.
        /// </summary>
        private void MixerPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
            {
                if (MixerChangedNotify)
                    RefreshMixerControls();

                if (ChannelChangeNotify)
                    InitializeMixerBalanceCtrls(CurrentMixerControl);

                if (InputDeviceChangeNotify)
                    UpdateInputDeviceMultiplex(MalcolmControlID.MixerEnumMultiplexInputs);

                // When the recording input selector exists but is not the current selection, the
                // selection is reset, which in that case shows the input selector panel.
                if ((gridMixerRecInputDevice.Visibility == Visibility.Visible && btnMixerRecInputDevice.IsChecked==false))
                    ResetCurrentMixerControl();
            }
        }

        /// <summary>
        /// Releases the SoundCore object and each registration held by the settings panel, then the
        /// mixer manager's callbacks.
        /// </summary>
        public override void UnloadPage()
        {
            UninitializeSoundcoreObject();
            UnregisterMicBoostCallback();
            UnregisterMicAGCCallback();
            UnregisterOutputVolumeOfAudioInputEndpointHandle();
            UnregisterOutputVolumeOfAudioInputEndpointChangeCallback();
            UnregisterAudioEndpointMonitoringChangeCallback();

            AudioMixerMgr.UnregisterAllMixerCallback();
        }

        /// <summary>
        /// Runs on the caller's thread. The arguments are queued to the dispatcher so that
        /// HandleAudLibVolumeCallback touches controls only on the UI thread.
        /// </summary>
        private void OnAudLibMasterVolumeCallback( MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA AData, float [] AflChannelVolumesArray )
        {
            this.Dispatcher.BeginInvoke( 
                    DispatcherPriority.Normal,
                    new AudioLibAVolumeCallbackHandle(HandleAudLibVolumeCallback),
                    AData, AflChannelVolumesArray );
        }

        /// <summary>
        /// Each volume change updates the manager's sliders, but only changes for the endpoint
        /// shown in the balance panel also move the balance sliders. Indexes past the eight sliders
        /// get null from GetCTMixerBalanceControl and are skipped. With pseudo 7.1, the side pair
        /// is copied from the rear pair afterwards: a six-entry array sets indexes 0–5, and SL/SR
        /// then echo indexes 4 and 5.
        /// </summary>
        private void HandleAudLibVolumeCallback( MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA AData, float [] AflChannelVolumesArray )
        {
            AudioMixerMgr.UpdateAudLibVolumeCallback( AData );

            if (AData.lpcwszAudEndpointID == SelectedMixerBalanceEndpointID)
            {
                if ( AflChannelVolumesArray.Length > 0 )
                {
                    // The guard keeps MixerBalanceValueChanged from writing these values straight
                    // back.
                    bUpdateUI = true;
                    for (int i = 0;i<AflChannelVolumesArray.Length;i++)
                    {
                        CTMixerBalanceControl MixerBalanceCtrl = GetCTMixerBalanceControl(i);
                        if (MixerBalanceCtrl != null)
                            MixerBalanceCtrl.BalanceVolume = AflChannelVolumesArray[i];
                    }
                    if (bPseudo71)
                    {
                        mbcBalanceSL.BalanceVolume = mbcBalanceRL.BalanceVolume;
                        mbcBalanceSR.BalanceVolume = mbcBalanceRR.BalanceVolume;
                    }
                    bUpdateUI = false;
                }
            }
        }

        /// <summary>
        /// Same hand-off as the volume callback: the arguments are posted so that
        /// HandleAudLibDeviceNotifyCallback runs on the UI thread.
        /// </summary>
        private void OnAudLibDeviceNotifyCallback(MalcolmLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            this.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new AudioLibDeviceNotifyCallbackHandle(HandleAudLibDeviceNotifyCallback),
                    ADeviceNotify, AData);
        }

        /// <summary>
        /// Before the first launch, notifications are dropped because the initial build reads the
        /// current endpoint set. While the page is hidden, a full mixer rebuild is flagged for the
        /// next Loaded. While shown, a state change adds or removes that endpoint's slider in
        /// place, and a property change may resize the balance panel.
        /// </summary>
        private void HandleAudLibDeviceNotifyCallback(MalcolmLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            if (bFirstLaunch)
                Util.PrintDebug("MixerPage: DeviceNotifyCallback - Do not need to update");
            else if (!this.IsLoaded)
            {
                MixerChangedNotify = true;
                Util.PrintDebug("MixerPage: DeviceNotifyCallback - Currently not loaded");
            }
            else if (ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged)
            {
                UpdateMixerControls(AData.lpcwszAudEndpointID, AData.stateAudEndpoint);
            }

            else if (ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_PropertyValueChanged)
            {
                UpdateMixerBalanceControls(AData.lpcwszAudEndpointID);
            }
        }

        /// <summary>
        /// Hidden rather than collapsed, so the button keeps its layout slot when there are no
        /// recording sliders.
        /// </summary>
        private void ShowRecordingText()
        {
            if (spnlMixerRecordingCtrls.Children.Count != 0)
                rbtnMixerRecording.Visibility = Visibility.Visible;
            else
                rbtnMixerRecording.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// On hardware flagged as overflowing, one section is shown at a time: both radio buttons
        /// share a group, Playback starts checked, and the first row is a fixed 20 pixels.
        /// Otherwise both buttons are checked, ungrouped and disabled, so neither can be switched
        /// off, and the first row takes half a star.
        /// </summary>
        private void ConfigureSelectionControls()
        {
            if (ProductInfo.IsMixerControlOverflow(AudioLibrary.HardwareID))
            {
                rbtnMixerPlayback.IsEnabled     = true;
                rbtnMixerRecording.IsEnabled    = true;

                rbtnMixerPlayback.GroupName = "MixerSection";
                rbtnMixerRecording.GroupName = "MixerSection";

                rbtnMixerPlayback.IsChecked = true;
                rbtnMixerRecording.IsChecked = false;

                rdMixerFirstRow.Height = new GridLength(20);
            }
            else
            {
                rbtnMixerPlayback.IsEnabled     = false;
                rbtnMixerRecording.IsEnabled    = false;

                rbtnMixerPlayback.GroupName     = "";
                rbtnMixerRecording.GroupName    = "";

                rbtnMixerPlayback.IsChecked     = true;
                rbtnMixerRecording.IsChecked    = true;

                rdMixerFirstRow.Height = new GridLength(0.5, GridUnitType.Star);
            }
        }

        /// <summary>
        /// The adapter check must come before InitializeControls, because InitializeMixerControls
        /// overwrites CurrentAdapterName with the current name. The notify flags are cleared last
        /// because the rebuild has already covered anything they recorded.
        /// </summary>
        private void InitializePage()
        {
            if ( CurrentAdapterName != AudioLibrary.AdapterName || bAdapterHasChanged)
            {
        bAdapterHasChanged = false;
                ConfigureSelectionControls();
            }

            InitializeControls();
            UpdateControls();

            ChannelChangeNotify = false;
            MixerChangedNotify = false;
            InputDeviceChangeNotify = false;
        }

        /// <summary>
        /// Runs in this order because ResetCurrentMixerControl depends on both the filled slider
        /// panels and the input-selector grid's visibility.
        /// </summary>
        private void InitializeControls()
        {
            InitializeMixerControls();
            InitializeInputDeviceMultiplex();
            ResetCurrentMixerControl();
        }

        private void UpdateControls()
        {
            UpdateInputDeviceMultiplex( MalcolmControlID.MixerEnumMultiplexInputs );
        }
        #endregion

        #region Mixer Controls and UI
        /// <summary>
        /// Used when the endpoint set changed while the page was hidden: rebuilds the sliders and
        /// the selection, but leaves the input selector alone.
        /// </summary>
        private void RefreshMixerControls()
        {
            InitializeMixerControls();
            ResetCurrentMixerControl();
        }

        /// <summary>
        /// Deselects and drops the current slider before the panels are cleared, so no removed
        /// control stays selected. It then asks the manager to enumerate the adapter's endpoints
        /// and files each slider into a panel by type; other types are not shown. Each slider gets
        /// the settings-click handler here. UpdateLayout runs so that later position math sees the
        /// new layout.
        /// </summary>
        private void InitializeMixerControls()
        {
            bUpdateUI = true;

            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;
                CurrentMixerControl = null;
            }

            spnlMixerPlaybackCtrls.Children.Clear();
            spnlMixerRecordingCtrls.Children.Clear();

            CurrentAdapterName = AudioLibrary.AdapterName;

            AudioMixerMgr.InitializeMixerControls( AudioLibrary.AdapterName);

            for ( int i = 0; i < AudioMixerMgr.AudioMixerCtrlDataList.Count; i++ )
            {
                CTMixerControl AudioMixerCtrl = AudioMixerMgr.AudioMixerCtrlDataList[i].MixerSlider;
                AudioMixerCtrl.SettingsButtonClick += HandleMixerSettingsClick;

                switch (AudioMixerCtrl.MixerControlType)
                {
                    case CTMixerControl.CTMixerControlType.CTMixerPlayback:
                    case CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput:
                    case CTMixerControl.CTMixerControlType.CTMixerTitle:
                        spnlMixerPlaybackCtrls.Children.Add(AudioMixerCtrl);
                        break;

                    case CTMixerControl.CTMixerControlType.CTMixerRecording:
                        spnlMixerRecordingCtrls.Children.Add(AudioMixerCtrl);
                        break;

                    default:
                        break;
                }
            }

            ShowRecordingText();

            spnlMixerPlaybackCtrls.UpdateLayout();
            spnlMixerRecordingCtrls.UpdateLayout();

            bUpdateUI = false;
            MixerChangedNotify = false;
        }

        /// <summary>
        /// Incremental counterpart of InitializeMixerControls for a single endpoint. An active
        /// endpoint gets a new slider from the manager, together with any listen controls the
        /// manager puts in ListenControlList. Any other state removes that endpoint's sliders. A
        /// null result from the manager adds nothing.
        /// </summary>
        private void UpdateMixerControls(string AAudEndpointID, MalcolmLegacy.CTAUDENDPOINTSTATE AEndpointState)
        {
            bUpdateUI = true;

            if (AEndpointState == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
            {
                List<CTMixerControl> ListenControlList = new List<CTMixerControl>();
                CTMixerControl AudioMixerCtrl = AudioMixerMgr.AddMasterVolumeMixerControl(AAudEndpointID, AudioLibrary.AdapterName, ListenControlList);

                if (AudioMixerCtrl != null)
                {
                    AudioMixerCtrl.SettingsButtonClick += HandleMixerSettingsClick;

                    int iAddDevicePlaybackPosition, j;
                    CTMixerControl Ctrl2;

                    switch (AudioMixerCtrl.MixerControlType)
                    {
                        case CTMixerControl.CTMixerControlType.CTMixerPlayback:
                            // The default playback endpoint (the active one on dual-endpoint
                            // products) goes to the top. Its listen controls are inserted at index
                            // 1 from last to first, which keeps their order: for [A, B], B goes to
                            // 1, then A goes to 1, giving [slider, A, B].
                            if (AAudEndpointID == (ProductInfo.SupportDualEndpoint() ? AudioLibrary.ActivePlaybackEndpointID : AudioLibrary.PlaybackEndpointID))
                            {
                                spnlMixerPlaybackCtrls.Children.Insert(0, AudioMixerCtrl);
                                for (int f = ListenControlList.Count - 1; f >= 0; f--)
                                    spnlMixerPlaybackCtrls.Children.Insert(1, ListenControlList[f]);
                            }
                            else
                            {
                                // Other endpoints stay sorted by endpoint type, then title. The
                                // slider goes before the first control whose type is greater, or
                                // whose type is equal with a title that compares greater;
                                // otherwise it goes at the end. E.g. types [1, 2, 2] with titles
                                // [x, "Line", "Speakers"] put a new type-2 "Mic" at index 2.
                                iAddDevicePlaybackPosition = spnlMixerPlaybackCtrls.Children.Count;
                                for (j = 0; j < spnlMixerPlaybackCtrls.Children.Count; j++)
                                {
                                    if (spnlMixerPlaybackCtrls.Children[j] is CTMixerControl)
                                    {
                                        Ctrl2 = (CTMixerControl)spnlMixerPlaybackCtrls.Children[j];

                                        if (Ctrl2.MixerEndpointType > AudioMixerCtrl.MixerEndpointType ||
                                            (Ctrl2.MixerEndpointType == AudioMixerCtrl.MixerEndpointType &&
                                             Ctrl2.MixerTitle.CompareTo(AudioMixerCtrl.MixerTitle) > 0))
                                        {
                                            iAddDevicePlaybackPosition = j;
                                            break;
                                        }
                                    }

                                }

                                spnlMixerPlaybackCtrls.Children.Insert(iAddDevicePlaybackPosition, AudioMixerCtrl);
                                for (int f = ListenControlList.Count - 1; f >= 0; f--)
                                    spnlMixerPlaybackCtrls.Children.Insert(iAddDevicePlaybackPosition + 1, ListenControlList[f]);
                            }

                            spnlMixerPlaybackCtrls.UpdateLayout();
                            break;

                        case CTMixerControl.CTMixerControlType.CTMixerRecording:
                            // Same ordering rule as the playback panel. Recording sliders get no
                            // listen controls, and the recording label is re-evaluated afterwards.
                            iAddDevicePlaybackPosition = spnlMixerRecordingCtrls.Children.Count;
                            for (j = 0; j < spnlMixerRecordingCtrls.Children.Count; j++)
                            {
                                if (spnlMixerRecordingCtrls.Children[j] is CTMixerControl)
                                {
                                    Ctrl2 = (CTMixerControl)spnlMixerRecordingCtrls.Children[j];

                                    if (Ctrl2.MixerEndpointType > AudioMixerCtrl.MixerEndpointType ||
                                        (Ctrl2.MixerEndpointType == AudioMixerCtrl.MixerEndpointType &&
                                         Ctrl2.MixerTitle.CompareTo(AudioMixerCtrl.MixerTitle) > 0))
                                    {
                                        iAddDevicePlaybackPosition = j;
                                        break;
                                    }
                                }

                            }

                            spnlMixerRecordingCtrls.Children.Insert(iAddDevicePlaybackPosition, AudioMixerCtrl);
                            ShowRecordingText();
                            spnlMixerRecordingCtrls.UpdateLayout();
                            break;
                    }

                    // Repositions the settings panel, and picks a slider if none is current.
                    UpdateMixerSettingsPostion();
                }
            }
            else
            {
                bool bDeviceHasRemoved = false;

                // Loops backwards so RemoveAt does not shift items not yet visited. Every
                // CTMixerControl carrying the endpoint ID is removed, and a removed current slider
                // is cleared first.
                for (int i = spnlMixerPlaybackCtrls.Children.Count - 1; i >= 0; i--)
                {
                    if (spnlMixerPlaybackCtrls.Children[i] is CTMixerControl)
                    {
                        if (((CTMixerControl)spnlMixerPlaybackCtrls.Children[i]).MixerEndpointID == AAudEndpointID)
                        {
                            if (CurrentMixerControl == (CTMixerControl)spnlMixerPlaybackCtrls.Children[i])
                            {
                                CurrentMixerControl = null;
                            }

                            spnlMixerPlaybackCtrls.Children.RemoveAt(i);
                            bDeviceHasRemoved = true;
                        }
                    }
                }

                if (bDeviceHasRemoved)
                {
                    spnlMixerPlaybackCtrls.UpdateLayout();
                }
                else
                {
                    // The recording panel is searched only when the playback panel had no match.
                    for (int i = spnlMixerRecordingCtrls.Children.Count - 1; i >= 0; i--)
                    {
                        if (spnlMixerRecordingCtrls.Children[i] is CTMixerControl)
                        {
                            if (((CTMixerControl)spnlMixerRecordingCtrls.Children[i]).MixerEndpointID == AAudEndpointID)
                            {
                                if (CurrentMixerControl == (CTMixerControl)spnlMixerRecordingCtrls.Children[i])
                                {
                                    CurrentMixerControl = null;
                                }

                                spnlMixerRecordingCtrls.Children.RemoveAt(i);
                                bDeviceHasRemoved = true;
                            }
                        }
                    }

                    if (bDeviceHasRemoved)
                    {
                        spnlMixerRecordingCtrls.UpdateLayout();
                        ShowRecordingText();
                    }
                }

                // The manager drops its record only when a slider was actually removed.
                // UpdateMixerSettingsPostion then picks a new current slider if the removed one
                // was selected.
                if (bDeviceHasRemoved)
                {
                    AudioMixerMgr.RemoveMasterVolumeMixerControl(AAudEndpointID);
                    UpdateMixerSettingsPostion();
                }
            }

            bUpdateUI = false;
        }

        /// <summary>
        /// Runs on endpoint property changes, and only when the current slider shows that endpoint
        /// directly rather than as a monitoring control. The channel count is re-read, and balance
        /// sliders refresh only when it differs from LastChannelCount; e.g. a change from 2 to 6
        /// channels reveals four more sliders.
        /// </summary>
        private void UpdateMixerBalanceControls( string AAudEndpointID )
        {
            if ( CurrentMixerControl != null )
            {
                if (CurrentMixerControl.MixerEndpointID == AAudEndpointID && CurrentMixerControl.MixerControlType != CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
                {
                    int pdwWaveFormatChannelCount = 0;
                    MalcolmLegacy.CTAUDENDPOINTRESULT ConvertResult;

                    ConvertResult = MalcolmLegacy.CSCTGetChannelCount(AAudEndpointID, ref pdwWaveFormatChannelCount);

                    if (ConvertResult == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        if (pdwWaveFormatChannelCount != LastChannelCount)
                            UpdateMixerBalanceCtrls(AAudEndpointID, pdwWaveFormatChannelCount);
                    }
                }
            }
        }

        /// <summary>
        /// If no slider is current, a new one is picked, unless the input selector is showing and
        /// checked, which is a valid state with no slider.
        /// </summary>
        private void UpdateMixerSettingsPostion()
        {
            if (CurrentMixerControl == null)
            {
                if (gridMixerRecInputDevice.Visibility != Visibility.Visible
                    || btnMixerRecInputDevice.IsChecked == false)
                    ResetCurrentMixerControl();
            }

            SetMixerSettingsPosition();
        }

        #endregion

        #region Mixer Balance Controls
        /// <summary>
        /// Reads the speaker configuration and compares it with a fixed constant. On a match, the
        /// side sliders copy the rear sliders' visibility, enabled state, value and channel index,
        /// so moving a side slider writes the rear channel. bPseudo71 is reset first so that a
        /// failed read leaves mirroring off.
        /// </summary>
        private void SetPseudo71BalanceCtrls()
        {
            bPseudo71 = false;
            uint dwValue;

            if ( MalCtrl.GetParamInt( MalcolmControlID.SpkConfig, out dwValue ) )
            {
                bPseudo71 = dwValue == 17036863u;

                if ( bPseudo71 )
                {
                    mbcBalanceSL.Visibility = mbcBalanceRL.Visibility;
                    mbcBalanceSL.IsEnabled = mbcBalanceRL.IsEnabled;
                    mbcBalanceSL.BalanceVolume = mbcBalanceRL.BalanceVolume;
                    mbcBalanceSL.ChannelIndex = mbcBalanceRL.ChannelIndex;

                    mbcBalanceSR.Visibility = mbcBalanceRR.Visibility;
                    mbcBalanceSR.IsEnabled = mbcBalanceRR.IsEnabled;
                    mbcBalanceSR.BalanceVolume = mbcBalanceRR.BalanceVolume;
                    mbcBalanceSR.ChannelIndex = mbcBalanceRR.ChannelIndex;
                }
            }
        }

        /// <summary>
        /// Clears the balance endpoint, decides whether the slider supports balance, and fills all
        /// eight balance sliders. Monitoring controls are read through their handle and leave
        /// SelectedMixerBalanceEndpointID empty, which is how MixerBalanceValueChanged routes
        /// writes to them. Balance needs more than one channel; a failed or mono read marks the
        /// slider NotSupported, so later selections skip the checks. The panel is shown only when
        /// balance ends up Supported.
        /// </summary>
        private void InitializeMixerBalanceCtrls( CTMixerControl AMixerControl )
        {
            SelectedMixerBalanceEndpointID = "";

            int fdwWaveFormatChannelCount   = 0;

            if (AMixerControl != null && AMixerControl.MixerBalance != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if ( AMixerControl.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput )
                {
                    uint dwVolCtrlChannelCount = 0;
                    if ( MalcolmLegacy.CSCTGetVolumeChannelCountOfMonitoringControl( AMixerControl.MonitoringHandle, ref dwVolCtrlChannelCount ) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success )
                    {
                        if ( dwVolCtrlChannelCount > 1 )
                        {
                            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;

                            for (int i = 0;i < 8;i++)
                            {
                                SetMixerBalanceCtrls( AMixerControl.MonitoringHandle, i, (int)dwVolCtrlChannelCount );
                            }
                        }
                        else
                            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                    }
                    else
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
                else
                {
                    string lpcwszEndpointID = AMixerControl.MixerEndpointID;

                    // An empty endpoint ID is not queried at all.
                    if (lpcwszEndpointID != "" && MalcolmLegacy.CSCTGetChannelCount(lpcwszEndpointID, ref fdwWaveFormatChannelCount) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        if (fdwWaveFormatChannelCount > 1)
                        {
                            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;

                            SelectedMixerBalanceEndpointID = lpcwszEndpointID;

                            for (int i = 0; i < 8; i++)
                            {
                                SetMixerBalanceCtrls(lpcwszEndpointID, i, fdwWaveFormatChannelCount);
                            }

                            // Pseudo 7.1 mirroring applies only to the default playback endpoint.
                            if (SelectedMixerBalanceEndpointID == AudioLibrary.PlaybackEndpointID)
                                SetPseudo71BalanceCtrls();
                        }
                        else
                            AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                    }
                    else
                        AMixerControl.MixerBalance = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }

                if (AMixerControl.MixerBalance == CTMixerControl.CTMixerSupportFlag.CTMixerSupported)
                    gridMixerBalance.Visibility = Visibility.Visible;
                else
                    gridMixerBalance.Visibility = Visibility.Collapsed;
            }
            else
                gridMixerBalance.Visibility = Visibility.Collapsed;

            // Stays 0 for monitoring controls and unsupported cases, so the next property-change
            // check compares against 0.
            LastChannelCount = fdwWaveFormatChannelCount;
            ChannelChangeNotify = false;
        }

        /// <summary>
        /// Re-reads all eight sliders for a new channel count and records that count.
        /// </summary>
        private void UpdateMixerBalanceCtrls( string AMixerEndpointID, int AChannelCount )
        {
            for ( int i = 0; i < 8; i++ )
            {
                SetMixerBalanceCtrls( AMixerEndpointID, i, AChannelCount );
            }

            LastChannelCount = AChannelCount;
        }

        /// <summary>
        /// Shows the slider for channel AChannelIndex only when the index is below AChannelCount;
        /// with a count of 2, indexes 0 and 1 are shown and read, and 2–7 are collapsed. A failed
        /// read keeps the slider visible but disabled. ChannelIndex is set only on success, and
        /// MixerBalanceValueChanged writes to that index.
        /// </summary>
        private void SetMixerBalanceCtrls( string AMixerEndpointID, int AChannelIndex, int AChannelCount )
        {
            CTMixerBalanceControl MixerBalanceCtrl = GetCTMixerBalanceControl( AChannelIndex );

            if ( MixerBalanceCtrl != null )
            {
                if ( AChannelIndex < AChannelCount )
                {
                    MixerBalanceCtrl.Visibility = Visibility.Visible;
                    float flNewValue = 0.0f;

                    if ( MalcolmLegacy.CSCTGetChannelVolume( AMixerEndpointID, true, (UInt32)AChannelIndex, ref flNewValue ) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success )
                    {
                        MixerBalanceCtrl.IsEnabled        = true;
                        MixerBalanceCtrl.BalanceVolume    = flNewValue;
                        MixerBalanceCtrl.ChannelIndex     = AChannelIndex;
                    }
                    else
                        MixerBalanceCtrl.IsEnabled        = false;
                }
                else
                    MixerBalanceCtrl.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same as the endpoint overload, but reads the level from a monitoring control handle.
        /// </summary>
        private void SetMixerBalanceCtrls( IntPtr AMonitoringHandle, int AChannelIndex, int AChannelCount )
        {
            CTMixerBalanceControl MixerBalanceCtrl = GetCTMixerBalanceControl( AChannelIndex );

            if ( MixerBalanceCtrl != null )
            {
                if ( AChannelIndex < AChannelCount )
                {
                    MixerBalanceCtrl.Visibility = Visibility.Visible;
                    float flNewValue = 0.0f;

                    if ( MalcolmLegacy.CSCTGetVolumeLevelOfMonitoringControl( AMonitoringHandle, (UInt32)AChannelIndex, true, ref flNewValue ) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success )
                    {
                        MixerBalanceCtrl.IsEnabled = true;
                        MixerBalanceCtrl.BalanceVolume = flNewValue;
                        MixerBalanceCtrl.ChannelIndex = AChannelIndex;
                    }
                    else
                        MixerBalanceCtrl.IsEnabled = false;
                }
                else
                    MixerBalanceCtrl.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fixed channel order: front L, R, center, sub, rear L, rear R, side L, side R. Any other
        /// index returns null, which callers treat as no slider.
        /// </summary>
        private CTMixerBalanceControl GetCTMixerBalanceControl( int AChannelIndex )
        {
            switch ( AChannelIndex )
            {
                case 0: return mbcBalanceL;
                case 1: return mbcBalanceR;
                case 2: return mbcBalanceC;
                case 3: return mbcBalanceSub;
                case 4: return mbcBalanceRL;
                case 5: return mbcBalanceRR;
                case 6: return mbcBalanceSL;
                case 7: return mbcBalanceSR;
                default: return null;
            }
        }
        #endregion
        #region Mixer Settings Controls

        /// <summary>
        /// Always deselects the current slider first. When the recording input selector is
        /// available, it becomes the selection and settings are shown with no slider. Otherwise the
        /// first settings-enabled slider in the visible playback panel is selected, then in the
        /// recording panel. If none is found, the settings panel is collapsed.
        /// </summary>
        private void ResetCurrentMixerControl()
        {
            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;
                CurrentMixerControl = null;
            }

            if (gridMixerRecInputDevice.Visibility == Visibility.Visible)
            {
                gridMixerSettings.Visibility = Visibility.Visible;
                btnMixerRecInputDevice.IsChecked = false;
                InitializeSettingsCtrls(null);
            }
            else
            {
                CurrentMixerControl = SearchSettingsEnableControl(spnlMixerPlaybackCtrls);

                if (CurrentMixerControl == null)
                    CurrentMixerControl = SearchSettingsEnableControl(spnlMixerRecordingCtrls);

                if (CurrentMixerControl != null)
                {
                    gridMixerSettings.Visibility = Visibility.Visible;
                    CurrentMixerControl.IsMixerSelected = true;
                    btnMixerRecInputDevice.IsChecked = false;
                    InitializeSettingsCtrls(CurrentMixerControl);
                }
                else
                    gridMixerSettings.Visibility = Visibility.Collapsed;
            }


        }

        /// <summary>
        /// A panel that is not visible yields null, so only sections currently shown are searched.
        /// Otherwise it returns the first slider in display order that has EnableMixerSettings set.
        /// </summary>
        private CTMixerControl SearchSettingsEnableControl(StackPanel AStackPanel)
        {
            if (AStackPanel.Visibility == Visibility.Visible)
            {
                for (int i = 0; i < AStackPanel.Children.Count; i++)
                {
                    if (AStackPanel.Children[i] is CTMixerControl)
                    {
                        if (((CTMixerControl)AStackPanel.Children[i]).EnableMixerSettings)
                        {
                            return (CTMixerControl)AStackPanel.Children[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The grid's visibility after this call is what the rest of the page uses to decide
        /// whether the input selector exists.
        /// </summary>
        private void InitializeInputDeviceMultiplex()
        {
            MalcolmUtil.ValidateControl( MalcolmControlID.MixerMultiplexInput, gridMixerRecInputDevice );
        }

        /// <summary>
        /// Does nothing while the selector grid is not visible, but clears the deferred flag either
        /// way. A list change rebuilds the buttons and then checks the current one; a selection
        /// change only re-checks.
        /// </summary>
        private void UpdateInputDeviceMultiplex( MalcolmControlID AID )
        {
            if ( gridMixerRecInputDevice.Visibility == Visibility.Visible )
            {
                switch ( AID )
                {
                    case MalcolmControlID.MixerEnumMultiplexInputs:
                        UpdateMultiplexInputs();
                        SelectCurrentMultiplexInput();
                        break;

                    case MalcolmControlID.MixerMultiplexInput:
                        SelectCurrentMultiplexInput();
                        break;
                }
            }

            InputDeviceChangeNotify = false;
        }

        /// <summary>
        /// Rebuilds the radio buttons from the playback SoundCore object's list, skipping inputs
        /// that have no display name. If the list cannot be read, internal-test builds get six
        /// fixed entries; otherwise the panel stays empty.
        /// </summary>
        private void UpdateMultiplexInputs()
        {
            spnlMixerInputDevCtrls.Children.Clear();

            SoundCoreObject AObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

            if ( AObj == null )
                return;

            List<CTSoundCore._stEnumMultiplexInputItemsData> List = new List<CTSoundCore._stEnumMultiplexInputItemsData>();

            if ( AObj.GetMultiplexInputsList( MalcolmControlID.MixerEnumMultiplexInputs, List ) )
            {
                for ( int i = 0; i < List.Count; i++ )
                {
                    string szName = MalcolmUtil.GetMultiplexInputsName( List[i].dwItem );

                    if ( szName != "" )
                        AddRadioButton( spnlMixerInputDevCtrls, List[i].dwItem, szName );
                }
            }
            else if (MalcolmUtil.IsInternalTest())
            {
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_BackPanel_Mic1, MalcolmUtil.GetResourceString( "resStrRearMic" ) );
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_BackPanel_LineIn1, MalcolmUtil.GetResourceString( "resStrRearLineIn" ) );
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_FrontPanel_Microphone, MalcolmUtil.GetResourceString( "resStrFrontMic" ) );
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_FrontPanel_Aux, MalcolmUtil.GetResourceString( "resStrFrontAuxiliary" ) );
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_MicIn, MalcolmUtil.GetResourceString( "resStrMic" ) );
                AddRadioButton( spnlMixerInputDevCtrls, (uint)etMultiplexInputs.eMultiplexInputs_LineIn, MalcolmUtil.GetResourceString( "resStrLineIn" ) );
            }
        }

        /// <summary>
        /// The input ID is stored in Tag as a boxed UInt32. Both readers unbox it with a UInt32
        /// cast, which only succeeds for that exact type.
        /// </summary>
        private void AddRadioButton( Panel AParentPanel, UInt32 AMultiplexInputID, string AContent )
        {
            RadioButton AddedItem = new RadioButton();
            AddedItem.Style = MalcolmUtil.GetResourceStyle( "PageRadioButtonStyle" );
            AddedItem.Height = 30;
            AddedItem.Content = AContent;
            AddedItem.Tag = AMultiplexInputID;
            AddedItem.Click += RadioButtonMixerInputDeviceClick;
            AParentPanel.Children.Add( AddedItem );
        }

        /// <summary>
        /// Checks the first button whose Tag equals the current input; with no match, the freshly
        /// built buttons stay unchecked.
        /// </summary>
        private void SelectCurrentMultiplexInput()
        {
            SoundCoreObject AObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

            if ( AObj == null )
                return;

            UInt32 dwValue;

            if ( AObj.GetParamInt( MalcolmControlID.MixerMultiplexInput, out dwValue ) )
            {
                for ( int i = 0; i < spnlMixerInputDevCtrls.Children.Count; i++ )
                {
                    if ( (UInt32)( spnlMixerInputDevCtrls.Children[i] as RadioButton ).Tag == dwValue )
                    {
                        ( spnlMixerInputDevCtrls.Children[i] as RadioButton ).IsChecked = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles settings clicks from sliders. Clicking the current slider just keeps it
        /// selected; any other slider becomes current and the panel is rebuilt for it.
        /// </summary>
        private void HandleMixerSettingsClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is CTMixerControl))
                return;

            if (CurrentMixerControl == sender)
            {
                CurrentMixerControl.IsMixerSelected = true;
            }
            else
            {
                if (CurrentMixerControl != null)
                    CurrentMixerControl.IsMixerSelected = false;

                CTMixerControl HasClickedControl = sender as CTMixerControl;
                CurrentMixerControl = HasClickedControl;
                InitializeSettingsCtrls(HasClickedControl);
            }
        }

        /// <summary>
        /// Builds every settings section for the slider, or the input-selector view when the
        /// argument is null. Mic boost must run before AGC, because a working boost marks AGC
        /// NotSupported and the AGC section then collapses. Separators are decided after all
        /// visibilities are known, and UpdateLayout refreshes ActualHeight before the panel is
        /// positioned.
        /// </summary>
        private void InitializeSettingsCtrls( CTMixerControl AMixerControl )
        {
            bUpdateUI = true;
            InitializeMixerDeviceRetaskCtrls(AMixerControl);
            InitializeMixerBalanceCtrls(AMixerControl);
            InitializeMicBoostCtrls(AMixerControl);
            InitializeMicAGCCtrls(AMixerControl);
            InitializeListenToDevice(AMixerControl);

            HideSettingsSeperator();
            gridMixerSettings.UpdateLayout();

            SetMixerSettingsPosition();
            bUpdateUI = false;
        }

        /// <summary>
        /// Starts with all separators visible, then collapses the separator of the first visible
        /// section, in the order balance, boost, AGC, retask. When the listen section is visible,
        /// no separator is collapsed.
        /// </summary>
        private void HideSettingsSeperator()
        {
            sepMixerBalance.Visibility = Visibility.Visible;
            sepMixerMicBoost.Visibility = Visibility.Visible;
            sepMixerMicAGC.Visibility = Visibility.Visible;
            sepMixerDeviceRetask.Visibility = Visibility.Visible;

            if (gridMixerMicListen.Visibility == Visibility.Visible)
                return;
            else if (gridMixerBalance.Visibility == Visibility.Visible)
                sepMixerBalance.Visibility = Visibility.Collapsed;
            else if (gridMixerMicBoost.Visibility == Visibility.Visible)
                sepMixerMicBoost.Visibility = Visibility.Collapsed;
            else if (gridMixerMicAGC.Visibility == Visibility.Visible)
                sepMixerMicAGC.Visibility = Visibility.Collapsed;
            else if (gridMixerDeviceRetask.Visibility == Visibility.Visible)
                sepMixerDeviceRetask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Ignored while code is filling sliders. Writes go to the endpoint channel when a balance
        /// endpoint is set, and otherwise to the current monitoring control's channel; with
        /// neither, nothing is written.
        /// </summary>
        private void MixerBalanceValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (!(sender is CTMixerBalanceControl))
                return;

            CTMixerBalanceControl HasChangedControl = sender as CTMixerBalanceControl;

            float flNewValue    = (float)HasChangedControl.BalanceVolume;
            int iChannelIndex   = HasChangedControl.ChannelIndex;

            if (SelectedMixerBalanceEndpointID != "")
                MalcolmLegacy.CSCTSetChannelVolume(SelectedMixerBalanceEndpointID, true, (UInt32)iChannelIndex, flNewValue, ref AudioLibrary.CTAppGUID);
            else if (CurrentMixerControl != null && CurrentMixerControl.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput)
                MalcolmLegacy.CSCTSetVolumeLevelOfMonitoringControl(CurrentMixerControl.MonitoringHandle, (UInt32)iChannelIndex, true, flNewValue,
                    ref AudioLibrary.CTAppGUID);
        }

        /// <summary>
        /// Aligns the settings panel with the current slider, or with the input-selector button
        /// when that button is checked; otherwise the panel stays where it is. If the panel would
        /// extend past 8 pixels above the page bottom, it is pulled up and the arrow moves down by
        /// the same amount. Example: page 500, panel 200, Y 350 gives 550 &gt; 492, so Y becomes
        /// 292 and the arrow top 50 + 58 = 108.
        /// </summary>
        private void SetMixerSettingsPosition()
        {
            Point AControlPoint;
            double AdditionalTop;

            if (CurrentMixerControl != null)
            {
                AControlPoint = CurrentMixerControl.TransformToAncestor(gridMixerMain).Transform(new Point(0, 0));
                // Convert.ToInt32 rounds to the nearest integer, with halves going to even; 120.6
                // becomes 121, then 100 after the -21 offset.
                AControlPoint.Y = Convert.ToInt32(AControlPoint.Y);
                AControlPoint.Y += 35 - 56;
            }
            else if (gridMixerRecInputDevice.Visibility == Visibility.Visible && btnMixerRecInputDevice.IsChecked == true)
            {
                AControlPoint = btnMixerRecInputDevice.TransformToAncestor(gridMixerMain).Transform(new Point(0, 0));
                AControlPoint.Y = (double)(Convert.ToInt32(AControlPoint.Y)) - 37;
            }
            else
                return;

            AdditionalTop = 50;

            if (gridMixerSettings.ActualHeight + AControlPoint.Y > this.ActualHeight - 8)
            {
                double temp = AControlPoint.Y;
                AControlPoint.Y = this.ActualHeight - 8 - gridMixerSettings.ActualHeight;
                AdditionalTop += temp - AControlPoint.Y;
            }

            Thickness settingsMargin = gridMixerSettings.Margin;
            settingsMargin.Top = AControlPoint.Y;
            gridMixerSettings.Margin = settingsMargin;

            Thickness ArrowMargin = imgMixerBalanceArrow.Margin;
            ArrowMargin.Top = AdditionalTop;
            imgMixerBalanceArrow.Margin = ArrowMargin;
        }

        /// <summary>
        /// The retask (input selector) section shows only when no slider is selected, and the
        /// button's check state follows.
        /// </summary>
        private void InitializeMixerDeviceRetaskCtrls(CTMixerControl AMixerControl)
        {
            if (AMixerControl == null)
            {
                btnMixerRecInputDevice.IsChecked = true;
                gridMixerDeviceRetask.Visibility = Visibility.Visible;
            }
            else
            {
                btnMixerRecInputDevice.IsChecked = false;
                gridMixerDeviceRetask.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Drops any previous boost registration and SoundCore object, then tries the SoundCore
        /// path, then the audio library callback; the first that works drives the slider, and
        /// bUseSoundCoreMicBoost records which. Success marks boost Supported and AGC NotSupported
        /// for the slider. Failure marks boost NotSupported so later selections skip both attempts.
        /// </summary>
        private void InitializeMicBoostCtrls( CTMixerControl AMixerControl )
        {
            UnregisterMicBoostCallback();
            UninitializeSoundcoreObject();

            if (AMixerControl != null && AMixerControl.MixerMicBoost != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if ( InitializeMixerSettingsSoundcoreObject( AMixerControl.MixerEndpointID ) )
                {
                    gridMixerMicBoost.Visibility = Visibility.Visible;
                    UpdateSoundCoreMicBoostInfo();
                    UpdateSoundCoreMicBoostValue();
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
                else if (AudioLibrary.RegisterMicBoostCallback(AMixerControl.MixerEndpointID, MicControlChangeCallbackProc, ref MicBoostChangeHandle))
                {
                    gridMixerMicBoost.Visibility = Visibility.Visible;
                    UpdateMicBoostInfo();
                    UpdateMicBoostValue();
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
                else
                {
                    gridMixerMicBoost.Visibility = Visibility.Collapsed;
                    AMixerControl.MixerMicBoost = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
            }
            else
                gridMixerMicBoost.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// When boost succeeded for this slider, its AGC flag is already NotSupported and the
        /// section just collapses. A failed registration also marks AGC NotSupported.
        /// </summary>
        private void InitializeMicAGCCtrls(CTMixerControl AMixerControl)
        {
            UnregisterMicAGCCallback();

            if (AMixerControl != null && AMixerControl.MixerMicAGC != CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported)
            {
                if (AudioLibrary.RegisterMicAGCCallback(AMixerControl.MixerEndpointID, MicControlChangeCallbackProc, ref MicAGCChangeHandle))
                {
                    gridMixerMicAGC.Visibility = Visibility.Visible;
                    UpdateMicAGCValue();
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerSupported;
                }
                else
                {
                    gridMixerMicAGC.Visibility = Visibility.Collapsed;
                    AMixerControl.MixerMicAGC = CTMixerControl.CTMixerSupportFlag.CTMixerNotSupported;
                }
            }
            else
                gridMixerMicAGC.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Picks the slider's listen-to-device mechanism and caches it in MixerListenToDevice. A
        /// known SoundCore mode is refreshed directly; otherwise hardware monitoring, a SoundCore
        /// monitoring control and software monitoring are tried in that order. Software monitoring
        /// also needs the monitoring-change callback, and falls back to NotSupported if
        /// registration fails. The volume slider is collapsed for the SoundCore and software modes.
        /// </summary>
        private void InitializeListenToDevice( CTMixerControl AMixerControl )
        {
            // Handles from a previous selection are released before any new ones are used.
            UnregisterOutputVolumeOfAudioInputEndpointHandle();
            UnregisterOutputVolumeOfAudioInputEndpointChangeCallback();

            if ( AMixerControl != null && AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported )
            {
                if ( AMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring )
                {
                    UpdateSoundcoreProprietryInputMonitoring( AMixerControl.MalControlID );
                    sldrMixerMicListen.Visibility = Visibility.Collapsed;
                    gridMixerMicListen.Visibility = Visibility.Visible;
                }
                else if ( AMixerControl.MixerListenToDevice != CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring )
                {
                    MalcolmControlID MalcolmId = MalcolmControlID.Invalid;

                if (InitializeHardwareInputMonitoring( AMixerControl.MixerEndpointID ) )
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring;

                        UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint();
                        UpdateMuteForTheOutputVolumeOfAudioInputEndpoint();

                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
                    else if ( MalcolmUtil.CheckIfSoundcoreProprietryInputMonitoringSupported( AMixerControl.MixerEndpointID, ref MalcolmId ) )
                    {
                        // The found control ID is stored on the slider, so later visits and
                        // direct-monitor notifications reuse it.
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring;
                        AMixerControl.MalControlID = MalcolmId;

                        UpdateSoundcoreProprietryInputMonitoring( AMixerControl.MalControlID );
                        sldrMixerMicListen.Visibility = Visibility.Collapsed;
                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
		            else if (ProductInfo.SupportSoftwareInputMonitoring())
			            AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring;
                    else
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
                        gridMixerMicListen.Visibility = Visibility.Collapsed;
                    }
                }

                // Reached both for a slider just switched to software monitoring and for one that
                // was already in that mode.
                if (AMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {

                    if (RegisterAudioEndpointMonitoringChangeCallback())
                    {
                        UpdateGlobalMonitorAudioInputEndpoint(AMixerControl.MixerEndpointID);
                        sldrMixerMicListen.Visibility = Visibility.Collapsed;
                        gridMixerMicListen.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AMixerControl.MixerListenToDevice = CTMixerControl.CTMixerListenToDeviceFlag.CTMixerNotSupported;
                        gridMixerMicListen.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
                gridMixerMicListen.Visibility = Visibility.Collapsed;
        }

        private bool InitializeHardwareInputMonitoring(string AEndpointID)
        {
            return false;
        }

        /// <summary>
        /// Only hardware that supports HID microphone boost tries this, and only with a non-empty
        /// CLSID for the endpoint. The object is kept only if it initializes and has a valid
        /// MicrophoneBoost parameter; an invalid parameter releases it. Returns
        /// bUseSoundCoreMicBoost, which is false on every other path.
        /// </summary>
        private bool InitializeMixerSettingsSoundcoreObject(string AEndpointID)
        {
            bUseSoundCoreMicBoost = false;

            if (ProductInfo.SupportHIDMicrophoneBoost(AudioLibrary.HardwareID))
            {
                string szCLSID = MalLgcyLib.GetMalcolmCLSID(AEndpointID);

                if (szCLSID != "")
                {
                    CurrentSndCoreObject = new SoundCoreObject( szCLSID, AEndpointID, false, 0, 0 );

                    if (CurrentSndCoreObject.IsInitialized)
                    {
                        if (CurrentSndCoreObject.ValidateParamInfo(MalcolmControlID.MicrophoneBoost))
                        {
                            CurrentSndCoreObject.evtSoundCoreCallbackHandler += new SoundCoreCallbackHandler( OnSoundCoreObjectCallback );
                            Util.PrintDebug("SoundCore Mic Boost is available");
                            bUseSoundCoreMicBoost = true;
                        }
                        else
                            UninitializeSoundcoreObject();
                    }
                }
            }

            return bUseSoundCoreMicBoost;
        }

        /// <summary>
        /// Unsubscribes before uninitializing, so no callback reaches a released object. Removing
        /// with a new delegate instance works because delegates compare equal by target and method.
        /// </summary>
        private void UninitializeSoundcoreObject()
        {
            if (CurrentSndCoreObject != null)
            {
                CurrentSndCoreObject.evtSoundCoreCallbackHandler -= new SoundCoreCallbackHandler( OnSoundCoreObjectCallback );
                CurrentSndCoreObject.Uninitialize();
                CurrentSndCoreObject = null;
            }
        }

        /// <summary>
        /// Logs every event, but only an external event with one specific feature ID and parameter
        /// ID 1 counts as a mic boost change and is posted to the UI thread.
        /// </summary>
        private void OnSoundCoreObjectCallback(string AEndpointID, CTSoundCore._stEventInfo AEventInfo)
        {
            Util.PrintDebug("Receive Mixer Settings Callback: " + AEventInfo.@event.ToString() + " - " + AEventInfo.eventData.callbackParam.featureId.ToString() + " + " + AEventInfo.eventData.callbackParam.paramId.ToString("X") + " - " + AEndpointID);

            if (AEventInfo.@event == CTSoundCore._etEventMask.SNDC_EVENT_EXTERNAL && (int)AEventInfo.eventData.callbackParam.featureId == 16777223 && AEventInfo.eventData.callbackParam.paramId == 1u)
            {
                this.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new SoundCoreObjectCallbackFunction(HandleSoundCoreObjectCallback),
                    MalcolmControlID.MicrophoneBoost);
            }
        }

        /// <summary>
        /// Runs on the UI thread under the guard, so the refreshed slider value is not written
        /// back.
        /// </summary>
        private void HandleSoundCoreObjectCallback(MalcolmControlID AID)
        {
            bUpdateUI = true;

            if (AID == MalcolmControlID.MicrophoneBoost)
                UpdateSoundCoreMicBoostValue();

            bUpdateUI = false;
        }

        /// <summary>
        /// Sets the slider range from SoundCore, and hides the slider when the range cannot be
        /// read.
        /// </summary>
        private void UpdateSoundCoreMicBoostInfo()
        {
            if (bUseSoundCoreMicBoost && CurrentSndCoreObject != null )
            {
                double DefaultValue, MinValue, MaxValue, StepSize;
                UInt32 dwAttribute;
                if (CurrentSndCoreObject.GetParamInfoRange(MalcolmControlID.MicrophoneBoost, out DefaultValue, out MinValue, out MaxValue, out StepSize, out dwAttribute))
                {
                    sldrMixerMicBoost.Visibility = Visibility.Visible;
                    sldrMixerMicBoost.MinValue = MinValue;
                    sldrMixerMicBoost.MaxValue = MaxValue;
                    sldrMixerMicBoost.DefaultValue = DefaultValue;
                    sldrMixerMicBoost.StepSize = StepSize;
                }
                else
                {
                    sldrMixerMicBoost.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A failed read shows 0 and disables the slider, rather than leaving a stale value.
        /// </summary>
        private void UpdateSoundCoreMicBoostValue()
        {
            if ( bUseSoundCoreMicBoost && CurrentSndCoreObject != null )
            {
                float flValue;
                if ( CurrentSndCoreObject.GetParamFloat( MalcolmControlID.MicrophoneBoost, out flValue ) )
                {
                    sldrMixerMicBoost.Value = flValue;
                    sldrMixerMicBoost.IsEnabled = true;
                }
                else
                {
                    sldrMixerMicBoost.Value = 0;
                    sldrMixerMicBoost.IsEnabled = false;
                }
            }
        }

        private void UnregisterMicBoostCallback()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                if (AudioLibrary.UnregisterMicBoostCallback(MicBoostChangeHandle))
                    MicBoostChangeHandle = IntPtr.Zero;
            }
        }

        private void UnregisterMicAGCCallback()
        {
            if (MicAGCChangeHandle != IntPtr.Zero)
            {
                if (AudioLibrary.UnregisterMicAGCCallback(MicAGCChangeHandle))
                    MicAGCChangeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The range comes from the audio library; on failure, the slider keeps its previous range
        /// and enabled state.
        /// </summary>
        private void UpdateMicBoostInfo()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                float flMinValue = 0.0f, flMaxValue = 0.0f, flStepSize = 0.0f;
                if (AudioLibrary.GetMicBoostInfo(MicBoostChangeHandle, ref flMinValue, ref flMaxValue, ref flStepSize))
                {
                    sldrMixerMicBoost.MinValue = flMinValue;
                    sldrMixerMicBoost.MaxValue = flMaxValue;
                    sldrMixerMicBoost.StepSize = flStepSize;
                    sldrMixerMicBoost.IsEnabled = true;
                }
            }
        }

        private void UpdateMicBoostValue()
        {
            if (MicBoostChangeHandle != IntPtr.Zero)
            {
                sldrMixerMicBoost.Value = AudioLibrary.GetMicBoostValue(MicBoostChangeHandle);
            }
        }

        private void UpdateMicAGCValue()
        {
            if (MicAGCChangeHandle != IntPtr.Zero)
            {
                ckboxMixerMicAGC.IsChecked = AudioLibrary.GetMicAGCState(MicAGCChangeHandle);
            }
        }

        /// <summary>
        /// Listen volume and mute are read only while their handles are open, and a failed read
        /// keeps the value already shown.
        /// </summary>
        private void UpdateMasterVolumeForTheOutputVolumeOfAudioInputEndpoint()
        {
            if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                float pflVolume = 0;

                if (MalcolmLegacy.CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle, true, ref pflVolume) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    sldrMixerMicListen.Value = pflVolume;
                }
            }
        }

        private void UpdateMuteForTheOutputVolumeOfAudioInputEndpoint()
        {
            if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                bool pbMute = false;

                if (MalcolmLegacy.CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle, ref pbMute) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                {
                    // The checkbox means listening, so it shows the inverse of mute.
                    ckboxMixerMicListen.IsChecked = !pbMute;
                }
            }
        }

        /// <summary>
        /// Invalid means no SoundCore monitoring control is known for the slider. A value of 1
        /// checks the box; a failed read unchecks and disables it.
        /// </summary>
        private void UpdateSoundcoreProprietryInputMonitoring( MalcolmControlID AID )
        {
            if ( AID == MalcolmControlID.Invalid )
                return;

            UInt32 dwValue;
            if ( MalCtrl.GetParamInt( AID, out dwValue ) )
            {
                ckboxMixerMicListen.IsChecked = ( dwValue == 1 );
                ckboxMixerMicListen.IsEnabled = true;
            }
            else
            {
                ckboxMixerMicListen.IsChecked = false;
                ckboxMixerMicListen.IsEnabled = false;
            }
        }

        /// <summary>
        /// The checkbox shows whether software monitoring from the source to the default playback
        /// endpoint is active; the reported encoding is not used.
        /// </summary>
        private void UpdateGlobalMonitorAudioInputEndpoint( string ASrcEndpointID )
        {
            string szEncoding;
            if ( MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus( ASrcEndpointID, AudioLibrary.PlaybackEndpointID, out szEncoding ) )
            {
                ckboxMixerMicListen.IsChecked = true;
            }
            else
                ckboxMixerMicListen.IsChecked = false;
        }

        /// <summary>
        /// Starts software monitoring to the default playback endpoint with default encoding and
        /// flags. On failure it shows the library's error message; it returns whether monitoring
        /// started.
        /// </summary>
        private bool StartGlobalMonitorAudioInputEndpoint(string ASrcEndpointID)
        {
            Util.PrintDebug("Start Software Input Monitoring");

            MalcolmLegacy.CTAUDENDPOINTRESULT ConvertResult = MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(ASrcEndpointID, AudioLibrary.PlaybackEndpointID, MalcolmLegacy.CTAUDENCODING_Default, MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default );

            if ( ConvertResult != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success )
                MalLgcyLib.ShowEncoderErrMessage( ConvertResult, AudioLibrary.PlaybackEndpointID, MalcolmLegacy.CTAUDENCODING_Default );

            return ConvertResult == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        private void StopGlobalMonitorAudioInputEndpoint(string ASrcEndpointID)
        {
            Util.PrintDebug("Stop Software Input Monitoring");
            MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(ASrcEndpointID, AudioLibrary.PlaybackEndpointID);
        }

        /// <summary>
        /// Registers once for all endpoints, with null IDs and user data 0, and reports true when
        /// already registered, so repeated selections reuse the same handle.
        /// </summary>
        private bool RegisterAudioEndpointMonitoringChangeCallback()
        {
            if (AudioEndpointMonitoringChangeHandle == IntPtr.Zero)
                return MalcolmLegacy.CSCTRegisterAudioEndpointMonitoringChangeCallback(null, null,
                    AudioEndpointMonitoringChangeCallbackProc, 0, ref AudioEndpointMonitoringChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            else 
                return true;
        }

        private void UnregisterAudioEndpointMonitoringChangeCallback()
        {
            if (AudioEndpointMonitoringChangeHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTUnregisterAudioEndpointMonitoringChangeCallback(AudioEndpointMonitoringChangeHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    AudioEndpointMonitoringChangeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Each handle is closed and zeroed on its own, so one failing does not stop the other.
        /// </summary>
        private void UnregisterOutputVolumeOfAudioInputEndpointHandle()
        {
            if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;
            }

            if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
            {
                if (MalcolmLegacy.CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    MuteForTheOutputVolumeOfAudioInputEndpointHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Same pattern for the two change registrations: each is released and zeroed on its own.
        /// </summary>
        private void UnregisterOutputVolumeOfAudioInputEndpointChangeCallback()
        {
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
        #endregion

        #region Mixer Settings Controls Callback

        /// <summary>
        /// Signatures used to post native control-change callbacks to the dispatcher.
        /// </summary>
        private delegate void MicBoostControlChangeCallbackFunction ();
        private delegate void MicAGCControlChangeCallbackFunction ();
        private delegate void MonitoringControlChangeCallbackFunction (string AEndpointID, MalcolmLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData);

        /// <summary>
        /// Shared by the boost and AGC registrations. It copies the data structure out of the
        /// pointer, then posts a UI update chosen by the part subtype; other subtypes are ignored.
        /// It always reports success to its caller.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMicControlChangeCallback( IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcData = new MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            CTRegisterControlChangeProcData = (MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if ( CTRegisterControlChangeProcData.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint )
            {
                this.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new MicBoostControlChangeCallbackFunction(HandleMicBoostControlChangeCallback));
            }
            else if ( CTRegisterControlChangeProcData.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint )
            {
                this.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new MicAGCControlChangeCallbackFunction(HandleMicAGCControlChangeCallback));
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Re-reads under the guard, so updating the slider does not write the value back.
        /// </summary>
        private void HandleMicBoostControlChangeCallback()
        {
            bUpdateUI = true;
            UpdateMicBoostValue();
            bUpdateUI = false;
        }

        private void HandleMicAGCControlChangeCallback()
        {
            bUpdateUI = true;
            UpdateMicAGCValue();
            bUpdateUI = false;
        }

        /// <summary>
        /// Forwards only monitoring volume and mute changes. The structure is copied on the
        /// callback thread, and only its fields and the user-data value are posted.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnMonitoringControlChangeCallback( IntPtr pCTRegisterControlChangeProcData, IntPtr lparamUserData)
        {
            MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA CTRegisterControlChangeProcData = new MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA();
            CTRegisterControlChangeProcData = (MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterControlChangeProcData, typeof(MalcolmLegacy.CTREGISTERCONTROLCHANGEPROC_DATA));

            if ( CTRegisterControlChangeProcData.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringVolume ||
                 CTRegisterControlChangeProcData.subtypePart == MalcolmLegacy.CTPARTSUBTYPE.CTPARTSUBTYPE_MonitoringMute )
            {
                this.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new MonitoringControlChangeCallbackFunction(HandleMonitoringControlChangeCallback),
                        CTRegisterControlChangeProcData.lpcwszAudEndpointID, CTRegisterControlChangeProcData.subtypePart, lparamUserData );
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// The manager updates its own sliders first. If the current slider is this endpoint's
        /// monitoring control and still has more than one channel, the balance sliders are re-read
        /// from its handle under the guard.
        /// </summary>
        private void HandleMonitoringControlChangeCallback( string AEndpointID, MalcolmLegacy.CTPARTSUBTYPE APARTSUBTYPE, IntPtr lparamUserData)
        {
            AudioMixerMgr.UpdateAudioMonitoringControl(AEndpointID, APARTSUBTYPE, lparamUserData);

            if ( CurrentMixerControl != null && CurrentMixerControl.MixerEndpointID == AEndpointID &&
                CurrentMixerControl.MixerControlType == CTMixerControl.CTMixerControlType.CTMixerOutVolOfAudioInput )
            {
                UInt32 dwVolCtrlChannelCount = 0;

                if ( MalcolmLegacy.CSCTGetVolumeChannelCountOfMonitoringControl( CurrentMixerControl.MonitoringHandle, ref dwVolCtrlChannelCount ) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success )
                {
                    if ( dwVolCtrlChannelCount > 1 )
                    {
                        bUpdateUI = true;

                        for (int i = 0;i < 8;i++)
                        {
                            SetMixerBalanceCtrls( CurrentMixerControl.MonitoringHandle,i, (int)dwVolCtrlChannelCount );
                        }
                        
                        bUpdateUI = false;
                    }
                }
            }

        }
        #endregion
        #region Audio Endpoint Monitoring
        /// <summary>
        /// Output-side monitoring changes are ignored; input-side changes post a refresh of the
        /// listen checkbox.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnAudioEndpointMonitoringChangeCallback(
            IntPtr pCTRegisterAudioEndpointMonitoringChangeProcData, int lparamUserData)
        {
            MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA CTRegisterAudioEndpointMonitoringChangeProcData =
                new MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA();
            CTRegisterAudioEndpointMonitoringChangeProcData = (MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA)
                Marshal.PtrToStructure(pCTRegisterAudioEndpointMonitoringChangeProcData, typeof(MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA));
            if (CTRegisterAudioEndpointMonitoringChangeProcData.fOutput == true)
            {
                // Nothing to do
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new Action(UpdateAudioEndpointMonitoringStatus));
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;

        }

        /// <summary>
        /// Only software monitoring state is refreshed here; the other modes have their own update
        /// paths.
        /// </summary>
        private void UpdateAudioEndpointMonitoringStatus()
        {
            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    UpdateGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID);
                }
            }
        }
        #endregion

        #region Mixer Settings Control Events
        /// <summary>
        /// User boost changes go to whichever back end InitializeMicBoostCtrls chose.
        /// </summary>
        private void sldrMicBoost_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (bUseSoundCoreMicBoost)
            {
                if ( CurrentSndCoreObject != null )
                {
                    CurrentSndCoreObject.SetParamFloat(MalcolmControlID.MicrophoneBoost, (float)sldrMixerMicBoost.Value);
                }
            }
            else
                AudioLibrary.SetMicBoostValue(MicBoostChangeHandle, (float)sldrMixerMicBoost.Value);
        }

        /// <summary>
        /// Switches the selection to the input selector: the slider is deselected, then settings
        /// are rebuilt with no slider, which shows the retask section.
        /// </summary>
        private void btnMixerRecInputDevice_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentMixerControl != null)
            {
                CurrentMixerControl.IsMixerSelected = false;
                CurrentMixerControl = null;
            }

            btnMixerRecInputDevice.IsChecked = true;

            InitializeSettingsCtrls(null);
        }

        /// <summary>
        /// Writes the tagged input ID to the playback SoundCore object. Any exception from the
        /// unboxing cast or the write is logged and swallowed.
        /// </summary>
        private void RadioButtonMixerInputDeviceClick(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                try
                {
                    UInt32 dwValue = (UInt32)( sender as RadioButton ).Tag;

                    if ( dwValue >= 0 )
                    {
                        SoundCoreObject AObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

                        if ( AObj != null )
                        {
                            AObj.SetParamInt( MalcolmControlID.MixerMultiplexInput, dwValue );
                        }
                    }
                }
                catch
                {
                    Util.PrintDebug("Error: Multiplex Input");
                }
            }
        }

        /// <summary>
        /// Click is raised only by user interaction, not when code sets IsChecked, so no guard is
        /// needed. Hardware mode sets mute to the inverse of the box, SoundCore mode writes 1 or 0
        /// to the stored control ID, and software mode starts or stops monitoring. A failed start
        /// unchecks the box again.
        /// </summary>
        private void ckboxMixerMicListen_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentMixerControl != null)
            {
                if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring)
                {
                    if (MuteForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
                        MalcolmLegacy.CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(MuteForTheOutputVolumeOfAudioInputEndpointHandle,
                            ckboxMixerMicListen.IsChecked == false, ref guidMixerSlider);
                }
                else if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoundcoreMonitoring)
                {
                    MalCtrl.SetParamInt(CurrentMixerControl.MalControlID, ckboxMixerMicListen.IsChecked == true ? 1U : 0U);
                }
                else if (CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerSoftwareMonitoring)
                {
                    if (ckboxMixerMicListen.IsChecked == true)
                    {
                        if (!StartGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID))
                            ckboxMixerMicListen.IsChecked = false;
                    }
                    else
                    {
                        StopGlobalMonitorAudioInputEndpoint(CurrentMixerControl.MixerEndpointID);
                    }
                }
            }
        }

        /// <summary>
        /// The panel's height feeds the bottom clamp in SetMixerSettingsPosition, so positioning is
        /// redone on every size change.
        /// </summary>
        private void gridMixerSettings_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetMixerSettingsPosition();
        }

        /// <summary>
        /// Listen volume is only writable in hardware monitoring mode, and only while its handle is
        /// open.
        /// </summary>
        private void sldrMixerMicListen_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (CurrentMixerControl != null && CurrentMixerControl.MixerListenToDevice == CTMixerControl.CTMixerListenToDeviceFlag.CTMixerHardwareMonitoring)
            {
                if (MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle != IntPtr.Zero)
                {
                    Util.PrintDebug("Set Master Vol for the Output Vol :" + sldrMixerMicListen.Value.ToString());
                    MalcolmLegacy.CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(MasterVolumeForTheOutputVolumeOfAudioInputEndpointHandle, true,
                        (float)sldrMixerMicListen.Value, ref guidMixerSlider);
                }
            }
        }

        /// <summary>
        /// No guard is needed because Click is raised by user input only.
        /// </summary>
        private void ckboxMixerMicAGC_Click(object sender, RoutedEventArgs e)
        {
            AudioLibrary.SetMicAGCValue(MicAGCChangeHandle, ckboxMixerMicAGC.IsChecked == true);
        }
        #endregion

        #region Mixer Mangement Control Events
        /// <summary>
        /// Switching sections hides the settings panel, and the storyboard completion handlers
        /// below pick a new selection. The null check covers a Checked event raised before
        /// gridMixerSettings has been assigned, such as during InitializeComponent.
        /// </summary>
        private void rbtnMixerPlayback_Checked(object sender, RoutedEventArgs e)
        {
            if (gridMixerSettings != null)
                gridMixerSettings.Visibility = Visibility.Collapsed;
        }

        private void rbtnMixerRecording_Checked(object sender, RoutedEventArgs e)
        {
            if (gridMixerSettings != null)
                gridMixerSettings.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Selection is redone after the section animation finishes, so SearchSettingsEnableControl
        /// checks panel visibility once the animation is done.
        /// </summary>
        private void ShowPlaybackStoryboard_Completed(object sender, EventArgs e)
        {
            ResetCurrentMixerControl();
        }

        private void ShowRecordingStoryboard_Completed(object sender, EventArgs e)
        {
            ResetCurrentMixerControl();
        }

        #endregion
    }
}
