/*
 * Runs a WPF page that guides the user through a step-by-step speaker polarity test and also shows
 * the speaker/headphone output selector. The constructor builds a six-entry table that pairs each
 * speaker flag with its invert control, then takes a snapshot of the device's current invert
 * values. The page does its real setup on the first Loaded event or on ResetPage(true); until then
 * UpdateFeature ignores device notifications. The Start, Next and Previous buttons move
 * CurrentPolarityTestModeID through PolarityTestModeID values, skipping steps for speakers the
 * physical config lacks, and the invert checkbox writes all six invert values to the device.
 * Cancel, unload and configuration changes put the snapshot back if anything was changed, while
 * reaching PolarityTestNone through Next keeps the new values as the next snapshot.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

// For CTSoundCore access
using CTSoundCore;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SpeakerPolarityTestPage.xaml
    /// </summary>
    public partial class SpeakerPolarityTestPage : MalcolmPage
    {
        #region Data_Members
        /// <summary>
        /// Every device parameter on this page is read and written through this object: speaker
        /// configs, the invert flags and the multiplex output.
        /// </summary>
        private MalcolmControl            MalCtrl;
        private CTAudioLibrary          AudioLibrary;
        /// <summary>
        /// Owner callback that receives true when the speakers control reports the test is ready,
        /// and false when the test ends or the page unloads. It may be null.
        /// </summary>
        private SpeakerTestingFunction  SpeakerTestingStateChanged;

        /// <summary>
        /// Stays true until the page has been set up. While it is true, UpdateFeature drops
        /// notifications. ResetPage(false) sets it back so that the next Loaded event sets the page
        /// up again.
        /// </summary>
        private bool                    bFirstLaunch            = true;
        /// <summary>
        /// Set by InitializeSpkConfig from whether the device exposes SpkPhysicalSpkConfig. It
        /// gates UpdatePhysicalSpeaker and the step skipping in GetNextPolarityTestModeID.
        /// </summary>
        private bool                    bSupportPhysicalSpkConfig = false;
        /// <summary>
        /// Set by InitializeSpkConfig from whether the device exposes SpkSizeSpkConfig.
        /// UpdateSpeakerSize does nothing while it is false.
        /// </summary>
        private bool                    bSupportSpkSizeConfig   = false;
        
        // Speaker Polarity Members
        public struct SpeakerPolarityStruct
        {
            /// <summary>
            /// Each row holds a speaker flag, its invert control, bInvert (the value being tried
            /// during the test) and bOldInvert (the baseline that RestoreOldSettings writes back).
            /// </summary>
            public uint                 uSpeaker;
            public MalcolmControlID     mcidSpeakerPolarity;
            public bool                 bInvert;
            public bool                 bOldInvert;
        }
        
        /// <summary>
        /// The constructor fills this array in the same order as its two local arrays, and every
        /// loop below runs over its Length.
        /// </summary>
        private SpeakerPolarityStruct[] SpkPolarity                 = new SpeakerPolarityStruct[6]; // Number of SpkPolarity controls
        /// <summary>
        /// The current wizard step. PolarityTestNone means the start panel is showing and no step
        /// is active.
        /// </summary>
        private PolarityTestModeID      CurrentPolarityTestModeID   = PolarityTestModeID.PolarityTestNone;
        /// <summary>
        /// Set by SetAllSpeakerPolarity once test values have been written. RestoreOldSettings only
        /// writes the baseline back while this is true, and applying or restoring clears it.
        /// </summary>
        private bool                    bModified                   = false;
        
        
        // Method called from MainWindow.xaml.cs when device change
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpointChanged;
        #endregion Data_Members
        
        #region Contructor_Destructor
        /// <summary>
        /// The speakers control's status event is hooked before any state is set up. The
        /// constructor ends by reading the device's invert values, so that bInvert and bOldInvert
        /// start out matching the hardware.
        /// </summary>
        public SpeakerPolarityTestPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, SpeakerTestingFunction AFunction)
        {
            InitializeComponent();
            SPSpeakersCtrl.SpeakerTestStatusChanged += OnSpeakerTestStatusChanged;

            MalCtrl                 = ACtrl;
            AudioLibrary            = AudioLib;
            SpeakerTestingStateChanged = AFunction;
            HandleActivePlaybackEndpointChanged = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpointChanged);

            
            // Speaker Polarity
            MalcolmControlID               []aSpkPolarityControls = 
            {
                MalcolmControlID.SpkCalibratorFrontLeftInvert,  
                MalcolmControlID.SpkCalibratorFrontRightInvert,
                MalcolmControlID.SpkCalibratorRearLeftInvert,   
                MalcolmControlID.SpkCalibratorRearRightInvert,
                MalcolmControlID.SpkCalibratorFrontCenterInvert,
                MalcolmControlID.SpkCalibratorLFEInvert,
            };
                
            // Must keep the same order as aSpkPolarityControls, because index i pairs a speaker
            // flag with its invert control. For example, index 4 pairs SPEAKER_FRONT_CENTER with
            // SpkCalibratorFrontCenterInvert.
            uint[] uSpeaker =
            {
                (uint)Speaker.SPEAKER_FRONT_LEFT,
                (uint)Speaker.SPEAKER_FRONT_RIGHT,   
                (uint)Speaker.SPEAKER_REAR_LEFT,     
                (uint)Speaker.SPEAKER_REAR_RIGHT,    
                (uint)Speaker.SPEAKER_FRONT_CENTER,  
                (uint)Speaker.SPEAKER_LOW_FREQUENCY, 
            };
            
            // Both local arrays have six entries, which matches SpkPolarity.Length. Growing
            // SpkPolarity without growing them would run past their ends.
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                SpkPolarity[i].uSpeaker             = uSpeaker[i];
                SpkPolarity[i].mcidSpeakerPolarity  = aSpkPolarityControls[i];
                SpkPolarity[i].bInvert              = false;
                SpkPolarity[i].bOldInvert           = false;
            }
            
            // Entries whose invert value cannot be read keep the false values set in the loop
            // above.
            SaveOldSettings();
        }
        #endregion Contructor_Destructor

        #region Functiones_Overrides_From_MeltazoPage
        /// <summary>
        /// With true, the page is set up immediately. With false, setup waits for the next Loaded
        /// event, and until then UpdateFeature ignores notifications.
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

        public override void UnloadPage()
        {
            // Stops any running test and puts back unapplied inversions before the owner is told
            // that testing is off. The owner is told this even if no test was running.
            StopActivities();
            HandleSpeakerTestingStateChanged(false);
        }

        /// <summary>
        /// Entry point for device notifications. Only the SpeakerHeadphone and SpeakerCalibrator
        /// groups are handled, and only after the page has been set up.
        /// </summary>
        public override void UpdateFeature( MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow )
        {
            // Ignore all messages not meant for this page
            if (MalcolmGroupID.SpeakerHeadphone != AGroupID && MalcolmGroupID.SpeakerCalibrator != AGroupID)
                return;
                
            // Do not update page if not visible and flag not to update the feature
            if (bFirstLaunch)
            {
                Util.PrintDebug("SpeakerPolarityTestPage: Do not need to update");
                return;
            }

            // Control IDs in these groups that are not listed below fall through and are ignored.
            switch (AID)
            {
                case MalcolmControlID.SpkConfig:
                case MalcolmControlID.SpkPhysicalSpkConfig:
                case MalcolmControlID.SpkSizeSpkConfig:
                case MalcolmControlID.SpkEnumSpkConfig:
                    // A configuration change can stop a running test and revert its changes; see
                    // UpdateSpkConfig.
                    UpdateSpkConfig(AID);
                    break;
                    
                case MalcolmControlID.SpkCalibratorFrontLeftInvert:
                case MalcolmControlID.SpkCalibratorFrontRightInvert:
                case MalcolmControlID.SpkCalibratorFrontCenterInvert:
                case MalcolmControlID.SpkCalibratorLFEInvert:
                case MalcolmControlID.SpkCalibratorRearLeftInvert:
                case MalcolmControlID.SpkCalibratorRearRightInvert:
                    // Only the changed speaker's bInvert is refreshed, so the baseline in
                    // bOldInvert stays as it was.
                    UpdatePolarity(AID);
                    break;
                    
                // For Headphone/Speaker multiplex
                case MalcolmControlID.SpkEnumMultiplexOutputs:
                case MalcolmControlID.SpkMultiplexOutput:
                    UpdateSpkHpMultiplex(AID);
                    break;
            }
        }
        #endregion Functiones_Overrides_From_MeltazoPage

        #region Event_Handlers
        /// <summary>
        /// Setup happens here only on the first load after construction or after ResetPage(false).
        /// Later loads leave the page state as it is.
        /// </summary>
        private void SpeakerPolarityTestPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Handles status reports from the speakers control. Ready and Ended are passed on to the
        /// owner through the dispatcher, Started and Ended switch the test button label between
        /// Stop and Test, and Enable and Disable toggle that button.
        /// </summary>
        private void OnSpeakerTestStatusChanged(SpeakerTestStatusID AID)
        {
            switch (AID)
            {
                case SpeakerTestStatusID.SpeakerTestEnable:
                    btnSpkPTTest.IsEnabled = true;
                    break;
                case SpeakerTestStatusID.SpeakerTestDisable:
                    btnSpkPTTest.IsEnabled = false;
                    break;

                case SpeakerTestStatusID.SpeakerTestReady:
                    OnSpeakerTestingStateChanged(true);
                    break;

                case SpeakerTestStatusID.SpeakerTestStarted:
                    btnSpkPTTest.Content = MalcolmUtil.GetResourceString( "resStrStop" );
                    break;

                case SpeakerTestStatusID.SpeakerTestEnded:
                    OnSpeakerTestingStateChanged(false);
                    btnSpkPTTest.Content = MalcolmUtil.GetResourceString( "resStrTest" );
                    break;
            }
        }

        private void OnActivePlaybackEndpointChanged()
        {
            SetSpeakersCtrlEndpointID();
        }
        #endregion Event_Handlers

        #region SpeakerTesting
        private void OnSpeakerTestingStateChanged(bool ASpeakerTestStart)
        {
            // Dispatcher.Invoke runs the owner callback synchronously on this page's UI thread,
            // whatever thread raised the status event.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new SpeakerTestingFunction(HandleSpeakerTestingStateChanged), ASpeakerTestStart);
        }
        
        private void HandleSpeakerTestingStateChanged(bool ASpeakerTestStart)
        {
            // A null callback is allowed and simply skipped.
            if (SpeakerTestingStateChanged != null)
                SpeakerTestingStateChanged(ASpeakerTestStart);
        }
        #endregion SpeakerTesting
        
        #region Class_Functions
        public void SetSpeakerCtrlOffsetY(double AOffsetY)
        {
            // Moves the speakers control down by setting the height of the grid's first row to the
            // given value in device-independent units.
            rdSpkPTFirstRow.Height = new GridLength(AOffsetY);
        }

        public override void StopActivities()
        {
            // Stops testing and returns the wizard to its start panel if a step is active. It
            // restores the baseline inversions only if they were modified.
            ResetPolarityTest(false);
        }
        
        private void StopSpeakerTesting()
        {
            // Only asks the control to stop when a test is actually running, so calling this while
            // idle has no effect.
            if (SPSpeakersCtrl.SpeakerTesting())
                SPSpeakersCtrl.StopSpeakersTest();
        }
        
        private void InitializePage()
        {
            // InitializeControls must come first, because it sets the support flags that
            // UpdateControls reads for the physical and size configs.
            InitializeControls();
            UpdateControls();
            SetSpeakersCtrlEndpointID();
            // The application's main window must be a MainWindow, because the as-cast result is
            // used without a null check.
            MainWindow mw = Application.Current.MainWindow as MainWindow; // To get the device type for device type checking.
            SPSpeakersCtrl.SetMalCtrl(MalCtrl, mw.IsBTAudioDevice());
            // Passing true makes the start panel's texts refresh even when the wizard is already
            // at PolarityTestNone.
            ResetPolarityTest(true);
            // Polarity test mode is selected on the control as the last step, after the
            // controller, endpoint and wizard state have been set.
            SPSpeakersCtrl.SetSpeakerTestMode(SpeakerTestModeID.SpeakerPolarityTest);
        }
        
        // Controls on page
        private void InitializeControls()
        {
            // Only the speaker-config support flags need one-time setup on this page.
            InitializeSpkConfig();
        }
        
        // Controls with in a group
        private void UpdateControls()
        {
            // Enum IDs are passed so that each helper takes its full-refresh branch, not the
            // single-value one.
            UpdateSpkConfig(MalcolmControlID.SpkEnumSpkConfig);
            UpdateSpkHpMultiplex(MalcolmControlID.SpkEnumMultiplexOutputs);
        }
        #endregion Class_Functions

        #region SpkConfig
        private void InitializeSpkConfig()
        {
            // Recorded once per setup. Later notifications do not re-check whether the control
            // exists.
            bSupportPhysicalSpkConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkPhysicalSpkConfig);
            bSupportSpkSizeConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkSizeSpkConfig);
        }
        
        /// <summary>
        /// A whole-configuration change first stops activity, which can revert unapplied
        /// inversions, and then refreshes the config, the physical speakers and the sizes. A
        /// physical or size change refreshes only its own part.
        /// </summary>
        private void UpdateSpkConfig(MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.SpkConfig:
                case MalcolmControlID.SpkEnumSpkConfig:
                        StopActivities();
                        SetSpeakerConfig();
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
        
        private void SetSpeakersCtrlEndpointID()
        {
            // Set speaker volume and connection control IDs that are applicable to
            // current playback device.
            if (ProductInfo.SupportDualEndpoint())
                SPSpeakersCtrl.SpeakerEndpointID = AudioLibrary.ActivePlaybackEndpointID;
            else
                SPSpeakersCtrl.SpeakerEndpointID = AudioLibrary.PlaybackEndpointID;
        }

        /// <summary>
        /// Reads SpkConfig and leaves everything unchanged if the read fails. The value chooses
        /// between the greyed-out message and the main test grid.
        /// </summary>
        private void SetSpeakerConfig()
        {
            uint    dwSpkConfig;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out dwSpkConfig))
            {
                // MX Speaker config is a zero when speaker not connected
                // Set to 0x3F03F if we are Ctuning test.
                if (dwSpkConfig == 0 && MalcolmUtil.IsInternalTest())
                {
                    // A zero config is replaced with this fixed value only during internal tests.
                    // IsStereoSpeakers uses the same substitution.
                    dwSpkConfig = 0x0003F03F;
                }

                uint    dwPhysicalSpkConfig;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out dwPhysicalSpkConfig))
                {
                }

                // The speakers control gets the physical config read just above, not dwSpkConfig.
                // dwSpkConfig is used only for the high-bit test that follows.
                SPSpeakersCtrl.SpeakerConfig = dwPhysicalSpkConfig;
                // With bit 0x80000000 set, only the grey-out box is shown and the multiplex
                // buttons are refreshed. The main grid's visibility is left as it was.
                if ((dwSpkConfig & 0x80000000u) == 0x80000000u)
                {
                    gridGreyOutMsgBox.Visibility        = Visibility.Visible;
                    UpdateMultiplexOutputs();
                }
                else
                {
                    // Without that bit, the main grid is shown and both the headphone warning and
                    // the grey-out box are hidden.
                    gridSpkPTMain.Visibility            = Visibility.Visible;
                    gridSpkPTHeadphoneWarning.Visibility = Visibility.Collapsed;
                    gridGreyOutMsgBox.Visibility        = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Passes the physical config to the speakers control only when the device supports it and
        /// the read succeeds.
        /// </summary>
        private void UpdatePhysicalSpeaker()
        {
            if (bSupportPhysicalSpkConfig)
            {
                uint    dwPhysicalSpkConfig;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out dwPhysicalSpkConfig))
                {
                    SPSpeakersCtrl.UpdatePhysicalSpeakers(dwPhysicalSpkConfig);
                }
            }
        }

        private void UpdateSpeakerSize()
        {
            if (bSupportSpkSizeConfig)
            {
                uint    dwSpkSizeConfig;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out dwSpkSizeConfig))
                {
                    // If bits 0x30 are both set but bits 0x3 are not both set, bits 0x30 are
                    // cleared. For example, 0x30 becomes 0x00, 0x31 becomes 0x01, and 0x33 stays
                    // 0x33.
                    if (!HasSpeakerConfig(dwSpkSizeConfig, 3) && HasSpeakerConfig(dwSpkSizeConfig, 48))
                    {
                        dwSpkSizeConfig &= ~48u;
                    }
                
                    SPSpeakersCtrl.UpdateSpeakerSize(dwSpkSizeConfig);
                }
            }
        }

        /// <summary>
        /// True only when every bit of ASpk is set in ASpkConfig. For example, (0x31, 3) gives 0x31
        /// &amp; 3 = 1, which is not 3, so the result is false.
        /// </summary>
        private bool HasSpeakerConfig(uint ASpkConfig, uint ASpk)
        {
            return ((ASpkConfig & ASpk) == ASpk);
        }
        #endregion SpkConfig

        #region PolarityTest
        private void ResetPolarityTest(bool AForceRefresh)
        {
            // Any running sound test is stopped first, whatever step is active.
            StopSpeakerTesting();
            
            // An active step is dropped back to PolarityTestNone and the start panel is shown.
            // When already idle, the panel texts refresh only if AForceRefresh is set.
            if (CurrentPolarityTestModeID != PolarityTestModeID.PolarityTestNone)
            {
                CurrentPolarityTestModeID = PolarityTestModeID.PolarityTestNone;
                UpdatePolarityControls(CurrentPolarityTestModeID);
                ResetPolarityTestSettings();
            }
            else if (AForceRefresh)
                UpdatePolarityControls(CurrentPolarityTestModeID);
            // Runs in every case and writes the baseline back only if SetAllSpeakerPolarity
            // changed something.
            RestoreOldSettings();
        }
        
        /// <summary>
        /// Sets the title, prompt and button texts for a step and switches between the start and
        /// test panels. A step whose next step is PolarityTestNone shows Apply, and any other step
        /// shows Next.
        /// </summary>
        private void UpdatePolarityControls(PolarityTestModeID APolarityTestModeID)
        {
            switch (APolarityTestModeID)
            {
                case PolarityTestModeID.PolarityTestNone:
                    tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestTitle" );
                    tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickStartTest" );
                    btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrNext");
                    gridSpkPTStart.Visibility             = Visibility.Visible;
                    gridSpkPTTest.Visibility              = Visibility.Collapsed;
                    break;
                case PolarityTestModeID.PolarityTestFrontPair:
                    // On stereo speakers the front pair is the only step, so its prompt and button
                    // say Apply. The title is left as it was set before.
                    if (IsStereoSpeakers())
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickApplySettings" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrApply");
                    }
                    else
                    {
                        tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestFrontPair" );
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickNextTest" );
                    }
                    gridSpkPTStart.Visibility             = Visibility.Collapsed;
                    gridSpkPTTest.Visibility              = Visibility.Visible;
                    // The front pair is the first step, so Previous is disabled here. The rear
                    // pair step enables it again, and later steps do not change it.
                    btnSpkPTPrevious.IsEnabled    = false;
                    break;
                case PolarityTestModeID.PolarityTestRearPair:
                    tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestRearPair" );
                    // Looks ahead with the same skip rules that Next uses, so the Apply label
                    // appears on whichever step is actually last for this speaker layout.
                    if (GetNextPolarityTestModeID(APolarityTestModeID) == PolarityTestModeID.PolarityTestNone)
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickApplySettings" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrApply");
                    }
                    else
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickNextTest" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrNext");
                    }
                    btnSpkPTPrevious.IsEnabled    = true;
                    break;
                case PolarityTestModeID.PolarityTestFrontRearPair:
                    tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestFrontRearPair" );
                    if (GetNextPolarityTestModeID(APolarityTestModeID) == PolarityTestModeID.PolarityTestNone)
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickApplySettings" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrApply");
                    }
                    else
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickNextTest" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrNext");
                    }
                    break;
                case PolarityTestModeID.PolarityTestFrontCenter:
                    tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestFrontCenter" );
                    if (GetNextPolarityTestModeID(APolarityTestModeID) == PolarityTestModeID.PolarityTestNone)
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickApplySettings" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrApply");
                    }
                    else
                    {
                        tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickNextTest" );
                        btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrNext");
                    }
                    break;
                case PolarityTestModeID.PolarityTestSubwoofer:
                    tboxSpkPTTitle.Text      = MalcolmUtil.GetResourceString( "resStrPolarityTestSubwoofer" );
                    tboxSpkPTAction.Text     = MalcolmUtil.GetResourceString( "resStrClickApplySettings" );
                    btnSpkPTNext.Content     = MalcolmUtil.GetResourceString("resStrApply");
                    break;
            }
        }
        
        /// <summary>
        /// Steps back one enum value without checking the physical config. PolarityTestNone stays
        /// PolarityTestNone.
        /// </summary>
        private PolarityTestModeID GetPreviousPolarityTestModeID(PolarityTestModeID APolarityTestModeID)
        {
            if (APolarityTestModeID == PolarityTestModeID.PolarityTestNone)
                return PolarityTestModeID.PolarityTestNone;
            else
                return APolarityTestModeID - 1;
        }
        
        private PolarityTestModeID GetNextPolarityTestModeID(PolarityTestModeID APolarityTestModeID)
        {
            // Stereo speakers only support front pair, the rest need physical speaker.
            if (IsStereoSpeakers())
            {
                // In stereo mode the front pair step leads to PolarityTestNone, which finishes the
                // wizard. Any other value moves to the next enum value.
                if (APolarityTestModeID == PolarityTestModeID.PolarityTestFrontPair)
                    return PolarityTestModeID.PolarityTestNone;
                else
                    return APolarityTestModeID + 1;
            }
            
            // Skip speakers not installed
            bool bContinue;
            // Moves forward one value at a time, skipping steps whose speakers are missing from
            // the physical config. No steps are skipped when the device has no physical config
            // control.
            do
            {
                APolarityTestModeID = APolarityTestModeID + 1;
                bContinue = false;
                if (bSupportPhysicalSpkConfig)
                {
                    uint    dwSpkConfig;
                    // The config is read again on each pass, and the return value of the read is
                    // not checked.
                    MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out dwSpkConfig);

                    if (APolarityTestModeID == PolarityTestModeID.PolarityTestFrontRearPair || 
                        APolarityTestModeID == PolarityTestModeID.PolarityTestRearPair)
                    {
                        // Both rear bits must be present. A config with SPEAKER_REAR_LEFT but not
                        // SPEAKER_REAR_RIGHT fails this mask test, so both rear-related steps are
                        // skipped.
                        if ((dwSpkConfig & ((uint)Speaker.SPEAKER_REAR_LEFT | (uint)Speaker.SPEAKER_REAR_RIGHT)) != ((uint)Speaker.SPEAKER_REAR_LEFT | (uint)Speaker.SPEAKER_REAR_RIGHT))
                        {
                            bContinue = true;
                        }
                    }
                    else if (APolarityTestModeID == PolarityTestModeID.PolarityTestSubwoofer)
                    {
                        if ((dwSpkConfig & (uint)Speaker.SPEAKER_LOW_FREQUENCY) != (uint)Speaker.SPEAKER_LOW_FREQUENCY)
                        {
                            bContinue = true;
                        }
                    }
                    else if (APolarityTestModeID == PolarityTestModeID.PolarityTestFrontCenter)
                    {
                        if ((dwSpkConfig & (uint)Speaker.SPEAKER_FRONT_CENTER) != (uint)Speaker.SPEAKER_FRONT_CENTER)
                        {
                            bContinue = true;
                        }
                    }
                }
            }
            while (bContinue);
            
            // Moving past the subwoofer step means there are no steps left, so PolarityTestNone is
            // returned and DoPolarityTest treats it as Apply.
            if (APolarityTestModeID > PolarityTestModeID.PolarityTestSubwoofer)
            {
                return PolarityTestModeID.PolarityTestNone;
            }
            else
                return APolarityTestModeID;
        }

        private void ResetPolarityTestSettings()
        {
            // Only writes a debug message. No polarity values change here.
            Util.PrintDebug("Reset Polarity Test Settings");
        }

        private void btnSpkPTStart_Click(object sender, RoutedEventArgs e)
        {
            ResetPolarityTestSettings();
            // From the start panel, Next gives the first step that applies to this speaker layout.
            CurrentPolarityTestModeID = GetNextPolarityTestModeID(CurrentPolarityTestModeID);
            UpdatePolarityControls(CurrentPolarityTestModeID);
            SPSpeakersCtrl.StartPolarityTest(CurrentPolarityTestModeID);
            // After the test starts, the device's current invert values are read again as the
            // baseline that Cancel and reset will restore.
            SaveOldSettings();
        }

        private void btnSpkPTTest_Click(object sender, RoutedEventArgs e)
        {
            // Toggle Test mode
            if (SPSpeakersCtrl.SpeakerTesting())
                SPSpeakersCtrl.StopSpeakersTest();
            else
                SPSpeakersCtrl.StartPolarityTest(CurrentPolarityTestModeID);
        }
        
        private void btnSpkPTCancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the polarity test on the control, then resets the wizard, which restores the
            // baseline if the user inverted anything.
            SPSpeakersCtrl.StopPolarityTest();
            ResetPolarityTest(false);
        }

        private void btnSpkPTPrevious_Click(object sender, RoutedEventArgs e)
        {
            // The Previous button is disabled on the first step, so this normally moves back from
            // a later step.
            CurrentPolarityTestModeID = GetPreviousPolarityTestModeID(CurrentPolarityTestModeID);
            DoPolarityTest(CurrentPolarityTestModeID);
        }

        private void btnSpkPTNext_Click(object sender, RoutedEventArgs e)
        {
            // When this reaches PolarityTestNone, DoPolarityTest applies the current inversions.
            CurrentPolarityTestModeID = GetNextPolarityTestModeID(CurrentPolarityTestModeID);
            DoPolarityTest(CurrentPolarityTestModeID);
        }

        /// <summary>
        /// A PolarityTestNone step means apply. Testing stops, the device values become the new
        /// baseline, and bModified is cleared so that later resets do not revert them. Any other
        /// step continues the running test or starts a new one, and sets the checkbox from the
        /// speaker that the step inverts.
        /// </summary>
        private void DoPolarityTest(PolarityTestModeID ATestModeID)
        {
            UpdatePolarityControls(ATestModeID);
            if (ATestModeID == PolarityTestModeID.PolarityTestNone)
            {
                StopSpeakerTesting();
                SPSpeakersCtrl.StopPolarityTest();
                SaveOldSettings();
                bModified = false;
            }
            else
            {
                if (SPSpeakersCtrl.SpeakerTesting())
                    SPSpeakersCtrl.ContinuePolarityTest(ATestModeID);
                else
                    SPSpeakersCtrl.StartPolarityTest(ATestModeID);

                switch (ATestModeID)
                {
                    case PolarityTestModeID.PolarityTestFrontPair:
                        ckboxSpkPTInvert.IsChecked = GetPolarity((uint)Speaker.SPEAKER_FRONT_RIGHT);
                        break;
                    case PolarityTestModeID.PolarityTestRearPair:
                        ckboxSpkPTInvert.IsChecked = GetPolarity((uint)Speaker.SPEAKER_REAR_RIGHT);
                        break;
                    case PolarityTestModeID.PolarityTestFrontRearPair:
                        // The front-rear step inverts both rear speakers together, and the
                        // checkbox reflects rear left.
                        ckboxSpkPTInvert.IsChecked = GetPolarity((uint)Speaker.SPEAKER_REAR_LEFT);
                        break;
                    case PolarityTestModeID.PolarityTestFrontCenter:
                        ckboxSpkPTInvert.IsChecked = GetPolarity((uint)Speaker.SPEAKER_FRONT_CENTER);
                        break;
                    case PolarityTestModeID.PolarityTestSubwoofer:
                        ckboxSpkPTInvert.IsChecked = GetPolarity((uint)Speaker.SPEAKER_LOW_FREQUENCY);
                        break;
                }
            }
        }
        
        private void ckboxSpkPTInvert_Click(object sender, RoutedEventArgs e)
        {
            // Each step flips its speaker entries in memory and then writes all six to the device.
            // When no step is active, nothing is written.
            switch (CurrentPolarityTestModeID)
            {
                case PolarityTestModeID.PolarityTestFrontPair:
                    InvertPolarity((uint)Speaker.SPEAKER_FRONT_RIGHT);
                    SetAllSpeakerPolarity();
                    break;
                case PolarityTestModeID.PolarityTestRearPair:
                    InvertPolarity((uint)Speaker.SPEAKER_REAR_RIGHT);
                    SetAllSpeakerPolarity();
                    break;
                case PolarityTestModeID.PolarityTestFrontRearPair:
                    InvertPolarity((uint)Speaker.SPEAKER_REAR_LEFT);
                    // Both rear speakers flip together, so their polarity relative to each other
                    // stays the same.
                    InvertPolarity((uint)Speaker.SPEAKER_REAR_RIGHT);
                    SetAllSpeakerPolarity();
                    break;
                case PolarityTestModeID.PolarityTestFrontCenter:
                    InvertPolarity((uint)Speaker.SPEAKER_FRONT_CENTER);
                    SetAllSpeakerPolarity();
                    break;
                case PolarityTestModeID.PolarityTestSubwoofer:
                    InvertPolarity((uint)Speaker.SPEAKER_LOW_FREQUENCY);
                    SetAllSpeakerPolarity();
                    break;
            }
        }
        
        /// <summary>
        /// Writes every entry, not just the changed ones. The control is updated only for writes
        /// that succeed, and bModified is set even if some writes fail.
        /// </summary>
        private void SetAllSpeakerPolarity()
        {
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                if (MalCtrl.SetParamBool(SpkPolarity[i].mcidSpeakerPolarity, SpkPolarity[i].bInvert))
                {
                    SPSpeakersCtrl.PolarityTestUpdate(SpkPolarity[i].uSpeaker, SpkPolarity[i].bInvert);
                }
            }

            bModified = true;
        }
        
        /// <summary>
        /// Refreshes a single entry after an external change, matched by its control ID. Only
        /// bInvert is updated, so Cancel still restores the older baseline.
        /// </summary>
        private void UpdatePolarity(MalcolmControlID mcidSpeakerPolarity)
        {
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                if (SpkPolarity[i].mcidSpeakerPolarity == mcidSpeakerPolarity)
                {
                    if (MalCtrl.GetParamBool(SpkPolarity[i].mcidSpeakerPolarity, out SpkPolarity[i].bInvert))
                    {
                        SPSpeakersCtrl.PolarityTestUpdate(SpkPolarity[i].uSpeaker, SpkPolarity[i].bInvert);
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// Returns the first entry matching the speaker flag. A flag that is not in the table gives
        /// false.
        /// </summary>
        private bool GetPolarity(uint uSpeaker)
        {
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                if (SpkPolarity[i].uSpeaker == uSpeaker)
                {
                    return SpkPolarity[i].bInvert;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Flips only the first matching entry. A flag that is not in the table leaves everything
        /// unchanged.
        /// </summary>
        private void InvertPolarity(uint uSpeaker)
        {
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                if (SpkPolarity[i].uSpeaker == uSpeaker)
                {
                    SpkPolarity[i].bInvert = !SpkPolarity[i].bInvert;
                    return;
                }
            }
        }
        
        /// <summary>
        /// Reads each device value into bOldInvert and copies it to bInvert and the speakers
        /// control. Entries whose read fails keep their previous values.
        /// </summary>
        private void SaveOldSettings()
        {
            for (int i = 0; i < SpkPolarity.Length; i++)
            {
                if (MalCtrl.GetParamBool(SpkPolarity[i].mcidSpeakerPolarity, out SpkPolarity[i].bOldInvert))
                {
                    SpkPolarity[i].bInvert = SpkPolarity[i].bOldInvert;
                    SPSpeakersCtrl.PolarityTestUpdate(SpkPolarity[i].uSpeaker, SpkPolarity[i].bInvert);
                }
            }
        }
        
        private void RestoreOldSettings()
        {
            // Does nothing unless test values were written since the last save or apply.
            if (bModified)
            {
                for (int i = 0; i < SpkPolarity.Length; i++)
                {
                    // bInvert and the control are synced only for entries whose write succeeds.
                    // bModified is still cleared afterwards, even if some writes fail.
                    if (MalCtrl.SetParamBool(SpkPolarity[i].mcidSpeakerPolarity, SpkPolarity[i].bOldInvert))
                    {
                        SpkPolarity[i].bInvert = SpkPolarity[i].bOldInvert;
                        SPSpeakersCtrl.PolarityTestUpdate(SpkPolarity[i].uSpeaker, SpkPolarity[i].bInvert);
                    }
                }
                
                bModified = false;
            }
        }
        
        /// <summary>
        /// Returns false only when SpkConfig can be read and both bits of 0x00028000 are set. A
        /// failed read counts as stereo. With the internal-test value, 0x0003F03F &amp; 0x00028000
        /// = 0x00028000, so the result is not stereo.
        /// </summary>
        private bool IsStereoSpeakers()
        {
            uint    dwSpkConfig;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out dwSpkConfig))
            {
                // MX Speaker config is a zero when speaker not connected
                // Set to 0x3F03F if we are Ctuning test.
                if (dwSpkConfig == 0 && MalcolmUtil.IsInternalTest())
                {
                    dwSpkConfig = 0x0003F03F;
                }

                if ((dwSpkConfig & 0x00028000u) == 0x00028000u)
                {
                    return false;
                }
            }
            
            return true;
        }
        #endregion PolarityTest

        #region MultiPlexOutputs
        /****************************************************************/
        /*                                                              */
        /*                        Multiplex Outputs                     */
        /*                                                              */
        /****************************************************************/
        private void btnSwitchToSpeaker_Click(object sender, RoutedEventArgs e)
        {
            // Sets the multiplex output to 1, which this page treats as the speaker. The radio
            // buttons change only when UpdateFeature later receives SpkMultiplexOutput.
            MalCtrl.SetParamInt(MalcolmControlID.SpkMultiplexOutput, 1u); // Speaker
        }
        
        private void UpdateSpkHpMultiplex(MalcolmControlID AID)
        {
            // Enumeration changes rebuild which buttons are enabled and then select the current
            // output. A change to the output value only re-selects.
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
        
        /// <summary>
        /// All three selector buttons are made visible but disabled, and are then enabled according
        /// to the enumerated items. If the list cannot be read, they stay disabled.
        /// </summary>
        private void UpdateMultiplexOutputs()
        {
            rbtnSpkHpSelectHp.Visibility        = Visibility.Visible;
            rbtnSpkHpSelectSpk.Visibility       = Visibility.Visible;
            tbtnSpkHpSwitch.Visibility          = Visibility.Visible;

            gridSpeakerHPToggle.Visibility      = Visibility.Visible;
            rbtnSpkHpSelectHp.IsEnabled         = false;
            rbtnSpkHpSelectSpk.IsEnabled        = false;
            tbtnSpkHpSwitch.IsEnabled           = false;

            List<_stEnumMultiplexOutputsItemsData> EnumMultiplexData = new List<_stEnumMultiplexOutputsItemsData>();
            if (MalCtrl.GetMultiplexOutputsList(MalcolmControlID.SpkEnumMultiplexOutputs, EnumMultiplexData))
            {
                // If the device don't have h/w capbility to support H/W mute or H/W switching the count will return zero.
                if(0 == EnumMultiplexData.Count)
                {
                    rbtnSpkHpSelectHp.IsEnabled     = false;
                    rbtnSpkHpSelectSpk.IsEnabled    = true;
                    rbtnSpkHpSelectSpk.Tag          = 1u; // Speaker Tag
                    
                }
                else
                {
                    for (int i = 0; i < EnumMultiplexData.Count; i++)
                    {
                        // Item 1 enables the speaker button. Items 2 and 0 both enable the
                        // headphone button, and whichever of them comes last in the list sets its
                        // Tag.
                        if (EnumMultiplexData[i].dwItem == 1)
                        {
                            rbtnSpkHpSelectSpk.IsEnabled    = true;
                            rbtnSpkHpSelectSpk.Tag          = 1u; // Speaker Tag
                        }
                        else if (EnumMultiplexData[i].dwItem == 2)
                        {
                            rbtnSpkHpSelectHp.IsEnabled     = true;
                            rbtnSpkHpSelectHp.Tag           = 2u; // Headphone Tag
                        }
                        else if (EnumMultiplexData[i].dwItem == 0)
                        {
                            rbtnSpkHpSelectHp.IsEnabled     = true;
                            rbtnSpkHpSelectHp.Tag           = 0u; // Soft Headphone Tag
                        }
                    }
                }
                
                // Only enable radio button if both items are selectable
                if (rbtnSpkHpSelectSpk.IsEnabled && rbtnSpkHpSelectHp.IsEnabled)
                {
                    tbtnSpkHpSwitch.IsEnabled       = true;
                }
            }
        }
        
        private void SelectCurrentMultiplexOutput()
        {
            uint    dwItem;
            // Values 1, 2 and 0 check the matching radio button. Any other value leaves the radio
            // buttons as they were.
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out dwItem))
            {
                if (dwItem == 1u) // Speaker
                {
                    rbtnSpkHpSelectSpk.IsChecked = true;
                }
                else if (dwItem == 2u) // Headphone
                {
                    rbtnSpkHpSelectHp.IsChecked = true;
                }
                else if (dwItem == 0u) // Soft headphone
                {
                    rbtnSpkHpSelectHp.IsChecked = true;
                }
                
                // The toggle switch follows the headphone radio button, so it is on whenever
                // headphone output is checked.
                tbtnSpkHpSwitch.IsChecked = rbtnSpkHpSelectHp.IsChecked;
            }
            else
            {
                // If the current output cannot be read, all three selector controls are disabled.
                tbtnSpkHpSwitch.IsEnabled           = false;
                rbtnSpkHpSelectSpk.IsEnabled        = false;
                rbtnSpkHpSelectHp.IsEnabled         = false;
            }
        }
        #endregion MultiPlexOutputs
	}
}
