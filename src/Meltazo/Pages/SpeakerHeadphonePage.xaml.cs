/*
 * Keeps the speaker/headphone settings controls in step with device parameters read and written
 * through MalCtrl, and drives the speaker test control SpeakersCtrl. The page is built either on
 * its first Loaded event or by ResetPage(true). InitializeControls first decides which groups are
 * visible and caches capability flags, then UpdateControls reads the current values, because every
 * Update method checks that visibility or those flags. Afterwards, UpdateFeature routes each
 * change notification to the matching Update method by control ID, and click handlers write user
 * choices back with SetParam calls. While the page fills controls itself, bUpdateUI is set so that
 * the SelectionChanged and ValueChanged handlers do not echo those values back to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;

using CTSoundCore;      // For _stEnumMultiplexOutputsItemsData
using System.Windows.Threading;

namespace Meltazo
{
    /// <summary> 
    /// Interaction logic for SpeakerHeadphonePage.xaml 
    /// </summary>
    public partial class HeadphonePage : MalcolmPage
    {
        /// <summary>
        /// Source and sink for every device parameter on this page: the Update methods read through
        /// its GetParam calls and the click handlers write through its SetParam calls. Only
        /// InitializeSpkHpMultiplex checks it for null.
        /// </summary>
        private MalcolmControl MalCtrl;
        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Full path of the calibrator executable, or an empty string when none was found. The
        /// empty value collapses the button and makes its click do nothing.
        /// </summary>
        private string sSpeakerCalibratorFilename;
        /// <summary>
        /// Callback supplied by the constructor's caller. It is invoked with true when a speaker
        /// test becomes ready, and with false when a test ends or the page unloads.
        /// </summary>
        private SpeakerTestingFunction SpeakerTestingStateChanged;
        /// <summary>
        /// Public delegate bound to OnActivePlaybackEndpointChanged, so outside code can make the
        /// page re-target SpeakersCtrl when the active playback endpoint changes.
        /// </summary>
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpointChanged;

        /// <summary>
        /// True while the page writes controls programmatically. cboxSpeakerEQ_SelectionChanged,
        /// sldrSpkSwfMgt_ValueChanged and cboxSpkConfig_SelectionChanged return early while it is
        /// set. The Click handlers do not check it, because WPF raises Click only for user
        /// interaction and not when IsChecked is set in code.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Stays true until the page has been built. While it is true, UpdateFeature ignores
        /// notifications, and the next Loaded event builds the page. ResetPage(false) sets it back
        /// to true to defer a rebuild.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// True only when the selected speaker configuration equals 0x103f63f. It selects the
        /// rear-pair checkbox label and is forwarded to SpeakersCtrl.Pseudo71.
        /// </summary>
        private bool bPseudo71 = false;
        /// <summary>
        /// Cached by InitializeSpkConfig from whether the device has the physical-speaker control.
        /// When it is false, UpdatePhysicalSpeaker just hides gridOptSpk.
        /// </summary>
        private bool bSupportPhysicalSpkConfig = false;
        /// <summary>
        /// Cached by InitializeSpkConfig. When it is false, UpdateSpeakerSize hides
        /// gridFullRangeSpk.
        /// </summary>
        private bool bSupportSpkSizeConfig = false;
        /// <summary>
        /// Set by InitializeHeadphoneLoadSettings. It gates the showing of gridHpOutGain and both
        /// headphone load update methods.
        /// </summary>
        private bool bHasHeadphoneOut = false;
        /// <summary>
        /// Set by InitializeSpeakerEQ. It gates the showing of the EQ grid in
        /// SelectCurrentSpkConfig and the list rebuild in UpdateSpeakerEQList.
        /// </summary>
        private bool bHasSpeakerEQ = false;
        
        //
        //---------------------Methods from MalcolmPage------------------------//
        public HeadphonePage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, SpeakerTestingFunction AFunction)
        {
            // Must run before anything below, because the named XAML controls such as SpeakersCtrl
            // and lblSpkConfig exist only after it.
            InitializeComponent();
            // Test status events from the speaker control drive the test button's state and label,
            // and the SpeakerTestingStateChanged callback.
            SpeakersCtrl.SpeakerTestStatusChanged += OnSpeakerTestStatusChanged;
            if (ProductInfo.IsHeadsetProduct())
                lblSpkConfig.Content = MalcolmUtil.GetResourceString("resStrHPConfiguration");

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            SpeakerTestingStateChanged = AFunction;
            // Runs once per page instance, so the calibrator's presence is checked only at
            // construction.
            InitializeSpeakerCalibrator();
            HandleActivePlaybackEndpointChanged = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpointChanged);
        }

        /// <summary>
        /// With AUpdateNow true the page is rebuilt at once. With false the rebuild is deferred to
        /// the next Loaded event by setting bFirstLaunch again.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow){
                bFirstLaunch = false;
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

        /// <summary>
        /// Only SpeakerHeadphone group notifications are handled. Each case re-reads only the part
        /// of the page tied to that control ID.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.SpeakerHeadphone)
                return;

            if (bFirstLaunch)
            {
                Util.PrintDebug("SpeakerHeadphonePage: Do not need to update");
                return;
            }
            else
            {
                // Guards the switch so that control values written by the Update methods are not
                // sent back to the device by the change handlers.
                bUpdateUI = true;
                switch (AID)
                {
                    case MalcolmControlID.SpkSwfMgtEnable:
                    case MalcolmControlID.SpkSwfMgtFreqValue:
                    case MalcolmControlID.SpkSwfBoostEnable:
                        // Re-validating first lets the bass grid's visibility follow current
                        // support before UpdateBassManagement checks that visibility.
                        InitializeBassManagement();   // Not much effort, so let's do it every time
                        UpdateBassManagement();
                        break;

                    case MalcolmControlID.SpkConfig:
                    case MalcolmControlID.SpkPhysicalSpkConfig:
                    case MalcolmControlID.SpkSizeSpkConfig:
                    case MalcolmControlID.SpkEnumSpkConfig:
                        UpdateSpkConfig(AID);
                        break;

                    case MalcolmControlID.SpkEnumMultiplexOutputs:
                    case MalcolmControlID.SpkMultiplexOutput:
                        UpdateSpkHpMultiplex(AID);
                        break;

                    case MalcolmControlID.SpkHpLoadSettings:
                        // The retain checkbox is refreshed as well, because its enabled state
                        // depends on whether rbtnHpHighGain ends up checked.
                        UpdateHeadphoneLoadSettings();
                        UpdateRetainHeadphoneLoadSettings();
                        break;

                    case MalcolmControlID.SpkRetainHpLoadSettings:
                        UpdateRetainHeadphoneLoadSettings();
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
                }
                bUpdateUI = false;
            }
        }

        /// <summary>
        /// Builds the page only on the first load, so returning to the page does not re-read
        /// everything unless ResetPage(false) has set bFirstLaunch again.
        /// </summary>
        private void SpeakerHpPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        public override void UnloadPage()
        {
            // Stops any running test, then reports false through the callback, so the host sees
            // testing as ended when the page unloads.
            StopActivities();
            HandleSpeakerTestingStateChanged(false);
        }

        public double GetSpeakerCtrlOffsetY()
        {
            // Returns the vertical offset of SpeakersCtrl's top-left corner within gridSpkHpMain.
            return SpeakersCtrl.TransformToAncestor(gridSpkHpMain).Transform(new System.Windows.Point(0, 0)).Y;
        }

        private void OnActivePlaybackEndpointChanged()
        {
            SetSpeakersCtrlEndpointID();
        }

        private void SetSpeakersCtrlEndpointID()
        {
            // Dual-endpoint products follow the currently active playback endpoint. Other products
            // always use the library's playback endpoint.
            if (ProductInfo.SupportDualEndpoint())
                SpeakersCtrl.SpeakerEndpointID = AudioLibrary.ActivePlaybackEndpointID;
            else
                SpeakersCtrl.SpeakerEndpointID = AudioLibrary.PlaybackEndpointID;
        }

        //
        //-------------------Speaker Calibrator--------------------------------//
        //
        private void InitializeSpeakerCalibrator()
        {
            sSpeakerCalibratorFilename = "";
            // The lookup runs only for products that launch the calibrator. Otherwise the path
            // stays empty and the button is collapsed.
            if (ProductInfo.LaunchSpeakerCalibrator())
            {
                // The path comes from the App Paths registry entry for the executable, and it is
                // kept only if that file exists on disk.
                string RegPath = Util.GetHKLMRegistryAppPathsKey("SBSpkCal.exe");
                if (System.IO.File.Exists(RegPath))
                    sSpeakerCalibratorFilename = RegPath;
            }

            // Collapsed rather than Hidden, so the missing button takes no layout space.
            btnSpkCalibrator.Visibility = ((sSpeakerCalibratorFilename == "")? System.Windows.Visibility.Collapsed: System.Windows.Visibility.Visible);
        }

        //
        //--------------------Speaker Test-------------------------------------//
        //
        public override void StopActivities()
        {
            // Stops only a running test, so callers can invoke this on any settings change whether
            // or not a test is active.
            if (SpeakersCtrl.SpeakerTesting())
                SpeakersCtrl.StopSpeakersTest();
        }
        //
        //-----------------------------------------------------//
        //
        private void InitializePage()
        {
            // InitializeControls must come first: it sets the group visibilities and capability
            // flags that every Update method tests before reading values.
            InitializeControls();
            UpdateControls();
            SetSpeakersCtrlEndpointID();
            MainWindow MWnd = System.Windows.Application.Current.MainWindow as MainWindow;
            // Hands the control object to the speaker test control, together with whether the main
            // window reports a Bluetooth audio device.
            SpeakersCtrl.SetMalCtrl(MalCtrl, MWnd.IsBTAudioDevice());
        }

        private void InitializeControls()
        {
            // Guard against echoing values set during initialization, such as slider setup, back
            // to the device.
            bUpdateUI = true;
            InitializeSpkHpMultiplex();
            InitializeSpkConfig();
            InitializeDirectMode();
            InitializeStereoDirectMode();
            InitializeSPDIFInPassThrough();
            InitializeSPDIFOutPassThrough();
            InitializeHighPowerAmplifier();
            InitializeHeadphoneLoadSettings();
            InitializeSpeakerEQ();
            InitializeBassManagement();
            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            // Passing the enumeration IDs makes each group rebuild its lists and output
            // visibility, not just reselect the current value.
            UpdateSpkHpMultiplex(MalcolmControlID.SpkEnumMultiplexOutputs);
            UpdateBassManagement();
            UpdateSpkConfig(MalcolmControlID.SpkEnumSpkConfig);   // Don't change sequence
            UpdateDirectMode();
            UpdateStereoDirectMode();
            UpdateSPDIFInPassThrough();
            UpdateSPDIFOutPassThrough();
            UpdateHighPowerAmplifier();
            // Load settings must precede the retain setting: UpdateRetainHeadphoneLoadSettings
            // enables its checkbox from rbtnHpHighGain.IsChecked, which this call sets.
            UpdateHeadphoneLoadSettings();
            UpdateRetainHeadphoneLoadSettings();
            bUpdateUI = false;
        }

        //
        //---------------------Bass Management-----------------------------//
        //
        private void InitializeBassManagement()
        {
            // ValidateControl on the enable parameter decides whether gridSpkBassMgt is visible,
            // which the next line tests. The slider and boost checkbox are set up only when the
            // grid is shown.
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkSwfMgtEnable, gridSpkBassMgt);
            if (gridSpkBassMgt.Visibility == System.Windows.Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq);
                MalcolmUtil.InitializeCheckbox(MalcolmControlID.SpkSwfBoostEnable, ckboxSpkSwfBoost);
            }
        }

        /// <summary>
        /// If the enable flag cannot be read, the whole bass group is unchecked and disabled. When
        /// it can, the slider and boost checkbox are read only if they are visible, and a failed
        /// read shows 0 or unchecked.
        /// </summary>
        private void UpdateBassManagement()
        {
            if (gridSpkBassMgt.Visibility == System.Windows.Visibility.Visible)
            {
                bool bVal;
                if (MalCtrl.GetParamBool(MalcolmControlID.SpkSwfMgtEnable, out bVal))
                {
                    gridSpkBassMgt.IsEnabled = true;
                    ckboxSpkSwfMgt.IsChecked = bVal;

                    if (sldrSpkCrossFreq.Visibility == System.Windows.Visibility.Visible)
                    {
                        double dVal;
                        if (MalCtrl.GetParamDouble(MalcolmControlID.SpkSwfMgtFreqValue, out dVal))
                            sldrSpkCrossFreq.Value = dVal;
                        else
                            sldrSpkCrossFreq.Value = 0;
                    }

                    if (ckboxSpkSwfBoost.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (MalCtrl.GetParamBool(MalcolmControlID.SpkSwfBoostEnable, out bVal))
                            ckboxSpkSwfBoost.IsChecked = bVal;
                        else
                            ckboxSpkSwfBoost.IsChecked = false;
                    }

                }
                else
                {
                    ckboxSpkSwfMgt.IsChecked = false;
                    ckboxSpkSwfBoost.IsChecked = false;
                    gridSpkBassMgt.IsEnabled = false;
                }

            }
        }

        //
        //-----------------------Speaker/Headphone Configuration----------------//
        //
        private void InitializeSpkConfig()
        {
            // Grid visibility comes from the configuration enumeration control. Physical-speaker
            // and speaker-size support are cached for UpdatePhysicalSpeaker and UpdateSpeakerSize.
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkEnumSpkConfig, gridSpkHpConfig);
            bSupportPhysicalSpkConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkPhysicalSpkConfig);
            bSupportSpkSizeConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkSizeSpkConfig);
        }

        /// <summary>
        /// An enumeration change rebuilds the whole list, and a configuration change only
        /// reselects. Both stop any running test first and then refresh the physical-speaker and
        /// size groups, which depend on the selected configuration.
        /// </summary>
        private void UpdateSpkConfig(MalcolmControlID AID)
        {
            if (gridSpkHpConfig.Visibility == System.Windows.Visibility.Visible)
            {
                switch (AID)
                {
                    case MalcolmControlID.SpkEnumSpkConfig:
                        StopActivities();
                        UpdateSpkConfigList();
                        UpdatePhysicalSpeaker();
                        UpdateSpeakerSize();
                        break;

                    case MalcolmControlID.SpkConfig:
                        StopActivities();
                        SelectCurrentSpkConfig();
                        UpdatePhysicalSpeaker();
                        UpdateSpeakerSize();
                        break;

                    case MalcolmControlID.SpkPhysicalSpkConfig:
                        UpdatePhysicalSpeaker();
                        break;

                    case MalcolmControlID.SpkSizeSpkConfig:
                        UpdateSpeakerSize();
                        break;
                }
            }
        }

        private void InitializeDirectMode()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkDirectMode, gridSpkDirectMode);
        }

        /// <summary>
        /// A parameter value of 1 checks the box and any other value clears it. If the read fails,
        /// the checkbox is disabled and keeps its previous checked state.
        /// </summary>
        private void UpdateDirectMode()
        {
            if (gridSpkDirectMode.Visibility == System.Windows.Visibility.Visible)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkDirectMode, out uiVal))
                {
                    ckboxDirectMode.IsEnabled = true;
                    ckboxDirectMode.IsChecked = (uiVal == 1);
                }
                else
                {
                    ckboxDirectMode.IsEnabled = false;
                }
            }
        }

        private void InitializeStereoDirectMode()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkStereoDirectMode, gridSpkStereoDirectMode);
        }

        /// <summary>
        /// Same pattern as UpdateDirectMode: a value of 1 means checked, and a failed read disables
        /// the checkbox.
        /// </summary>
        private void UpdateStereoDirectMode()
        {
            if (gridSpkStereoDirectMode.Visibility == System.Windows.Visibility.Visible)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkStereoDirectMode, out uiVal))
                {
                    ckboxStereoDirectMode.IsEnabled = true;
                    ckboxStereoDirectMode.IsChecked = (uiVal == 1);
                }
                else
                {
                    ckboxStereoDirectMode.IsEnabled = false;
                }
            }
        }

        private void InitializeSPDIFInPassThrough()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkSPDIFInPassThrough, gridSPDIFInPassThrough);
        }

        /// <summary>
        /// Same pattern for S/PDIF input pass-through: 1 means checked, and a failed read disables
        /// the checkbox.
        /// </summary>
        private void UpdateSPDIFInPassThrough()
        {
            if (gridSPDIFInPassThrough.Visibility == System.Windows.Visibility.Visible)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSPDIFInPassThrough, out uiVal))
                {
                    ckboxSPDIFInPassThrough.IsEnabled = true;
                    ckboxSPDIFInPassThrough.IsChecked = (uiVal == 1);
                }
                else
                {
                    ckboxSPDIFInPassThrough.IsEnabled = false;
                }
            }
        }

        private void InitializeSPDIFOutPassThrough()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkSPDIFOutPassThrough, gridSPDIFOutPassThrough);
        }

        /// <summary>
        /// Same pattern for S/PDIF output pass-through: 1 means checked, and a failed read disables
        /// the checkbox.
        /// </summary>
        private void UpdateSPDIFOutPassThrough()
        {
            if (gridSPDIFOutPassThrough.Visibility == System.Windows.Visibility.Visible)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSPDIFOutPassThrough, out uiVal))
                {
                    ckboxSPDIFOutPassThrough.IsEnabled = true;
                    ckboxSPDIFOutPassThrough.IsChecked = (uiVal == 1);
                }
                else
                {
                    ckboxSPDIFOutPassThrough.IsEnabled = false;
                }
            }
        }

        private void InitializeHighPowerAmplifier()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkHighPowerAmplifier, gridHighPowerAmp);
        }

        /// <summary>
        /// Same pattern for the high power amplifier: 1 means checked. Turning it on from the UI
        /// goes through the confirmation in ckboxHighPowerAmp_Click.
        /// </summary>
        private void UpdateHighPowerAmplifier()
        {
            if (gridHighPowerAmp.Visibility == System.Windows.Visibility.Visible)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkHighPowerAmplifier, out uiVal))
                {
                    ckboxHighPowerAmp.IsEnabled = true;
                    ckboxHighPowerAmp.IsChecked = (uiVal == 1);
                }
                else
                {
                    ckboxHighPowerAmp.IsEnabled = false;
                }
            }
        }

        //
        //----------------Speaker/Headphone Multiplexing-----------------------//
        //
        private void InitializeSpkHpMultiplex()
        {
            // Hide Speakers/Headphones Multiplexing if this feature is not supported by the device
            if (MalCtrl == null)
                return;

            // The selector is shown only when the device lists the front-panel headphone output
            // and the product does not put the toggle on the main window. Hidden keeps the grid's
            // layout space.
            if (MalCtrl.HasMultiplexOutputs(MalcolmControlID.SpkEnumMultiplexOutputs,
                                            etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone))
            {
                if (ProductInfo.ShowSpeakerHeadphoneToggleOnMainWindow())
                {
                    gridSpkHpSelect.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    gridSpkHpSelect.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
                gridSpkHpSelect.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Does nothing while the selector is hidden. An enumeration change recomputes which
        /// buttons are visible and then selects, while an output change only selects.
        /// </summary>
        private void UpdateSpkHpMultiplex(MalcolmControlID AID)
        {
            if (gridSpkHpSelect.Visibility == System.Windows.Visibility.Visible)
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

        //
        //---------------------------------------------------------------------//
        //
        private void CheckPhysicalSpeaker(UInt32 AMaxPhySpk, UInt32 APhySpk, UInt32 ASpk, System.Windows.Controls.CheckBox ACheckBox)
        {
            // ASpk may span several bits, such as 0x600 or 0x30, and all of them must be present
            // in the available mask. For example, with AMaxPhySpk 0x3f and ASpk 0x600, 0x3f &
            // 0x600 is 0, so the unavailable branch runs. The checked state likewise needs every
            // bit of ASpk set in APhySpk.
            if ((AMaxPhySpk & ASpk) == ASpk)
            {
                ACheckBox.Visibility = System.Windows.Visibility.Visible;
                // IsEnabled is set to true only in always-show mode. Otherwise this method leaves
                // the enabled state unchanged.
                if (ProductInfo.AlwaysShowOptionalSpeakers())
                {
                    ACheckBox.IsEnabled = true;
                }
                ACheckBox.IsChecked = (((APhySpk & ASpk) == ASpk));
            }
            else
            {
                // In always-show mode an unavailable speaker appears disabled and unchecked,
                // except the side pair, which is hidden. Outside that mode, unavailable speakers
                // are simply hidden.
                if (ProductInfo.AlwaysShowOptionalSpeakers())
                {
                    if (ASpk == 0x600)   /* ASpk == milestone.h : SPKCFG_BIT_SIDE */
                    {
                        // Hide Side Speaker
                        ACheckBox.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        ACheckBox.Visibility = System.Windows.Visibility.Visible;
                        ACheckBox.IsEnabled = false;
                        ACheckBox.IsChecked = false;
                    }
                }
                else
                {
                    ACheckBox.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Shows the optional-speaker checkboxes for the speakers the selected configuration
        /// allows, checks them from the device value, and forwards that value to SpeakersCtrl. It
        /// relies on bPseudo71 already being set, so it runs after SelectCurrentSpkConfig.
        /// </summary>
        private void UpdatePhysicalSpeaker()
        {
            if (bSupportPhysicalSpkConfig) {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out uiVal))
                {
                    // When the top bit of the physical value is set, the optional grid is hidden,
                    // but SpeakersCtrl still receives the value below.
                    if ((uiVal & 0x80000000) == 0x80000000)
                    {
                        gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        UInt32 uiSpkCfg = GetCurrentSpeakerConfig();
                        UInt32 uiCurMaxPhySpk = 0;

                        // Bits 12 to 23 of the selected configuration hold the allowed
                        // physical-speaker mask. For example, 0x103f63f >> 12 is 0x103f, and &
                        // 0xfff gives 0x03f. That mask contains 0x4, 0x8 and 0x30 but not 0x600,
                        // so center, sub and rear can appear while side cannot.
                        if (uiSpkCfg != 0)
                            uiCurMaxPhySpk = ((uiSpkCfg >> 12) & 0x0fff);
                        // Zero means no selection or an empty field. In internal test mode it is
                        // replaced with 0x3f so that the checkboxes can still be shown.
                        if ((uiCurMaxPhySpk == 0) && (MalcolmUtil.IsInternalTest()))
                        {
                            uiCurMaxPhySpk = 0x3f; //5.1 : ATE
                        }

                        if (uiCurMaxPhySpk == 0)
                        {
                            gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            gridOptSpk.Visibility = System.Windows.Visibility.Visible;
                            CheckPhysicalSpeaker(uiCurMaxPhySpk, uiVal, 0x4, ckboxOptSpkCenter);
                            CheckPhysicalSpeaker(uiCurMaxPhySpk, uiVal, 0x008, ckboxOptSpkSub);
                            CheckPhysicalSpeaker(uiCurMaxPhySpk, uiVal, 0X600, ckboxOptSpkSide);
                            CheckPhysicalSpeaker(uiCurMaxPhySpk, uiVal, 0X30, ckboxOptSpkRear);
                            // In always-show mode the grid is hidden for headphone configurations.
                            // Otherwise the label is disabled when none of center, sub or rear is
                            // enabled. The side checkbox is not part of this test.
                            if (ProductInfo.AlwaysShowOptionalSpeakers())
                            {
                                if (IsCurrentConfigHeadphone())
                                {
                                    gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
                                }
                                else
                                {
                                    if (!ckboxOptSpkSub.IsEnabled && !ckboxOptSpkCenter.IsEnabled && !(ckboxOptSpkRear.IsEnabled))
                                    {
                                        lblOptSpk.IsEnabled = false;
                                    }
                                    else
                                    {
                                        lblOptSpk.IsEnabled = true;
                                    }
                                }
                            }
                            if (bPseudo71)
                                ckboxOptSpkRear.Content = MalcolmUtil.GetResourceString("resStrSideRearPair");
                            else
                                ckboxOptSpkRear.Content = MalcolmUtil.GetResourceString("resStrRearPair");

                            // If none of the four checkboxes ended up visible, the grid is hidden
                            // so that no empty group appears.
                            if ((ckboxOptSpkCenter.Visibility != System.Windows.Visibility.Visible) &&
                                (ckboxOptSpkSub.Visibility != System.Windows.Visibility.Visible) &&
                                (ckboxOptSpkSide.Visibility != System.Windows.Visibility.Visible) &&
                                (ckboxOptSpkRear.Visibility != System.Windows.Visibility.Visible))
                            {
                                gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
                            }

                        }
                    }

                    // The raw device value, including its top bit, is passed on whether or not the
                    // grid is shown.
                    SpeakersCtrl.UpdatePhysicalSpeakers(uiVal);
                }
                else
                {
                    gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                gridOptSpk.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Mirrors the device's speaker-size value in the front and surround full-range checkboxes,
        /// limited to the speakers in the selected configuration, and forwards the value to
        /// SpeakersCtrl. A top bit in the value hides the group.
        /// </summary>
        private void UpdateSpeakerSize()
        {
            if (bSupportSpkSizeConfig)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out uiVal))
                {
                    if ((uiVal & 0x80000000) == 0x80000000)
                    {
                        gridFullRangeSpk.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        if (ProductInfo.AlwaysShowSpeakerSize())
                        {
                            // In always-show mode the group is re-enabled here, because a failed
                            // read below may have disabled it earlier.
                            lblFullRangeSpk.IsEnabled = true;
                            ckboxFullRgFrontLR.IsEnabled = true;
                            ckboxFullRgSurSpk.IsEnabled = true;
                        }

                        UInt32 uiSpkCfg = GetCurrentSpeakerConfig();
                        UInt32 uiCurSpkMsk = 0;

                        // The low 12 bits of the selected configuration are its speaker mask. For
                        // example, 0x103f63f & 0xfff gives 0x63f.
                        if (uiSpkCfg != 0)
                            uiCurSpkMsk = (uiSpkCfg & 0x0fff);
                        if ((uiCurSpkMsk == 0) && (MalcolmUtil.IsInternalTest()))
                        {
                            uiCurSpkMsk = 0x3f; //5.1 : ATE
                        }

                        if (uiCurSpkMsk == 0)
                        {
                            gridFullRangeSpk.Visibility = System.Windows.Visibility.Hidden;
                        }
                        else
                        {
                            // The front checkbox is checked when either the 0x1 or the 0x2 bit is
                            // set in the size value.
                            ckboxFullRgFrontLR.IsChecked = (((uiVal & 0x01) == 0x01) || ((uiVal & 0x02) == 0x02));
                            // The surround checkbox appears only if the configuration has any of
                            // 0x4, 0x10, 0x20, 0x200 or 0x400. With mask 0x63f, 0x4 is present, so
                            // it is shown. It is checked only when the front box is checked and
                            // the size value has any of those bits, and it is enabled only while
                            // the front box is checked.
                            if ((HasSpeakerConfig(uiCurSpkMsk, 0x4)) || (HasSpeakerConfig(uiCurSpkMsk, 0x10)) 
                                || (HasSpeakerConfig(uiCurSpkMsk, 0x20)) || (HasSpeakerConfig(uiCurSpkMsk, 0x200)) 
                                || (HasSpeakerConfig(uiCurSpkMsk, 0x400)))
                            {
                                ckboxFullRgSurSpk.Visibility = System.Windows.Visibility.Visible;
                                ckboxFullRgSurSpk.IsChecked = (ckboxFullRgFrontLR.IsChecked == true) &&
                                                                ((HasSpeakerConfig(uiVal, 0x4)) || (HasSpeakerConfig(uiVal, 0x010))
                                                                    || (HasSpeakerConfig(uiVal, 0x020)) || (HasSpeakerConfig(uiVal, 0x200))
                                                                    || (HasSpeakerConfig(uiVal, 0x400)));
                                ckboxFullRgSurSpk.IsEnabled = (ckboxFullRgFrontLR.IsChecked == true);
                            }
                            else
                            {
                                ckboxFullRgSurSpk.Visibility = System.Windows.Visibility.Hidden;
                            }
                            gridFullRangeSpk.Visibility = System.Windows.Visibility.Visible;
                        }
                    }

                    SpeakersCtrl.UpdateSpeakerSize(uiVal);
                }
                else
                {
                    // When the read fails, always-show mode keeps a disabled group visible for
                    // non-headphone configurations. In every other case the group is hidden.
                    if (ProductInfo.AlwaysShowSpeakerSize() && (!IsCurrentConfigHeadphone()))
                    {
                        gridFullRangeSpk.Visibility = System.Windows.Visibility.Visible;
                        lblFullRangeSpk.IsEnabled = false;
                        ckboxFullRgFrontLR.IsEnabled = false;
                        ckboxFullRgSurSpk.IsEnabled = false;
                    }
                    else
                        gridFullRangeSpk.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                gridFullRangeSpk.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void EnableComboBoxDropDown(System.Windows.Controls.ComboBox AComboBox, bool AEnable)
        {
            // Looks up the template part named DropDownButton in cboxSpkConfig's template and
            // shows or collapses it. FindName returns null before the template is applied, and the
            // null check covers that case.
            object DropDownToggle = this.cboxSpkConfig.Template.FindName("DropDownButton", cboxSpkConfig);
            if (DropDownToggle != null  && DropDownToggle is System.Windows.Controls.Primitives.ToggleButton)
                (DropDownToggle as System.Windows.Controls.Primitives.ToggleButton).Visibility = ((AEnable)? System.Windows.Visibility.Visible: System.Windows.Visibility.Collapsed);
        }

        /// <summary>
        /// Rebuilds the configuration list from the device enumeration and skips masks that have no
        /// display string. Each item's Tag is a boxed UInt32 mask, which GetCurrentSpeakerConfig
        /// and SelectCurrentSpkConfig unbox.
        /// </summary>
        private void UpdateSpkConfigList()
        {
            cboxSpkConfig.SelectedIndex = -1;
            cboxSpkConfig.Items.Clear();

            List<_stEnumSpeakerConfigData> SpkConfigDataList = new List<_stEnumSpeakerConfigData>();
            if (MalCtrl.GetSpkConfigList(MalcolmControlID.SpkEnumSpkConfig, SpkConfigDataList))
            {
                for (int i = 0; i < SpkConfigDataList.Count; i++)
                {
                    string s = MalcolmUtil.GetSpeakerConfigStr(SpkConfigDataList[i].speakerMask);
                    if (s != ("")) {
                        this.AddComboBoxItem(cboxSpkConfig, SpkConfigDataList[i].speakerMask, s);
                    }
                }
            }
            else if (MalcolmUtil.IsInternalTest())
            {
                // Internal test fallback. Every entry but the last is tagged 0xff, so matching by
                // Tag can reach only the first 0xff entry or the last entry.
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStrBuildInSpeakers"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStrHeadphones"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStrSpeakers"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStrStereo"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStrQuadraphonic"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStr51Surround"));
                this.AddComboBoxItem(cboxSpkConfig, 0xff, MalcolmUtil.GetResourceString("resStr71Surround"));
                this.AddComboBoxItem(cboxSpkConfig, 0x103f63f, MalcolmUtil.GetResourceString("resStr71EXSurround"));
            }

            // The drop-down button is shown only when there is more than one configuration to pick
            // from.
            EnableComboBoxDropDown(cboxSpkConfig, (cboxSpkConfig.Items.Count > 1));

            SelectCurrentSpkConfig();
        }

        /// <summary>
        /// Selects the item whose Tag equals the device's current configuration and applies that
        /// configuration's side effects. If the read fails or no item matches, SpeakersCtrl gets 0
        /// and both headphone-only groups are hidden.
        /// </summary>
        private void SelectCurrentSpkConfig()
        {
            bPseudo71 = false;

            UInt32 uiVal;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out uiVal))
            {
                // In internal test mode an unset configuration is treated as 0x103f63f so that a
                // selection still happens.
                if ((uiVal == 0) && (MalcolmUtil.IsInternalTest()))
                {
                    uiVal = 0x103f63f;  //7.1 : ATE
                }

                for (int i = 0; i < cboxSpkConfig.Items.Count; i++)
                {
                    // This unboxing requires the Tag to be a boxed UInt32, which is what
                    // AddComboBoxItem stores.
                    if ((UInt32)(cboxSpkConfig.Items[i] as System.Windows.Controls.ComboBoxItem).Tag == uiVal)
                    {
                        cboxSpkConfig.SelectedIndex = i;
                        bPseudo71 = (uiVal == 0x103f63f);   // see Milestone.h
                        // The top bit marks a headphone configuration, the same test as
                        // IsCurrentConfigHeadphone. Load settings are offered only then.
                        ShowHeadphoneLoadSettings(((uiVal & 0x80000000) == 0x80000000));
                        // The EQ group appears only for headphone configurations on EQ-capable
                        // devices. Showing it also rebuilds the EQ list.
                        ShowUpdateHeadphoneSpeakerEQ(bHasSpeakerEQ && ((uiVal & 0x80000000) == 0x80000000));
                        SpeakersCtrl.SpeakerConfig = uiVal;
                        break;
                    }
                }
            }

            if (cboxSpkConfig.SelectedIndex == -1){
                SpeakersCtrl.SpeakerConfig = 0;
                ShowHeadphoneLoadSettings(false);
                ShowUpdateHeadphoneSpeakerEQ(false);
            }
            // Pushed on every call, so SpeakersCtrl is reset to false whenever no match was found.
            SpeakersCtrl.Pseudo71 = bPseudo71;
        }

        private void ShowHeadphoneLoadSettings(bool AShow)
        {
            // Both the request and device support are needed. Hidden otherwise keeps the grid's
            // layout space.
            if (AShow && bHasHeadphoneOut)
            {
                gridHpOutGain.Visibility = System.Windows.Visibility.Visible;
            }
            else
                gridHpOutGain.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Reads the load setting into the radio buttons: 1 selects high gain and any other value
        /// selects normal. A failed read disables the whole gain grid.
        /// </summary>
        private void UpdateHeadphoneLoadSettings()
        {
            if (bHasHeadphoneOut)
            {
                UInt32 uiVal;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkHpLoadSettings, out uiVal))
                {
                    gridHpOutGain.IsEnabled = true;
                    if (uiVal == 1)             // see HpOutLoad in milestone.h
                        rbtnHpHighGain.IsChecked = true;
                    else
                        rbtnHpNormalGain.IsChecked = true;
                }
                else
                    gridHpOutGain.IsEnabled = false;
            }
        }

        /// <summary>
        /// The retain checkbox takes its checked state from the device but is enabled only while
        /// high gain is selected. A failed read disables and clears it.
        /// </summary>
        private void UpdateRetainHeadphoneLoadSettings()
        {
            if (bHasHeadphoneOut)
            {
                bool bVal;
                if (MalCtrl.GetParamBool(MalcolmControlID.SpkRetainHpLoadSettings, out bVal))
                {
                    ckboxRetainHpHighGain.IsEnabled = (rbtnHpHighGain.IsChecked == true);
                    ckboxRetainHpHighGain.IsChecked = bVal;
                }
                else
                {
                    ckboxRetainHpHighGain.IsEnabled = false;
                    ckboxRetainHpHighGain.IsChecked = false;
                }

            }
        }

        private void InitializeHeadphoneLoadSettings()
        {
            // Headphone output support is judged from whether the load-settings parameter is
            // valid. The retain checkbox's visibility is set separately by ValidateControl.
            bHasHeadphoneOut = MalCtrl.ValidateParamInfo(MalcolmControlID.SpkHpLoadSettings);
            MalcolmUtil.ValidateControl(MalcolmControlID.SpkRetainHpLoadSettings, ckboxRetainHpHighGain);
        }

        private void InitializeSpeakerEQ()
        {
            bHasSpeakerEQ = MalCtrl.ValidateParamInfo(MalcolmControlID.SpkEnumSpeakerEQ);
        }

        /// <summary>
        /// Rebuilds the EQ list for the device's current speaker configuration and then selects the
        /// active preset. If the configuration cannot be read, the list stays empty and no
        /// selection is attempted.
        /// </summary>
        private void UpdateSpeakerEQList()
        {
            if (!bHasSpeakerEQ)
                return;

            cboxSpeakerEQ.SelectedIndex = -1;
            cboxSpeakerEQ.Items.Clear();

            UInt32 uiSpkConfig;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out uiSpkConfig))
            {
                List<_stEnumSpeakerEnhancementPresetV2> SpeakerEnhancedDataList = new List<_stEnumSpeakerEnhancementPresetV2>();
                if (MalCtrl.GetSpeakerEQList(MalcolmControlID.SpkEnumSpeakerEQ, uiSpkConfig, SpeakerEnhancedDataList))
                {
                    for (int i = 0; i < SpeakerEnhancedDataList.Count; i++)
                    {
                        AddSpeakerEQComboxItem(SpeakerEnhancedDataList[i]);
                    }
                }
                else if (MalcolmUtil.IsInternalTest())
                {
                    // Fallback entries carry a UInt32 Tag rather than a preset struct.
                    // SelectCurrentSpeakerEQ skips them, and GetCurrentSpeakerEQ returns false, so
                    // choosing one writes nothing.
                    this.AddComboBoxItem(cboxSpeakerEQ, 0, MalcolmUtil.GetSpeakerEQPresetName(0));
                    this.AddComboBoxItem(cboxSpeakerEQ, 0, MalcolmUtil.GetSpeakerEQPresetName(1));
                }
                SelectCurrentSpeakerEQ(uiSpkConfig);
            }
        }

        private void AddSpeakerEQComboxItem(_stEnumSpeakerEnhancementPresetV2 AEnumSpkEQPresetV2)
        {
            // The name comes from the preset ID first and then from the device-supplied display
            // name. A preset with neither is left out of the list.
            string presetName = MalcolmUtil.GetSpeakerEQPresetName(AEnumSpkEQPresetV2.presetId);
            if (presetName == "")
                presetName = Util.ConvertToString(AEnumSpkEQPresetV2.displayName);

            if (presetName != "")
            {
                System.Windows.Controls.ComboBoxItem ComboItem = new System.Windows.Controls.ComboBoxItem();
                ComboItem.Foreground = MalcolmUtil.GetStandardPresetTextColor();

                ComboItem.Content = presetName;
                // The whole preset struct is stored, so its speakerConfig, index and imageFile can
                // be read back on selection.
                ComboItem.Tag = AEnumSpkEQPresetV2;
                cboxSpeakerEQ.Items.Add(ComboItem);
            }
        }

        /// <summary>
        /// Selects the list item whose preset index matches the device's current EQ for the given
        /// configuration and shows its image. A configuration of 0 means the current one is read
        /// from the device. If no item ends up selected, the image is cleared.
        /// </summary>
        private void SelectCurrentSpeakerEQ(UInt32 ASpeakerConfig)
        {
            if (cboxSpeakerEQ.Items.Count > 0)
            {
                UInt32 uiSpeakerConfig = ASpeakerConfig;
                if (uiSpeakerConfig == 0)
                {
                    // The return value is not checked. If the configuration still reads as 0
                    // afterwards, nothing is selected.
                    MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out uiSpeakerConfig);
                }
                if (uiSpeakerConfig != 0)
                {
                    UInt32 uiVal = 0;
                    if (MalCtrl.GetCurrentSpeakerEQ(MalcolmControlID.SpkEQ, uiSpeakerConfig, ref uiVal))
                    {
                        for (int i = 0; i < cboxSpeakerEQ.Items.Count; i++)
                        {
                            if ((cboxSpeakerEQ.Items[i] as System.Windows.Controls.ComboBoxItem).Tag is _stEnumSpeakerEnhancementPresetV2)
                            {
                                _stEnumSpeakerEnhancementPresetV2 EnumSpkEQPresetV2 =
                                            (_stEnumSpeakerEnhancementPresetV2)(cboxSpeakerEQ.Items[i] as System.Windows.Controls.ComboBoxItem).Tag;
                                if (EnumSpkEQPresetV2.SEPreset.index== uiVal)
                                {
                                    cboxSpeakerEQ.SelectedIndex = i;
                                    String filename = Util.ConvertToString(EnumSpkEQPresetV2.imageFile);
                                    if (File.Exists(filename))
                                        imgSpeakerEQ.Source = BitmapFrame.Create(new Uri(filename), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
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
        /// An enumeration change rebuilds the list and reselects. A plain EQ change only reselects,
        /// and passing 0 makes the current configuration be read again.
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

        private void ShowUpdateHeadphoneSpeakerEQ(bool AShow)
        {
            // Showing the grid also rebuilds its list. Hiding it leaves the items in place.
            if (AShow)
            {
                gridSpeakerEQ.Visibility = System.Windows.Visibility.Visible;
                UpdateSpeakerEQ(MalcolmControlID.SpkEnumSpeakerEQ);
            }
            else
                gridSpeakerEQ.Visibility = System.Windows.Visibility.Hidden;

        }

        /// <summary>
        /// Writes the user's choice using the speaker configuration stored in the preset itself,
        /// not the currently selected configuration.
        /// </summary>
        private void cboxSpeakerEQ_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (bUpdateUI)
                return;

            UInt32 uiSpkConfig = 0, uiVal = 0;
            if (GetCurrentSpeakerEQ(ref uiSpkConfig, ref uiVal))
            {
                MalCtrl.SetCurrentSpeakerEQ(MalcolmControlID.SpkEQ, uiSpkConfig, uiVal);
            }

        }

        /// <summary>
        /// Returns false when nothing is selected or when the selected Tag is not a preset struct,
        /// as with the internal test fallback items. A failed cast is logged and also yields false.
        /// </summary>
        private bool GetCurrentSpeakerEQ(ref UInt32 ASpeakerConfig, ref UInt32 ASpeakerEQIndex)
        {
            if (cboxSpeakerEQ.SelectedIndex >= 0)
            {
                try
                {
                    System.Windows.Controls.ComboBoxItem ComboItem = (System.Windows.Controls.ComboBoxItem)(cboxSpeakerEQ.SelectedItem);
                    if ((ComboItem != null) && (ComboItem.Tag is _stEnumSpeakerEnhancementPresetV2))
                    {
                        ASpeakerConfig = ((_stEnumSpeakerEnhancementPresetV2)ComboItem.Tag).SEPreset.speakerConfig;
                        ASpeakerEQIndex = ((_stEnumSpeakerEnhancementPresetV2)ComboItem.Tag).SEPreset.index;
                        return true;
                    }
                }
                catch
                {
                    Util.PrintDebug("Error: Speaker EQ Selection Changed");
                }
            }
            return false;
        }
        //
        //--------------------------Speakers/Headphones Multiplex--------------//
        //
        private void UpdateMultiplexOutputs()
        {
            List<_stEnumMultiplexOutputsItemsData> MultiplexOutputDataList = new List<_stEnumMultiplexOutputsItemsData>();
            if (MalCtrl.GetMultiplexOutputsList(MalcolmControlID.SpkEnumMultiplexOutputs, MultiplexOutputDataList))
            {
                rbtnSpkHpSelectHp.Visibility = System.Windows.Visibility.Hidden;
                rbtnSpkHpSelectSpk.Visibility = System.Windows.Visibility.Hidden;
                for (int i = 0; i < MultiplexOutputDataList.Count; i++)
                {
                    if (MultiplexOutputDataList[i].dwItem == (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Speakers)
                        rbtnSpkHpSelectSpk.Visibility = System.Windows.Visibility.Visible;
                    if (MultiplexOutputDataList[i].dwItem == (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone)
                        rbtnSpkHpSelectHp.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                if (!MalcolmUtil.IsInternalTest())
                {
                    rbtnSpkHpSelectHp.Visibility = System.Windows.Visibility.Hidden;
                    rbtnSpkHpSelectSpk.Visibility = System.Windows.Visibility.Hidden;
                }
            }

            if ((rbtnSpkHpSelectHp.Visibility == System.Windows.Visibility.Visible) || (rbtnSpkHpSelectSpk.Visibility == System.Windows.Visibility.Visible))
                tbtnSpkHpSwitch.Visibility = System.Windows.Visibility.Visible;
            else
                tbtnSpkHpSwitch.Visibility = System.Windows.Visibility.Hidden;

        }

        /// <summary>
        /// Checks only the radio button that matches the device's output, and the toggle mirrors
        /// the headphone button. Any other value leaves all three unchanged, and so does a failed
        /// read.
        /// </summary>
        private void SelectCurrentMultiplexOutput()
        {
            UInt32 uiVal;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out uiVal))
            {
                if (uiVal == (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Speakers)
                    rbtnSpkHpSelectSpk.IsChecked = true;
                if (uiVal == (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone)
                    rbtnSpkHpSelectHp.IsChecked = true;
                tbtnSpkHpSwitch.IsChecked = rbtnSpkHpSelectHp.IsChecked;
            }
        }
        //
        //--------------------------Helper methods-----------------------------//
        //
        private void AddComboBoxItem(System.Windows.Controls.ComboBox AComboBox, UInt32 ASpkConfigID, String AContent)
        {
            System.Windows.Controls.ComboBoxItem ComboItem = new System.Windows.Controls.ComboBoxItem();
            ComboItem.Foreground = MalcolmUtil.GetComboboxTextColor();
            ComboItem.Content = AContent;
            ComboItem.Tag = ASpkConfigID;
            AComboBox.Items.Add(ComboItem);
        }

        /// <summary>
        /// True only when every bit of ASpk is set in ASpkConfig, so an ASpk of 0 always passes.
        /// For example, 0x63f &amp; 0x600 is 0x600, which gives true.
        /// </summary>
        private bool HasSpeakerConfig(UInt32 ASpkConfig, UInt32 ASpk)
        {
            return ((ASpkConfig & ASpk) == ASpk);
        }
        //
        //------------------------Control Events-------------------------------//
        //
        private void ckboxSpkSwfMgt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // No bUpdateUI check is needed here, because Click is raised only by user interaction.
            MalCtrl.SetParamBool(MalcolmControlID.SpkSwfMgtEnable, ckboxSpkSwfMgt.IsChecked == true);
        }

        private void sldrSpkSwfMgt_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Required because UpdateBassManagement sets sldrSpkCrossFreq.Value in code, which
            // raises ValueChanged.
            if (bUpdateUI)
                return;
            MalCtrl.SetParamDouble(MalcolmControlID.SpkSwfMgtFreqValue, sldrSpkCrossFreq.Value);
        }

        private void cboxSpkConfig_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (bUpdateUI)
                return;

            // A value of 0 means there is no usable selection, so nothing is written. Otherwise
            // any running test is stopped before the configuration changes.
            UInt32 uiSpkConfigID = GetCurrentSpeakerConfig();
            if (uiSpkConfigID != 0)
            {
                StopActivities();
                MalCtrl.SetParamInt(MalcolmControlID.SpkConfig, uiSpkConfigID);
            }
        }

        /// <summary>
        /// Returns the selected item's UInt32 Tag. It returns 0 when nothing is selected or when
        /// the Tag cannot be unboxed, in which case the cast error is caught and logged.
        /// </summary>
        private UInt32 GetCurrentSpeakerConfig()
        {
            if (cboxSpkConfig.SelectedIndex >= 0)
            {
                try
                {
                    System.Windows.Controls.ComboBoxItem ComboItem = (System.Windows.Controls.ComboBoxItem)(cboxSpkConfig.SelectedItem);
                    if (ComboItem != null)
                    {
                        return (UInt32)ComboItem.Tag;
                    }
                }
                catch
                {
                    Util.PrintDebug("Error: Speaker Configuration Selection Changed");
                    return 0;
                }
            }
            return 0;
        }

        private void ckboxOptSpk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stereo, 0x03, is always included, and each visible checked box adds its bits. For
            // example, center and sub checked give 0x03 | 0x04 | 0x08 = 0x0f. A hidden box adds
            // nothing even if it is still checked.
            UInt32 uiPhySpeaker = 0x03; //stereo

            if ((ckboxOptSpkCenter.Visibility == System.Windows.Visibility.Visible) &&
                (ckboxOptSpkCenter.IsChecked == true))
                uiPhySpeaker |= 0x04;

            if ((ckboxOptSpkSub.Visibility == System.Windows.Visibility.Visible) &&
                (ckboxOptSpkSub.IsChecked == true))
                uiPhySpeaker |= 0x08;

            if ((ckboxOptSpkSide.Visibility == System.Windows.Visibility.Visible) &&
                (ckboxOptSpkSide.IsChecked == true))
                uiPhySpeaker |= 0x600;

            if ((ckboxOptSpkRear.Visibility == System.Windows.Visibility.Visible) &&
                (ckboxOptSpkRear.IsChecked == true))
                uiPhySpeaker |= 0x30;

            MalCtrl.SetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, uiPhySpeaker);
        }

        private void ckboxFullRange_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            #region // front or surround(behavior:front+surround) is unchecked
            // Clearing the front box also clears surround, because surround full range is only
            // valid together with front.
            if (sender == ckboxFullRgFrontLR)
            {
                if (ckboxFullRgFrontLR.IsChecked != true)
                    ckboxFullRgSurSpk.IsChecked = false;
            }
            #endregion

            UInt32 uiSpkCfg = GetCurrentSpeakerConfig();
            UInt32 uiCurSpkMsk = 0;

            if (uiSpkCfg != 0)
                uiCurSpkMsk = (uiSpkCfg & 0x0fff);

            UInt32 uiSpkSize = 0;

            if (ckboxFullRgFrontLR.IsChecked == true)
            {
                // The front bits are set only when the configuration has both 0x1 and 0x2.
                if (HasSpeakerConfig(uiCurSpkMsk, 0x3))
                    uiSpkSize |= 0x1 | 0x2;
            }
            // The 0x8 bit is copied whenever the configuration includes it, whatever the
            // checkboxes show.
            if (HasSpeakerConfig(uiCurSpkMsk, 0x8))
                uiSpkSize |= 0x8;

            // Surround bits are added only if that box is enabled and checked. For example, with
            // mask 0x63f and both boxes checked, the result is 0x3 | 0x8 | 0x4 | 0x600 | 0x30 =
            // 0x63f. With front unchecked, only 0x8 is sent.
            if (ckboxFullRgSurSpk.IsEnabled && ckboxFullRgSurSpk.IsChecked == true)
            {
                if (HasSpeakerConfig(uiCurSpkMsk, 0x4))
                    uiSpkSize |= 0x4;
                if (HasSpeakerConfig(uiCurSpkMsk, 0x600))
                    uiSpkSize |= 0x200 | 0x400;
                if (HasSpeakerConfig(uiCurSpkMsk, 0x30))
                    uiSpkSize |= 0x10 | 0x20;
            }

            MalCtrl.SetParamInt(MalcolmControlID.SpkSizeSpkConfig, uiSpkSize);
        }

        private void ckboxSpkSwfBoost_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.SpkSwfBoostEnable, ckboxSpkSwfBoost.IsChecked == true);
        }

        //
        //----------------------Test Speakers------------------------------------//
        //

        private void OnSpeakerTestStatusChanged(SpeakerTestStatusID AID)
        {
            // Maps speaker test status to the test button's enabled state and label. Only Ready
            // and Ended reach the host callback.
            switch (AID)
            {
                case SpeakerTestStatusID.SpeakerTestEnable:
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

        private void OnSpeakerTestingStateChanged(bool ASpeakerTestStart)
        {
            // Runs the callback on the page's dispatcher thread and waits for it to finish before
            // returning.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new SpeakerTestingFunction(HandleSpeakerTestingStateChanged), ASpeakerTestStart);
        }

        private void HandleSpeakerTestingStateChanged(bool ASpeakerTestStart)
        {
            // With no callback supplied, the status change is simply not reported.
            if (SpeakerTestingStateChanged != null)
                SpeakerTestingStateChanged(ASpeakerTestStart);
        }

        private void btnSpkTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The single button starts or stops the test depending on whether a test is running.
            if (SpeakersCtrl.SpeakerTesting())
                SpeakersCtrl.StopSpeakersTest();
            else
                SpeakersCtrl.StartSpeakersTest();
        }

        private void rbtnSpkHpSelectSpkHpClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each sender maps to speakers (true) or headphones (false). The toggle counts checked
            // as headphones, matching SelectCurrentMultiplexOutput, so a checked toggle picks
            // headphones and an unchecked toggle picks speakers.
            if (sender == rbtnSpkHpSelectHp)
                SelectSpeakersHeadphonesMux(rbtnSpkHpSelectHp.IsChecked != true);
            else if (sender == rbtnSpkHpSelectSpk)
                SelectSpeakersHeadphonesMux(rbtnSpkHpSelectSpk.IsChecked == true);
            else if (sender == tbtnSpkHpSwitch)
                SelectSpeakersHeadphonesMux(tbtnSpkHpSwitch.IsChecked != true);
        }

        private void SelectSpeakersHeadphonesMux(bool ASelectSpeakers)
        {
            etMultiplexOutputs SpkHpMux;
            // True maps to the front-panel speakers output and false to the front-panel headphone
            // output, written as its UInt32 value.
            SpkHpMux = (etMultiplexOutputs)((ASelectSpeakers)? (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Speakers :
                                                               (UInt32)etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone);
            MalCtrl.SetParamInt(MalcolmControlID.SpkMultiplexOutput, (UInt32)SpkHpMux);
        }

        private void SpeakersHeadphonesMux_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any change of the speaker/headphone choice stops a running test.
            StopActivities();
        }

        private void btnSpkCalibrator_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Launches only when a calibrator path was found at construction.
            if (sSpeakerCalibratorFilename != "")
                MalcolmUtil.ProcessStart(sSpeakerCalibratorFilename);
        }

        private void ckboxRetainHpHighGain_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.SpkRetainHpLoadSettings, ckboxRetainHpHighGain.IsChecked == true);
        }

        private void rbtnHeadphoneGain_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // High gain maps to 1. When that equals the 600 Ohms load value, the user must
            // confirm. Cancelling reselects normal gain and writes nothing.
            etEnumHeadphoneLoadSelect hpGain = (etEnumHeadphoneLoadSelect)((rbtnHpHighGain.IsChecked == true)? 1 : 0);
            if (hpGain == etEnumHeadphoneLoadSelect.eEnumHeadphoneLoadSelect_600Ohms)
            {
                if (System.Windows.MessageBox.Show(MalcolmUtil.GetResourceString("resStrConfirmSetHpLoadToHighGain"), App.AppTitle, System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.Cancel)
                {
                    rbtnHpNormalGain.IsChecked = true;
                    return;
                }
            }
            MalCtrl.SetParamInt(MalcolmControlID.SpkHpLoadSettings, (UInt32)hpGain);
        }

        private void ckboxDirectMode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes 1 when checked and 0 otherwise, the values UpdateDirectMode reads back.
            MalCtrl.SetParamInt(MalcolmControlID.SpkDirectMode, (UInt32)((ckboxDirectMode.IsChecked == true) ? 1 : 0));
        }

        private void btnDirectModeInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows a modal information dialog. The page waits until it is closed.
            InfoPopup DirectModePopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrDirectModeInfoTitle"), MalcolmUtil.GetResourceString("resStrDirectModeInfoText"));
            DirectModePopup.ShowDialog();
        }

        private void ckboxSPDIFInPassThrough_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes 1 when checked and 0 otherwise, the values UpdateSPDIFInPassThrough reads
            // back.
            MalCtrl.SetParamInt(MalcolmControlID.SpkSPDIFInPassThrough, (UInt32)((ckboxSPDIFInPassThrough.IsChecked == true) ? 1 : 0));
        }

        private void btnSPDIFInPassThroughInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InfoPopup DirectModePopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrSPDIFInPassThroughInfoTitle"), MalcolmUtil.GetResourceString("resStrSPDIFInPassThroughInfoText"));
            DirectModePopup.ShowDialog();
        }

        private void ckboxStereoDirectMode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes 1 when checked and 0 otherwise, the values UpdateStereoDirectMode reads back.
            MalCtrl.SetParamInt(MalcolmControlID.SpkStereoDirectMode, (UInt32)((ckboxStereoDirectMode.IsChecked == true) ? 1 : 0));
        }

        private void btnStereoDirectModeInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InfoPopup DirectModePopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrDirectModeInfoTitle"), MalcolmUtil.GetResourceString("resStrDirectModeInfoText"));
            DirectModePopup.ShowDialog();
        }

        private void ckboxSPDIFOutPassThrough_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes 1 when checked and 0 otherwise, the values UpdateSPDIFOutPassThrough reads
            // back.
            MalCtrl.SetParamInt(MalcolmControlID.SpkSPDIFOutPassThrough, (UInt32)((ckboxSPDIFOutPassThrough.IsChecked == true) ? 1 : 0));
        }

        private void btnSPDIFOutPassThroughInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InfoPopup DirectModePopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrSPDIFOutPassThroughInfoTitle"), MalcolmUtil.GetResourceString("resStrSPDIFOutPassThroughInfoText"));
            DirectModePopup.ShowDialog();
        }

        private void ckboxHighPowerAmp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Turning the amplifier on needs Yes in a warning dialog whose default is No. Any
            // other answer unchecks the box and writes nothing. Turning it off writes 0 at once.
            if (ckboxHighPowerAmp.IsChecked == true)
            {
                if (System.Windows.MessageBox.Show(MalcolmUtil.GetResourceString("resStrHighPowerAmpWarning"), MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoTitle"),
                                                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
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

        private void btnHighPowerAmpInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InfoPopup DirectModePopup = new InfoPopup(MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoTitle"), MalcolmUtil.GetResourceString("resStrHighPowerAmpInfoText"));
            DirectModePopup.ShowDialog();
        }

        /// <summary>
        /// Scans the configuration items from last to first. It returns true if any Tag has all of
        /// the low six bits, 0x3f, set. For example, 0x103f63f &amp; 0x3f is 0x3f, which gives
        /// true.
        /// </summary>
        private bool Is5_1SpeakersSupported()
        {
            int Count = cboxSpkConfig.Items.Count;
            while (Count > 0)
            {
                Count--;
                System.Windows.Controls.ComboBoxItem ComboItem = (System.Windows.Controls.ComboBoxItem)cboxSpkConfig.Items.GetItemAt(Count);
                if (((UInt32)ComboItem.Tag & 0x3f) == 0x3f)
                {
                    return true;
                }
            }

            return false;
        }
        private bool IsCurrentConfigHeadphone()
        {
            // A selected configuration with the top bit set counts as headphones. No selection
            // gives 0 and therefore false.
            return ((GetCurrentSpeakerConfig() & 0x80000000) == 0x80000000);
        }
    }
}
