/*
 * Builds and drives the speaker and headphone settings page: it reads each feature's value from
 * the MalcolmControl device layer into WPF controls and writes the user's changes back to it.
 * Setup waits until the page is loaded or ResetPage(true) runs; InitializePage then runs every
 * Initialize step, which decides which groups exist, before every Update step, which reads current
 * device values. After that, UpdateFeature routes device change notifications by control ID to the
 * matching Update methods, and Update methods that test a grid's visibility skip hidden groups.
 * The shared bUpdateUI flag is raised while controls are filled in, so the SelectionChanged and
 * ValueChanged handlers don't echo those programmatic changes back to the device. Speaker test
 * status from SpeakersCtrl is passed to the owner's callback on the UI thread. The speaker model
 * is kept in firmware or, without firmware support, in a per-user registry value matched against
 * SpeakerModelDB.
 */
#pragma warning disable 168
#pragma warning disable 414
#pragma warning disable 169
using CTSoundCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SpeakerPage.xaml
    /// </summary>
    public partial class SpeakerPage : MalcolmPage
    {
        /// <summary>
        /// Device-control layer that every read and write on this page goes through; set once in
        /// the constructor.
        /// </summary>
        private MalcolmControl MalCtrl;
        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Known speaker models, loaded in the constructor; used to fill cboxSpkModel and, without
        /// firmware support, to map a speaker config to a model ID.
        /// </summary>
        private SpeakerModelDB SpkModelDB;
        /// <summary>
        /// Full path of the calibrator executable, or empty when the product doesn't launch it or
        /// the file wasn't found; btnSpkCalibrator_Click starts it only when non-empty.
        /// </summary>
        private string sSpeakerCalibratorFilename;
        /// <summary>
        /// Owner callback told when a speaker test becomes ready (true) or ends (false); may be
        /// null, which HandleSpeakerTestingStateChanged checks.
        /// </summary>
        private SpeakerTestingFunction SpeakerTestingStateChanged;
        /// <summary>
        /// Public so the owner can invoke it when the active playback endpoint changes; it points
        /// at OnActivePlaybackEndpointChanged, which re-targets SpeakersCtrl.
        /// </summary>
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpointChanged;

        /// <summary>
        /// True while code is filling controls, so SelectionChanged, ValueChanged and the checkbox
        /// handlers that check it return without writing to the device.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the page has been initialized; while it is set, UpdateFeature ignores
        /// notifications because the controls haven't been filled yet.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set by InitializeBassManagement; UpdateBassManagement does nothing while it is false.
        /// </summary>
        bool bHasBassMgt = false;
        bool bSupportPhysicalSpkConfig = false;
        /// <summary>
        /// Set by InitializeSpkConfig; when false, UpdateSpeakerSize disables both full-range
        /// checkboxes instead of reading the size value.
        /// </summary>
        bool bSupportSpkSizeConfig = false;
        /// <summary>
        /// Set by InitializeSpeakerEQ; UpdateSpeakerEQList returns early while it is false.
        /// </summary>
        bool bHasSpeakerEQ = false;

        /// <summary>
        /// Wires the test status event and loads the model list and calibrator path, but reads no
        /// feature values; those are read later by InitializePage.
        /// </summary>
        public SpeakerPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, SpeakerTestingFunction AFunction)
        {
            this.InitializeComponent();
            SpeakersCtrl.SpeakerTestStatusChanged += OnSpeakerTestStatusChanged;

            // Headset products relabel the model section with a headphone-configuration string.
            if (ProductInfo.IsHeadsetProduct()) lblSpkModel.Content = MalcolmUtil.GetResourceString("resStrHPConfiguration");
            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            SpkModelDB = new SpeakerModelDB();
            SpkModelDB.LoadSpeakerModels();
            SpeakerTestingStateChanged = AFunction;
            InitializeSpeakerCalibrator();
            HandleActivePlaybackEndpointChanged = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpointChanged);
        }

        /// <summary>
        /// With AUpdateNow true the page is rebuilt at once; otherwise bFirstLaunch is set again so
        /// the rebuild happens on the next Loaded event and notifications are ignored until then.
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
        /// Only SpeakerHeadphone group notifications are handled, and only after the first
        /// initialization; each control ID refreshes just the controls that depend on it, all with
        /// bUpdateUI raised.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.SpeakerHeadphone) return;
            if (bFirstLaunch)
            {
                Util.PrintDebug("SpeakerPage: Do not need to update");
                return;
            }
            bUpdateUI = true;
            switch (AID)
            {
                // A change to any bass management setting reruns the Initialize step too, because
                // it also sets the group's visibility from the current model.
                case MalcolmControlID.SpkSwfMgtEnable:
                case MalcolmControlID.SpkSwfMgtFreqValue:
                case MalcolmControlID.SpkSwfBoostEnable:
                    InitializeBassManagement();
                    UpdateBassManagement();
                    break;
                case MalcolmControlID.SpkConfig:
                case MalcolmControlID.SpkPhysicalSpkConfig:
                case MalcolmControlID.SpkSizeSpkConfig:
                case MalcolmControlID.SpkEnumSpkConfig:
                    Util.PrintDebug("=====");
                    UpdateSpkConfig(AID);
                    Util.PrintDebug("-----");
                    break;
                case MalcolmControlID.SpkEnumMultiplexOutputs:
                case MalcolmControlID.SpkMultiplexOutput:
                    UpdateSpkHpMultiplex(AID);
                    break;
                // Headphone load settings have no controls here, so these IDs are accepted and
                // ignored.
                case MalcolmControlID.SpkHpLoadSettings:
                    break;
                case MalcolmControlID.SpkRetainHpLoadSettings:
                    break;
                case MalcolmControlID.SpkEnumSpeakerEQ:
                case MalcolmControlID.SpkEQ:
                    UpdateSpeakerEQ(AID);
                    break;
                case MalcolmControlID.SpkDirectMode:
                    UpdateDirectMode();
                    break;
                case MalcolmControlID.SpkStereoDirectMode:
                    UpdateStereoDirectMode();
                    break;
                case MalcolmControlID.SpkSPDIFInPassThrough:
                    UpdateSPDIFInPassThrough();
                    break;
                case MalcolmControlID.SpkSPDIFOutPassThrough:
                    UpdateSPDIFOutPassThrough();
                    break;
                case MalcolmControlID.SpkHighPowerAmplifier:
                    UpdateHighPowerAmplifier();
                    break;
                // A model change can alter the speaker layout, the visible panels and the preset,
                // so all three are refreshed in this order.
                case MalcolmControlID.SpkCurrentSpeakerModel:
                    UpdateSpeaker();
                    UpdateSpeakerModel();
                    UpdateSpeakerPreset();
                    break;
                case MalcolmControlID.SpkCurrentSpeakerModelSpeakerPreset:
                    UpdateSpeakerPreset();
                    break;
            }
            bUpdateUI = false;
        }

        /// <summary>
        /// First showing of the page triggers the full initialization; later Loaded events do
        /// nothing unless ResetPage(false) set bFirstLaunch again.
        /// </summary>
        void SpeakerPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Stops any running test and tells the owner testing is off, even if no test was running.
        /// </summary>
        public override void UnloadPage()
        {
            this.StopActivities();
            HandleSpeakerTestingStateChanged(false);
        }

        /// <summary>
        /// Returns the vertical offset of SpeakersCtrl's top-left corner within gridSpkHpMain;
        /// gridSpkHpMain must be an ancestor of SpeakersCtrl for TransformToAncestor to succeed.
        /// </summary>
        public double GetSpeakerCtrlOffsetY()
        {
            return SpeakersCtrl.TransformToAncestor(gridSpkHpMain).Transform(new Point(0, 0)).Y;
        }

        private void OnActivePlaybackEndpointChanged()
        {
            SetSpeakersCtrlEndpointID();
        }

        /// <summary>
        /// Dual-endpoint products follow the currently active playback endpoint; others always use
        /// the fixed playback endpoint.
        /// </summary>
        private void SetSpeakersCtrlEndpointID()
        {
            if (ProductInfo.SupportDualEndpoint())
                SpeakersCtrl.SpeakerEndpointID = AudioLibrary.ActivePlaybackEndpointID;
            else
                SpeakersCtrl.SpeakerEndpointID = AudioLibrary.PlaybackEndpointID;
        }

        /// <summary>
        /// Looks the calibrator up through the App Paths registry key and keeps the path only if
        /// the file exists, so a stale registry entry leaves the button inert.
        /// </summary>
        private void InitializeSpeakerCalibrator()
        {
            sSpeakerCalibratorFilename = "";
            if (ProductInfo.LaunchSpeakerCalibrator())
            {
                String sFileName = Util.GetHKLMRegistryAppPathsKey("SBSpkCal.exe");
                if (File.Exists(sFileName)) sSpeakerCalibratorFilename = sFileName;
            }
        }

        /// <summary>
        /// Stops the speaker test only if one is running; callers use it before any change that
        /// alters the speaker layout or output.
        /// </summary>
        public override void StopActivities()
        {
            if (SpeakersCtrl.SpeakerTesting()) SpeakersCtrl.StopSpeakersTest();
        }

        /// <summary>
        /// Order matters: controls are validated first, SpeakersCtrl gets its endpoint and MalCtrl
        /// before UpdateControls pushes speaker data into it. The owner window is assumed to be a
        /// MainWindow.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            SetSpeakersCtrlEndpointID();
            MainWindow MWnd = Application.Current.MainWindow as MainWindow;
            SpeakersCtrl.SetMalCtrl(MalCtrl, MWnd.IsBTAudioDevice());
            UpdateControls();
        }

        /// <summary>
        /// Each Initialize step decides whether a feature exists and sets its group's visibility;
        /// the matching Update steps depend on that visibility.
        /// </summary>
        private void InitializeControls()
        {
            bUpdateUI = true;
            InitializeSpkHpMultiplex();
            InitializeSpkConfig();
            InitializeDirectMode();
            InitializeStereoDirectMode();
            InitializeSPDIFInPassThrough();
            InitializeSPDIFOutPassThrough();
            InitializeHighPowerAmplifier();
            InitializeSpeakerEQ();
            InitializeBassManagement();
            bUpdateUI = false;
        }

        /// <summary>
        /// Multiplex and bass management are read before the speaker config; the config read stops
        /// any test and rebuilds the model list before the model and preset are selected.
        /// </summary>
        private void UpdateControls()
        {
            bUpdateUI = true;
            UpdateSpkHpMultiplex(MalcolmControlID.SpkEnumMultiplexOutputs);
            UpdateBassManagement();
            UpdateSpkConfig(MalcolmControlID.SpkEnumSpkConfig);
            UpdateDirectMode();
            UpdateStereoDirectMode();
            UpdateSPDIFInPassThrough();
            UpdateSPDIFOutPassThrough();
            UpdateHighPowerAmplifier();
            UpdateSpeakerModel();
            UpdateSpeakerPreset();
            ShowUpdateHeadphoneSpeakerEQ(false); // By default, we should not see the Speaker EQ part in the front panel, unless it is headphone
            bUpdateUI = false;
        }

        /// <summary>
        /// The bass group is shown only while the selected model is 0 (the "other models" entry
        /// added last by UpdateSpkModelList); both crossover sliders are set up from the same
        /// control ID.
        /// </summary>
        private void InitializeBassManagement()
        {
            bHasBassMgt = MalCtrl.ValidateParamInfo(MalcolmControlID.SpkSwfMgtEnable);
            if (bHasBassMgt)
            {
                Util.PrintDebug("Has Bass Management");
                gridSpkBassMgt.Visibility = (GetCurrentSpeakerModel() == 0) ? Visibility.Visible : Visibility.Hidden;

                // initialize slider
                MalcolmUtil.InitializeSlider(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq);
                MalcolmUtil.InitializeSlider(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq_XM7);
                // initialize checkbox
                MalcolmUtil.InitializeCheckbox(MalcolmControlID.SpkSwfBoostEnable, ckboxSpkSwfBoost);
            }
            else
            {
                gridSpkBassMgt.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The group is enabled when the enable flag reads successfully or model 1 is selected. The
        /// sliders and the boost box are refreshed only if they are visible, and a failed read
        /// gives 0 or unchecked. Both sliders always receive the same value.
        /// </summary>
        private void UpdateBassManagement()
        {
            if (bHasBassMgt)
            {
                Util.PrintDebug("UpdateBassManagement");
                bool bEnable;
                // GetParamBool's return reports whether the read worked; the flag itself comes
                // back through bEnable.
                if ((MalCtrl.GetParamBool(MalcolmControlID.SpkSwfMgtEnable, out bEnable)) || (GetCurrentSpeakerModel() == 1))
                {
                    Util.PrintDebug("(MalCtrl.GetParamBool(MalcolmControlID.SpkSwfMgtEnable, out AEnable) == true or is EMU speaker");
                    gridSpkBassMgt.IsEnabled = true;
                    ckboxSpkSwfMgt.IsChecked = bEnable;
                    if (sldrSpkCrossFreq.Visibility == Visibility.Visible)
                    {
                        double Value;
                        if (MalCtrl.GetParamDouble(MalcolmControlID.SpkSwfMgtFreqValue, out Value))
                        {
                            sldrSpkCrossFreq.Value = Value;
                            sldrSpkCrossFreq_XM7.Value = Value;
                        }
                        else
                        {
                            sldrSpkCrossFreq.Value = 0;
                            sldrSpkCrossFreq_XM7.Value = 0;
                        }
                    }
                    if (ckboxSpkSwfBoost.Visibility == Visibility.Visible)
                    {
                        if (MalCtrl.GetParamBool(MalcolmControlID.SpkSwfBoostEnable, out bEnable))
                            ckboxSpkSwfBoost.IsChecked = bEnable;
                        else
                            ckboxSpkSwfBoost.IsChecked = false;
                    }
                }
                else
                {
                    Util.PrintDebug("MalCtrl.GetParamBool(MalcolmControlID.SpkSwfMgtEnable, out AEnable) == false");
                    ckboxSpkSwfMgt.IsChecked = false;
                    ckboxSpkSwfBoost.IsChecked = false;
                    // The gridSpkBassMgt.Visibility not always is "Visibility.Visible". For example, in DX, the Scout SP model, if we choose the headphone config, then the gridSpkBassMgt.Visibility will be "Visibility.Hidden", then we cannot disable this grid.
                    if (gridSpkBassMgt.Visibility == Visibility.Visible)
                    {
                        gridSpkBassMgt.IsEnabled = false;
                    }
                }
            }
         }

        /// <summary>
        /// Records whether the physical-speaker and speaker-size controls exist; UpdateSpeakerSize
        /// relies on the size flag.
        /// </summary>
        private void InitializeSpkConfig()
        {
            // Validate the existence of Speaker Config
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkEnumSpkConfig, gridSpkHpConfig);

            bSupportPhysicalSpkConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkPhysicalSpkConfig);
            bSupportSpkSizeConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkSizeSpkConfig);
        }

        /// <summary>
        /// Does nothing unless the config grid is visible. A full enumeration rebuilds the model
        /// list, a config change also refreshes the model and preset, and physical or size changes
        /// only redraw the speakers.
        /// </summary>
        private void UpdateSpkConfig(MalcolmControlID AID)
        {
            if (gridSpkHpConfig.Visibility == Visibility.Visible)
            {
                switch(AID)
                {
                    case MalcolmControlID.SpkEnumSpkConfig:
                        StopActivities();               // 1st to stop playing speakers
                        UpdateSpkModelList();           // 2nd to update Supported Speaker Model List
                        UpdatePhysicalSpeaker();        // 3rd to Update Physical Speakers
                        UpdateSpeakerSize();            // 4th to update the SpkDEfs Value
                        UpdateSpeaker();                // 5th to avoid override the SPKDEFS Value
                        break;
                    case MalcolmControlID.SpkConfig:
                        StopActivities();
                        UpdatePhysicalSpeaker();
                        UpdateSpeakerSize();
                        UpdateSpeaker();
                        UpdateSpeakerModel();
                        UpdateSpeakerPreset();
                        break;
                    case MalcolmControlID.SpkPhysicalSpkConfig:
                        UpdatePhysicalSpeaker();
                        UpdateSpeaker();
                        break;
                    case MalcolmControlID.SpkSizeSpkConfig:
                        UpdateSpeakerSize();
                        UpdateSpeaker();
                        break;
                }
            }
        }

        /// <summary>
        /// UpdateDirectMode reads the device only while gridSpkDirectMode is Visible, so the
        /// visibility left on the grid here decides whether the checkbox is ever refreshed.
        /// </summary>
        private void InitializeDirectMode()
        {
            // Validate the existence of Direct Mode
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkDirectMode, gridSpkDirectMode);
        }

        /// <summary>
        /// A value of 1 checks the box and any other value clears it; a failed read disables the
        /// box but leaves its last check state.
        /// </summary>
        private void UpdateDirectMode()
        {
            if (gridSpkDirectMode.Visibility == Visibility.Visible)
            {
                uint AFValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkDirectMode, out AFValue))
                {
                    ckboxDirectMode.IsEnabled = true;
                    ckboxDirectMode.IsChecked = (AFValue == 1);
                }
                else
                {
                    ckboxDirectMode.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// UpdateStereoDirectMode is gated on this grid's visibility in the same way.
        /// </summary>
        private void InitializeStereoDirectMode()
        {
            // Validate the existence of Stereo DirectMode
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkStereoDirectMode, gridSpkStereoDirectMode);
        }

        /// <summary>
        /// Same rule as direct mode: 1 means checked, other values unchecked, and a failed read
        /// disables the box.
        /// </summary>
        private void UpdateStereoDirectMode()
        {
            if (gridSpkStereoDirectMode.Visibility == Visibility.Visible)
            {
                uint AFValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkStereoDirectMode, out AFValue))
                {
                    ckboxStereoDirectMode.IsEnabled = true;
                    ckboxStereoDirectMode.IsChecked = (AFValue == 1);
                }
                else
                {
                    ckboxStereoDirectMode.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The In pass-through update reads the device only while this grid is visible.
        /// </summary>
        private void InitializeSPDIFInPassThrough()
        {
            // Validate the existence of SPDIF In Pass Through
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkSPDIFInPassThrough, gridSPDIFInPassThrough);
        }

        /// <summary>
        /// 1 checks the box, other values clear it, and a failed read disables it without touching
        /// its check state.
        /// </summary>
        private void UpdateSPDIFInPassThrough()
        {
            if (gridSPDIFInPassThrough.Visibility == Visibility.Visible)
            {
                uint AFValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSPDIFInPassThrough, out AFValue))
                {
                    ckboxSPDIFInPassThrough.IsEnabled = true;
                    ckboxSPDIFInPassThrough.IsChecked = (AFValue == 1);
                }
                else
                {
                    ckboxSPDIFInPassThrough.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The Out pass-through update is gated on this grid's visibility.
        /// </summary>
        private void InitializeSPDIFOutPassThrough()
        {
            // Validate the existence of SPDIF Out Pass Through
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkSPDIFOutPassThrough, gridSPDIFOutPassThrough);
        }

        /// <summary>
        /// 1 checks the box, other values clear it, and a failed read disables it.
        /// </summary>
        private void UpdateSPDIFOutPassThrough()
        {
            if (gridSPDIFOutPassThrough.Visibility == Visibility.Visible)
            {
                uint AFValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSPDIFOutPassThrough, out AFValue))
                {
                    ckboxSPDIFOutPassThrough.IsEnabled = true;
                    ckboxSPDIFOutPassThrough.IsChecked = (AFValue == 1);
                }
                else
                {
                    ckboxSPDIFOutPassThrough.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The high-power amplifier update runs only while gridHighPowerAmp is visible.
        /// </summary>
        private void InitializeHighPowerAmplifier()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkHighPowerAmplifier, gridHighPowerAmp);
        }

        /// <summary>
        /// 1 checks the box, other values clear it, and a failed read disables it; the click
        /// handler asks the user to confirm before writing 1.
        /// </summary>
        private void UpdateHighPowerAmplifier()
        {
            if (gridHighPowerAmp.Visibility == Visibility.Visible)
            {
                uint AFValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkHighPowerAmplifier, out AFValue))
                {
                    ckboxHighPowerAmp.IsEnabled = true;
                    ckboxHighPowerAmp.IsChecked = (AFValue == 1);
                }
                else
                {
                    ckboxHighPowerAmp.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The selector grid stays collapsed unless the device offers the front-panel headphone
        /// output and the product doesn't put the toggle on the main window; UpdateSpkHpMultiplex
        /// acts only when it is visible.
        /// </summary>
        private void InitializeSpkHpMultiplex()
        {
            if (MalCtrl == null) return;
            if (MalCtrl.HasMultiplexOutputs(MalcolmControlID.SpkEnumMultiplexOutputs, etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone))
            {
                // Show the controls only for hardware with Analog/Dig functionalities
                // On laptops, the Speaker/Headphone switch toggle button is not shown here. For laptops, it will be shown on the main window
                if (ProductInfo.ShowSpeakerHeadphoneToggleOnMainWindow())
                {
                    gridSpkHpSelect.Visibility = Visibility.Collapsed;
                }
                else
                {
                    gridSpkHpSelect.Visibility = Visibility.Visible;
                }
            }
            else
                gridSpkHpSelect.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A full enumeration first sets which radio buttons exist and then selects the current
        /// one; a plain output change only reselects.
        /// </summary>
        private void UpdateSpkHpMultiplex(MalcolmControlID AID)
        {
            if (gridSpkHpSelect.Visibility == Visibility.Visible)
            {
                switch (AID)
                {
                    case MalcolmControlID.SpkEnumMultiplexOutputs:
                        UpdateMultiplexOutputs();
                        SelectCurrentMultiplexOutput();
                        break;
                    case MalcolmControlID.SpkMultiplexOutput:
                        SelectCurrentMultiplexOutput();
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the box when every bit of ASpk is in the maximum mask, and checks it when every
        /// bit is also in APhySpk. Example: AMaxPhySpk 0x3F, APhySpk 0x0F, ASpk 0x30 gives visible
        /// but unchecked. Outside the mask the box is collapsed, unless the product always shows
        /// optional speakers.
        /// </summary>
        private void CheckPhysicalSpeaker(uint AMaxPhySpk, uint APhySpk, uint ASpk, CheckBox ACheckBox)
        {
            if ((AMaxPhySpk & ASpk) == ASpk)
            {
                ACheckBox.Visibility = Visibility.Visible;

                // If the platform overrides the rule in Speaker IDX table (always shows optional speakers), we need to enable it.
                if (ProductInfo.AlwaysShowOptionalSpeakers())
                {
                    ACheckBox.IsEnabled = true;
                }
                ACheckBox.IsChecked = ((APhySpk & ASpk) == ASpk);
            }
            else
            {
                if (ProductInfo.AlwaysShowOptionalSpeakers())
                {
                    // If the platform overrides the rule in Speaker IDX table (always shows optional speakers), we will show all optional speakers except for this one.
                    if (ASpk == 1536)
                    {
                        ACheckBox.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        ACheckBox.Visibility = Visibility.Visible;
                        ACheckBox.IsEnabled = false;
                        ACheckBox.IsChecked = false;
                    }
                }
                else
                {
                    ACheckBox.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Reads the speaker index, physical config and size, sets the speaker checkboxes from the
        /// physical bits (0x30 rear, 0x08 sub, 0x04 center), and pushes both masks into
        /// SpeakersCtrl. Read failures leave 0, which clears the checkboxes.
        /// </summary>
        private void UpdateSpeaker()
        {
            uint ASpkDefs = 0, APhySpkDefs = 0, ASpkIdx = 0;
            MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out ASpkIdx);
            MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out APhySpkDefs);
            MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out ASpkDefs);

            // We need to check SPKIDX value here. Because in some laptops, it'll return "SpkDFs == 0" when the "port settings" in Linux utility shows "Internal Speakers, Headphone and Headphone Mic".
            if ((ASpkIdx & 0x80000000) == 0x80000000)
            {
                btnSpkTest.IsEnabled = false;
                SpeakersCtrl.EnableAllSpeakers(false);
            }
            else
            {
                btnSpkTest.IsEnabled = true;
                SpeakersCtrl.EnableAllSpeakers ( true);
            }

            // These actions require the stop of Speaker Test
            ckboxRearLeftRight.IsChecked = HasSpeakerConfig(APhySpkDefs, 0x30);
            if ( HasSpeakerConfig(APhySpkDefs, 0x08 ))
            {
                ckboxOptSpkSub.IsChecked =true;
                ckboxOptSpkSub_XM7.IsChecked=true;
            }
            else
            {
                ckboxOptSpkSub.IsChecked=false;
                ckboxOptSpkSub_XM7.IsChecked=false;
            }

            // We don't need to check the SpkDefs value if there is only "Front Left and Right" Speakers. Always can do "Full Range Front Left/Right".
            ckboxFrontLeftRightFullRange.IsEnabled = true;

            // We need to check the rear speaker validity.
            // The rear speaker only can exist when the full-range item for the front speakers are checked.
            if ( HasSpeakerConfig( APhySpkDefs, 0x30 ))
                ckboxRearLeftRightFullRange.IsEnabled= ckboxFrontLeftRightFullRange.IsChecked == true;
            else
                ckboxRearLeftRightFullRange.IsEnabled = false;

            ckboxOptSpkSub.IsChecked = HasSpeakerConfig(APhySpkDefs, 0x08);
            ckboxOptSpkSub_XM7.IsChecked = HasSpeakerConfig(APhySpkDefs, 0x08);
            ckboxOptSpkCenter.IsChecked = HasSpeakerConfig(APhySpkDefs, 0x04);
            
            // The rear speakers can only be full-range when the front speakers are full-range.
            if ( (!HasSpeakerConfig(ASpkDefs, 0x03)) && HasSpeakerConfig( ASpkDefs, 0x30) )
            {
                ASpkDefs &= ~0x30u;
            }

            // Set CT Speakers State
            SpeakersCtrl.InitializeSpeakers(APhySpkDefs);
            SpeakersCtrl.UpdateSpeakerSize(ASpkDefs);
        }

        private void UpdatePhysicalSpeaker()
        {
            // Do Nothing
        }

        /// <summary>
        /// Front full-range is checked when either front bit (0x01 or 0x02) is set. Rear full-range
        /// is then enabled and checked when 0x10 or 0x20 is set. Example: 0x11 checks both, 0x10
        /// checks neither and disables the rear box. A failed read leaves every control unchanged.
        /// </summary>
        private void UpdateSpeakerSize()
        {
            if (bSupportSpkSizeConfig)
            {
                uint ASpeakerSize;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out ASpeakerSize))
                {
                    ckboxFrontLeftRightFullRange.IsChecked = false;
                    if (((ASpeakerSize & 1) == 1) || ((ASpeakerSize & 2) == 2) ||( ((ASpeakerSize & 3) == 3)))
                    {
                        ckboxFrontLeftRightFullRange.IsChecked = true;
                    }

                    if ((bool)ckboxFrontLeftRightFullRange.IsChecked)
                    {
                        ckboxRearLeftRightFullRange.IsEnabled = true;
                        ckboxRearLeftRightFullRange.IsChecked = ((ASpeakerSize & 0x10) == 0x10) || ((ASpeakerSize & 0x20) == 0x20);
                    }
                    else
                    {
                        ckboxRearLeftRightFullRange.IsChecked = false;
                        ckboxRearLeftRightFullRange.IsEnabled = false;
                    }

                    SpeakersCtrl.UpdateSpeakerSize(ASpeakerSize);
                }
            }
            else
            {
                ckboxRearLeftRightFullRange.IsEnabled = false;
                ckboxFrontLeftRightFullRange.IsEnabled = false;
            }
        }

        /// <summary>
        /// The drop-down button is found by name in the combo box's template, so this has an effect
        /// only after the template is applied and only if it contains a ToggleButton with that
        /// name.
        /// </summary>
        private void EnableComboBoxDropDown(ComboBox AComboBox, Boolean AEnable)
        {
            object obj = AComboBox.Template.FindName("DropDownButton", AComboBox);
            if (obj != null && obj is ToggleButton)
                (obj as ToggleButton).Visibility = AEnable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the list from SpeakerModelDB in database order, then appends an "other models"
        /// entry tagged 0 and selects index 0. Every item's Tag is a uint model ID, which
        /// GetCurrentSpeakerModel and UpdateSpeakerModel cast back.
        /// </summary>
        private void UpdateSpkModelList()
        {
            cboxSpkModel.Items.Clear();
            cboxSpkModel.SelectedIndex = -1;
            SpeakerModelData ASpkModDat;
            for (int i = 0; i < SpkModelDB.GetSpeakerModelCount(); i++)
            {
                ASpkModDat = SpkModelDB.GetSpeakerModelData(i);
                AddComboBoxItem(cboxSpkModel, ASpkModDat.ModelID, ASpkModDat.ModelDisplayName);
            }
            String strResOthers = MalcolmUtil.GetResourceString("resStrOtherSpeakerModels");
            AddComboBoxItem(cboxSpkModel, 0, strResOthers);
            cboxSpkModel.SelectedIndex = 0;
        }

        private void InitializeSpeakerEQ()
        {
            bHasSpeakerEQ = MalCtrl.ValidateParamInfo(MalcolmControlID.SpkEnumSpeakerEQ);
        }

        /// <summary>
        /// Clears the EQ list and refills it with the presets for the current speaker config, then
        /// selects the device's current preset. Nothing changes if the config can't be read.
        /// </summary>
        private void UpdateSpeakerEQList()
        {
            if (!bHasSpeakerEQ) return;
            cboxSpeakerEQ.SelectedIndex = -1;
            cboxSpeakerEQ.Items.Clear();
            uint ASpeakerConfig;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out ASpeakerConfig))
            {
                List<_stEnumSpeakerEnhancementPresetV2> AEnumAcousTerPresetV2 = new List<_stEnumSpeakerEnhancementPresetV2>();
                if (MalCtrl.GetSpeakerEQList(MalcolmControlID.SpkEnumSpeakerEQ, ASpeakerConfig, AEnumAcousTerPresetV2))
                {
                    uint AEntryCount = (uint)AEnumAcousTerPresetV2.Count;
                    for (int i = 0; i < AEntryCount; i++)
                    {
                        AddSpeakerEQComboxItem(AEnumAcousTerPresetV2[i]);
                    }
                }
                else 
                {
                    // In internal test builds a failed enumeration still shows two named entries;
                    // they carry a uint tag, so GetCurrentSpeakerEQ rejects them and selecting one
                    // writes nothing.
                    if (MalcolmUtil.IsInternalTest())
                    {
                        AddComboBoxItem(cboxSpeakerEQ, 0, MalcolmUtil.GetSpeakerEQPresetName(0));
                        AddComboBoxItem(cboxSpeakerEQ, 0, MalcolmUtil.GetSpeakerEQPresetName(1));
                    }
                }
                SelectCurrentSpeakerEQ(ASpeakerConfig);
            }
            
        }

        /// <summary>
        /// The display name comes from the preset ID lookup, falling back to the preset's own name;
        /// a preset with no name from either source is left out of the list. The whole preset
        /// struct is stored in Tag for later selection.
        /// </summary>
        private void AddSpeakerEQComboxItem(_stEnumSpeakerEnhancementPresetV2 AEnumSpkEQPresetV2)
        {
            String ASpeakerEQDisplayName = MalcolmUtil.GetSpeakerEQPresetName(AEnumSpkEQPresetV2.presetId);
            if (ASpeakerEQDisplayName == "")
                ASpeakerEQDisplayName = Util.ConvertToString(AEnumSpkEQPresetV2.displayName);
            if (ASpeakerEQDisplayName != "")
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Foreground = MalcolmUtil.GetStandardPresetTextColor();
                item.Content = ASpeakerEQDisplayName;
                item.Tag = AEnumSpkEQPresetV2;
                cboxSpeakerEQ.Items.Add(item);
            }
        }

        /// <summary>
        /// A config of 0 means the caller has none, so it is read from the device. The item whose
        /// preset index equals the device's current EQ index is selected and its image loaded. If
        /// no item matches, the image is cleared.
        /// </summary>
        private void SelectCurrentSpeakerEQ(uint ASpeakerConfig)
        {
            if (cboxSpeakerEQ.Items.Count > 0)
            {
                uint ASpkConfig = ASpeakerConfig;
                if (ASpkConfig == 0)
                    MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out ASpkConfig);

                if (ASpkConfig != 0)
                {
                    uint AEQIndex = 0;
                    if (MalCtrl.GetCurrentSpeakerEQ(MalcolmControlID.SpkEQ, ASpkConfig, ref AEQIndex))
                    {
                        _stEnumSpeakerEnhancementPresetV2 AEnumSpkEQPresetV2;
                        int ACount = cboxSpeakerEQ.Items.Count;
                        for (int i = 0; i < ACount; i++)
                        {
                            if ((cboxSpeakerEQ.Items[i] as ComboBoxItem).Tag is _stEnumSpeakerEnhancementPresetV2)
                            {
                                AEnumSpkEQPresetV2 = (_stEnumSpeakerEnhancementPresetV2)(cboxSpeakerEQ.Items[i] as ComboBoxItem).Tag;
                                if (AEnumSpkEQPresetV2.SEPreset.index == AEQIndex)
                                {
                                    cboxSpeakerEQ.SelectedIndex = i;
                                    string imagePath = Util.ConvertToString(AEnumSpkEQPresetV2.imageFile);
                                    if (File.Exists(imagePath))
                                        imgSpeakerEQ.Source = BitmapFrame.Create(new Uri(imagePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                                    else
                                        imgSpeakerEQ.Source = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            
            if (cboxSpeakerEQ.SelectedIndex == -1)
            {
                imgSpeakerEQ.Source = null;
            }
        }

        /// <summary>
        /// A list change rebuilds the list; a plain EQ change only reselects, passing 0 so the
        /// config is read again.
        /// </summary>
        private void UpdateSpeakerEQ(MalcolmControlID AID)
        {
            if (AID == MalcolmControlID.SpkEnumSpeakerEQ)
            {
                UpdateSpeakerEQList();
            }
            else if (AID == MalcolmControlID.SpkEQ)
            {
                SelectCurrentSpeakerEQ(0);
            }
        }

        /// <summary>
        /// Showing the EQ grid also refills its list; hiding it only collapses the grid, so
        /// UpdateControls never reads the EQ list.
        /// </summary>
        private void ShowUpdateHeadphoneSpeakerEQ(Boolean AShow)
        {
            if (AShow)
            {
                gridSpeakerEQ.Visibility = Visibility.Visible;
                UpdateSpeakerEQ(MalcolmControlID.SpkEnumSpeakerEQ);
            }
            else
                gridSpeakerEQ.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Ignored while the list is filled programmatically; otherwise writes the selected
        /// preset's config and index to the device.
        /// </summary>
        private void cboxSpeakerEQ_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (bUpdateUI)
                return;
            uint ASpkConfig=0, AEQIndex = 0;
            if (GetCurrentSpeakerEQ(ref ASpkConfig, ref AEQIndex))
            {
                MalCtrl.SetCurrentSpeakerEQ(MalcolmControlID.SpkEQ, ASpkConfig, AEQIndex);
            }
        }

        /// <summary>
        /// Returns true only when the selected item carries a preset struct, copying its speaker
        /// config and index out. Items with any other tag, no selection, or a failed cast return
        /// false.
        /// </summary>
        private Boolean GetCurrentSpeakerEQ(ref uint ASpeakerConfig, ref uint ASpeakerEQIndex)
        {
            if (cboxSpeakerEQ.SelectedIndex >= 0)
            {
                try
                {
                    ComboBoxItem item = (ComboBoxItem)cboxSpeakerEQ.SelectedItem;
                    if (item != null)
                    {
                        if (item.Tag is _stEnumSpeakerEnhancementPresetV2)
                        {
                            ASpeakerConfig = ((_stEnumSpeakerEnhancementPresetV2)item.Tag).SEPreset.speakerConfig;
                            ASpeakerEQIndex = ((_stEnumSpeakerEnhancementPresetV2)item.Tag).SEPreset.index;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                catch
                {
                    Util.PrintDebug("Error: Speaker EQ Selection Changed");
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Both radios start collapsed; an output item of 1 shows the speaker radio and 0 shows the
        /// headphone radio. If enumeration fails in an internal test build the radios keep their
        /// previous visibility. The toggle is shown when at least one radio is.
        /// </summary>
        private void UpdateMultiplexOutputs()
        {
            List<_stEnumMultiplexOutputsItemsData> AItems = new List<_stEnumMultiplexOutputsItemsData>();
            if (MalCtrl.GetMultiplexOutputsList(MalcolmControlID.SpkEnumMultiplexOutputs, AItems))
            {
                rbtnSpkHpSelectHp.Visibility = Visibility.Collapsed;
                rbtnSpkHpSelectSpk.Visibility = Visibility.Collapsed;
                for (int i = 0; i < AItems.Count; i++)
                {
                    if (AItems[i].dwItem ==1)
                        rbtnSpkHpSelectSpk.Visibility = Visibility.Visible;
                    if (AItems[i].dwItem ==0)
                        rbtnSpkHpSelectHp.Visibility = Visibility.Visible;
                }
            }
            else
                if (!MalcolmUtil.IsInternalTest())
                {
                    rbtnSpkHpSelectHp.Visibility = Visibility.Collapsed;
                    rbtnSpkHpSelectSpk.Visibility = Visibility.Collapsed;
                }
            // We need to show the content control in the group box header for podium, in this case, the bellow condition should be true
            if ((rbtnSpkHpSelectHp.Visibility == Visibility.Visible) || (rbtnSpkHpSelectSpk.Visibility == Visibility.Visible))
                tbtnSpkHpSwitch.Visibility = Visibility.Visible;
            else
                tbtnSpkHpSwitch.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 1 selects speakers and 0 headphones; other values change no radio. The toggle then
        /// mirrors the headphone radio, so checked means headphones.
        /// </summary>
        private void SelectCurrentMultiplexOutput()
        {
            uint AValue;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out AValue))
            {
                if (AValue == 1) rbtnSpkHpSelectSpk.IsChecked = true;
                if (AValue == 0) rbtnSpkHpSelectHp.IsChecked = true;

                tbtnSpkHpSwitch.IsChecked = rbtnSpkHpSelectHp.IsChecked;
            }
        }

        /// <summary>
        /// Tag holds a uint ID; GetCurrentSpeakerModel and UpdateSpeakerModel unbox it as uint, so
        /// callers must pass uint.
        /// </summary>
        private void AddComboBoxItem(ComboBox AComboBox, uint ASpkConfigID, String AContent)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Foreground = MalcolmUtil.GetComboboxTextColor();
            item.Content = AContent;
            item.Tag = ASpkConfigID;
            AComboBox.Items.Add(item);
        }

        /// <summary>
        /// True only when every bit of ASpk is set. Example: config 0x10 with mask 0x30 gives
        /// false, 0x3F with 0x30 gives true.
        /// </summary>
        private bool HasSpeakerConfig(uint ASpkConfig, uint ASpk)
        {
            return ((ASpkConfig & ASpk) == ASpk);
        }

        /// <summary>
        /// Click is raised only by user clicks, not by setting IsChecked in code, so this handler
        /// needs no bUpdateUI check.
        /// </summary>
        private void ckboxSpkSwfMgt_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.SpkSwfMgtEnable, ckboxSpkSwfMgt.IsChecked == true);
        }

        /// <summary>
        /// Both crossover sliders share this handler and write the same control ID; ValueChanged
        /// fires for programmatic changes too, hence the bUpdateUI check.
        /// </summary>
        private void sldrSpkSwfMgt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;
            if (sender == sldrSpkCrossFreq)
            {
                MalCtrl.SetParamDouble(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq.Value);
            }
            else
            {
                MalCtrl.SetParamDouble(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq_XM7.Value);
            }
        }

        /// <summary>
        /// Stops any running test before applying the newly chosen model.
        /// </summary>
        private void cboxSpkModel_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (bUpdateUI)
                return;
            uint ASpkModel = GetCurrentSpeakerModel();
            if (ASpkModel >=0)
            {
                StopActivities();
                SetCurrentDeviceSpeakerModel(ASpkModel);
            }
        }

        /// <summary>
        /// Returns the selected item's uint tag, or 0 when nothing is selected or the tag can't be
        /// read, so "no selection" can't be told apart from the "other models" entry tagged 0.
        /// </summary>
        private uint GetCurrentSpeakerModel()
        {
            if (cboxSpkModel.SelectedIndex >= 0)
            {
                try
                {
                    ComboBoxItem item = (ComboBoxItem)cboxSpkModel.SelectedItem;
                    if (item != null)
                    {
                        return (uint)item.Tag;
                    }
                    else
                        return 0;
                }
                catch
                {
                    Util.PrintDebug("Error: Speaker Model Selection Changed");
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Builds the physical speaker mask from the visible, checked boxes, starting from front
        /// 0x03. Example: center only gives 0x07 and 0x3F03F; nothing extra gives 0x03 and 0x3003.
        /// The second value is written to SpkConfig and the mask to the physical config, and then
        /// the graphics are rebuilt.
        /// </summary>
        private void ckboxOptSpk_Click(object sender, RoutedEventArgs e)
        {
            if (bUpdateUI)
                return;
            uint ASpkIdxValue = 0x03;
            uint ASpkDefsValue;
            uint AFullRange = 0x3003;
            MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out ASpkDefsValue);

            // Check FL/FR first
            if (sender == ckboxFrontLeftRight)
            {
                // Clicking the front pair can't uncheck it; front left and right are always part
                // of the mask.
                ckboxFrontLeftRight.IsChecked = true;
            }

            // Check FC
            if ((ckboxOptSpkCenter.Visibility == Visibility.Visible) && (ckboxOptSpkCenter.IsChecked == true))
            {
                ASpkIdxValue |= 0x04;
                AFullRange = 0x3F03F;
            }

            // Check SUB
            if (GetCurrentSpeakerModel() == 0)
            {
                if ((ckboxOptSpkSub.Visibility == Visibility.Visible) && (ckboxOptSpkSub.IsChecked == true))
                {
                    ASpkIdxValue |= 0x08;
                    AFullRange = 0x3F03F;
                }
            }
            else
            {
                if ((ckboxOptSpkSub_XM7.Visibility == Visibility.Visible) && (ckboxOptSpkSub_XM7.IsChecked == true))
                {
                    ASpkIdxValue |= 0x08;
                    AFullRange = 0x3F03F;
                }
            }
            // Check RL/RR
            if ((ckboxRearLeftRight.Visibility == Visibility.Visible) && (ckboxRearLeftRight.IsChecked == true))
            {
                ASpkIdxValue |= 0x10;
                ASpkIdxValue |= 0x20;
                AFullRange = 0x3F03F;
            }

            MalCtrl.SetParamInt(MalcolmControlID.SpkConfig, AFullRange);  // SpkDefs
            MalCtrl.SetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, ASpkIdxValue);   // SpkIdx
            SpeakersCtrl.InitializeSpeakers(ASpkIdxValue);
        }

        /// <summary>
        /// Builds a speaker-size mask from the full-range boxes and the current config. Example:
        /// front and rear checked with config 0x0C gives 0x03 | 0x08 | 0x30 | 0x04 = 0x3F. Front
        /// unchecked also disables the rear box, but its checked state still adds 0x30.
        /// </summary>
        private void ckboxFullRange_Click(object sender, RoutedEventArgs e)
        {
            if (bUpdateUI)
                return;
            uint AFRValue;
            uint ASpkDefs =0;
            MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out AFRValue);

            // Front Left/Right Speakers
            if (ckboxFrontLeftRightFullRange.IsChecked == true)
            {
                ASpkDefs |= 0x03;
                // Rear full-range becomes available only when the rear speakers are checked.
                ckboxRearLeftRightFullRange.IsEnabled = ckboxRearLeftRight.IsChecked == true;
            }
            else
            {
                ckboxRearLeftRightFullRange.IsEnabled = false;
            }

            // Subwoofer
            if (HasSpeakerConfig(AFRValue, 0x08))
            {
                ASpkDefs |= 0x08;
            }

            // Rear Left/Right Speakers
            if (ckboxRearLeftRightFullRange.IsChecked == true)
            {
                ASpkDefs |= 0x30;
                if (HasSpeakerConfig(AFRValue, 0x04))
                {
                    ASpkDefs |= 0x04;
                }
            }
            // The Driver will update the Speaker Config according to SpkSize value. So, here just update the SpkSize value.
            MalCtrl.SetParamInt(MalcolmControlID.SpkSizeSpkConfig, ASpkDefs);
        }

        private void ckboxSpkSwfBoost_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.SpkSwfBoostEnable, ckboxSpkSwfBoost.IsChecked == true);
        }

        /// <summary>
        /// Ready and Ended are forwarded to the owner as true and false, Started turns the button
        /// into Stop, and Ended restores the Test label.
        /// </summary>
        private void OnSpeakerTestStatusChanged(SpeakerTestStatusID AID)
        {
            switch(AID)
            {
                case SpeakerTestStatusID.SpeakerTestEnable :
                    btnSpkTest.IsEnabled = true;
                    break;
                case SpeakerTestStatusID.SpeakerTestDisable:
                    btnSpkTest.IsEnabled = false;
                    break;
                case SpeakerTestStatusID.SpeakerTestReady:
                    OnSpeakerTestingStateChanged(true);
                    break;
                case SpeakerTestStatusID.SpeakerTestStarted:
                    btnSpkTest.Content = MalcolmUtil.GetResourceString("resStrStop");
                    break;
                case SpeakerTestStatusID.SpeakerTestEnded:
                    OnSpeakerTestingStateChanged(false);
                    btnSpkTest.Content = MalcolmUtil.GetResourceString("resStrTest");
                    break;
            }
        }
        /// <summary>
        /// Dispatcher.Invoke runs the callback on the page's UI thread and blocks the calling
        /// thread until it finishes.
        /// </summary>
        private void OnSpeakerTestingStateChanged(Boolean ASpeakerTestStart)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SpeakerTestingFunction(HandleSpeakerTestingStateChanged), ASpeakerTestStart);
        }

        private void HandleSpeakerTestingStateChanged(Boolean ASpeakerTestStart)
        {
            if (SpeakerTestingStateChanged != null)
                SpeakerTestingStateChanged(ASpeakerTestStart);
        }

        /// <summary>
        /// One button toggles the test: it stops a running test or starts a new one.
        /// </summary>
        private void btnSpkTest_Click(object sender, RoutedEventArgs e)
        {
            if (SpeakersCtrl.SpeakerTesting())
                SpeakersCtrl.StopSpeakersTest();
            else
                SpeakersCtrl.StartSpeakersTest();
        }


        /// <summary>
        /// The headphone radio and the toggle pass "not checked", so checking either selects
        /// headphones; the speaker radio passes "checked", so checking it selects speakers.
        /// </summary>
        private void rbtnSpkHpSelectSpkHpClick(object sender, RoutedEventArgs e)
        {
            if (sender == rbtnSpkHpSelectHp)
                SelectSpeakersHeadphonesMux(rbtnSpkHpSelectHp.IsChecked != true);
            else if (sender == rbtnSpkHpSelectSpk)
                SelectSpeakersHeadphonesMux(rbtnSpkHpSelectSpk.IsChecked == true);
            else if (sender == tbtnSpkHpSwitch)
                SelectSpeakersHeadphonesMux(tbtnSpkHpSwitch.IsChecked != true);
        }
        private void SelectSpeakersHeadphonesMux(Boolean ASelectSpeakers)
        {
            etMultiplexOutputs AValue = ASelectSpeakers ? etMultiplexOutputs.eMultiplexOutput_FrontPanel_Speaker : etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone;
            MalCtrl.SetParamInt(MalcolmControlID.SpkMultiplexOutput, (uint)AValue);
        }

        /// <summary>
        /// Checked also fires when SelectCurrentMultiplexOutput sets a radio in code, so a
        /// device-side output change stops the test too.
        /// </summary>
        private void SpeakersHeadphonesMux_Checked(object sender, RoutedEventArgs e)
        {
            StopActivities();
        }

        private void btnSpkCalibrator_Click(object sender, RoutedEventArgs e)
        {
            if (sSpeakerCalibratorFilename != "")
                MalcolmUtil.ProcessStart(sSpeakerCalibratorFilename);
        }

        private void ckboxDirectMode_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamInt(MalcolmControlID.SpkDirectMode, (uint)(ckboxDirectMode.IsChecked == true ? 1 : 0));
        }

        private void btnDirectModeInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrDirectModeInfoTitle"), MalcolmUtil.GetResourceString("resStrDirectModeInfoText"));
            vPopup.ShowDialog();
        }

        private void ckboxSPDIFInPassThrough_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamInt(MalcolmControlID.SpkSPDIFInPassThrough, (uint)(ckboxSPDIFInPassThrough.IsChecked == true ? 1 : 0));
        }

        private void btnSPDIFInPassThroughInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrSPDIFInPassThroughInfoTitle"), MalcolmUtil.GetResourceString("resStrSPDIFInPassThroughInfoText"));
            vPopup.ShowDialog();
        }

        private void ckboxStereoDirectMode_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamInt(MalcolmControlID.SpkStereoDirectMode, (uint)(ckboxStereoDirectMode.IsChecked == true ? 1 : 0));
        }

        private void btnStereoDirectModeInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrDirectModeInfoTitle"), MalcolmUtil.GetResourceString("resStrDirectModeInfoText"));
            vPopup.ShowDialog();
        }

        private void ckboxSPDIFOutPassThrough_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamInt(MalcolmControlID.SpkSPDIFOutPassThrough, (uint)(ckboxSPDIFOutPassThrough.IsChecked == true ? 1 : 0));
        }

        private void btnSPDIFOutPassThroughInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrSPDIFOutPassThroughInfoTitle"), MalcolmUtil.GetResourceString("resStrSPDIFOutPassThroughInfoText"));
            vPopup.ShowDialog();
        }

        /// <summary>
        /// Turning the amplifier on needs a Yes to a warning whose default is No; on No the box is
        /// unchecked in code, which doesn't raise Click again. Turning it off writes 0 with no
        /// prompt.
        /// </summary>
        private void ckboxHighPowerAmp_Click(object sender, RoutedEventArgs e)
        {
            if (ckboxHighPowerAmp.IsChecked == true)
            {
                // Show a warning message
                if (MessageBox.Show(MalcolmUtil.GetResourceString("resStrHighPowerAmpWarning"),
                                    MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoTitle"),
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    MalCtrl.SetParamInt(MalcolmControlID.SpkHighPowerAmplifier, 1);
                }
                else
                {
                    ckboxHighPowerAmp.IsChecked = false;
                }
            }
            else
            {
                MalCtrl.SetParamInt(MalcolmControlID.SpkHighPowerAmplifier, 0);
            }
        }

        private void btnHighPowerAmpInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoTitle"), MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoText"));
            vPopup.ShowDialog();
        }

        private Boolean IsCurrentConfigHeadphone()
        {
            return false;
        }

        private void btnSubwooferInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup vPopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrSubwooferInfoTitle"), MalcolmUtil.GetResourceString("resStrSubwooferInfoText"));
            vPopup.ShowDialog();
        }

        /// <summary>
        /// Model and preset control exists when the device validates the current speaker model
        /// parameter; every model method branches on this.
        /// </summary>
        private Boolean TestFirmwareForSpeakerModelSupport()
        {
            return MalCtrl.ValidateParamInfo(MalcolmControlID.SpkCurrentSpeakerModel);
        }

        /// <summary>
        /// Selects the combo item whose tag equals the device's model; if several match, the last
        /// one wins. With firmware support, model 0 shows the generic panel and bass group and any
        /// other model shows the model panel. Without it, a non-zero model shows the firmware
        /// warning instead.
        /// </summary>
        private void UpdateSpeakerModel()
        {
            UInt32 AModelID = GetCurrentDeviceSpeakerModel();
            foreach (ComboBoxItem item in cboxSpkModel.Items)
            {
                if ((uint)item.Tag == AModelID)
                {
                    cboxSpkModel.SelectedItem = item;
                }
            }
            if (TestFirmwareForSpeakerModelSupport())
            {                
                if (AModelID == 0)
                {
                    gridOtherModelProperties.Visibility = Visibility.Visible;
                    gridSpkModelProperties.Visibility = Visibility.Collapsed;
                    gridSpkBassMgt.Visibility = Visibility.Visible;
                }
                else
                {
                    gridOtherModelProperties.Visibility = Visibility.Collapsed;
                    gridSpkModelProperties.Visibility = Visibility.Visible;
                    gridSpkBassMgt.Visibility = Visibility.Hidden;
                }
                tboxUpdateFirmwareWarning.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridOtherModelProperties.Visibility = (AModelID == 0) ? Visibility.Visible : Visibility.Collapsed;
                gridSpkBassMgt.Visibility = gridOtherModelProperties.Visibility;
                gridSpkModelProperties.Visibility = Visibility.Hidden;
                tboxUpdateFirmwareWarning.Visibility = (AModelID != 0) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs only with firmware support and a selected model other than 0; preset values 1, 2
        /// and 0 select their radio, and any other value leaves the radios unchanged.
        /// </summary>
        private void UpdateSpeakerPreset()
        {
            if ( TestFirmwareForSpeakerModelSupport())
            {                
                if (cboxSpkModel.SelectedIndex < 0) return;
                uint AValue;
                ComboBoxItem item = (ComboBoxItem)cboxSpkModel.Items[cboxSpkModel.SelectedIndex];
                if ((uint)item.Tag != 0)
                {
                    if (MalCtrl.GetParamInt(MalcolmControlID.SpkCurrentSpeakerModelSpeakerPreset, out AValue))
                    {
                        switch (AValue)
                        {
                            case 1:
                                rbtnSpkModelEQ1.IsChecked = true;
                                break;
                            case 2:
                                rbtnSpkModelEQ2.IsChecked = true;
                                break;
                            case 0:
                                rbtnSpkModelEQ0.IsChecked = true;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any sender other than the first two preset radios writes preset 0.
        /// </summary>
        private void rbtnSpkModelEQ_Click(object sender, RoutedEventArgs e)
        {
            uint AValue;
            if (sender == rbtnSpkModelEQ1)
            {
                AValue = 1;
            }
            else if (sender == rbtnSpkModelEQ2)
            {
                AValue = 2;
            }
            else
            {
                AValue = 0;
            }
            MalCtrl.SetParamInt(MalcolmControlID.SpkCurrentSpeakerModelSpeakerPreset, AValue);
        }

        /// <summary>
        /// With firmware support the model is read from the device. Otherwise the per-user
        /// SpeakerModel value (default "1") is checked: "0" returns 0, and any other value returns
        /// the first database model whose SpeakerConfig equals the device SpkConfig, or 0 if none
        /// match.
        /// </summary>
        private uint GetCurrentDeviceSpeakerModel()
        {
            if ( TestFirmwareForSpeakerModelSupport())
            {
                uint AModelID;
                MalCtrl.GetParamInt(MalcolmControlID.SpkCurrentSpeakerModel, out AModelID);
                return AModelID;
            }
            else
            {
                String ASpkModel = MalcolmUtil.GetCurrentUserRegistryKey("", "SpeakerModel", "1");
                if (ASpkModel != "0")
                {
                    uint ASpkPhySpkDefs, ASpkSzDefs, ASpkDefs;
                    MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out ASpkDefs);
                    MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out ASpkPhySpkDefs);
                    MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out ASpkSzDefs);

                    SpeakerModelData ASpkModDat;
                    for (int i = 0; i < SpkModelDB.GetSpeakerModelCount(); i++)
                    {
                        ASpkModDat = SpkModelDB.GetSpeakerModelData(i);
                        if (ASpkModDat.SpeakerConfig == ASpkDefs)
                        {
                            return ASpkModDat.ModelID;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// With firmware support only the device value is written, and the panels refresh when
        /// UpdateFeature receives SpkCurrentSpeakerModel. Otherwise the model is saved per user,
        /// its SpeakerConfig applied when the model is known, and the panels refreshed here.
        /// </summary>
        private void SetCurrentDeviceSpeakerModel(uint nSpkModel)
        {
            if (TestFirmwareForSpeakerModelSupport())
            {
                MalCtrl.SetParamInt(MalcolmControlID.SpkCurrentSpeakerModel, nSpkModel);
            }
            else
            {
                MalcolmUtil.SetCurrentUserRegistryKey("", "SpeakerModel", nSpkModel.ToString());
                SpeakerModelData ASpkModDat = SpkModelDB.FindSpeakerModelData(nSpkModel);
                if (ASpkModDat != null)
                    MalCtrl.SetParamInt(MalcolmControlID.SpkConfig, ASpkModDat.SpeakerConfig);
                UpdateSpeakerModel();
            }
        }
    }
}
