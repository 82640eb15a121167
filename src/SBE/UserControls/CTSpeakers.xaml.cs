/*
 * Shows a speaker layout as toggle buttons, one per channel-mask bit, and plays test sounds
 * through them in general, calibration or polarity mode. Each sound comes either from a WMA file
 * played by the CTMFSessControl session or from white noise generated by the device through
 * MalcolmControl. Both paths report progress through OnCTMFSessionCallback: an ended message makes
 * RunSpeakersTest pick the next speaker or repeat the polarity pair, and a stopped or failed
 * message calls SpeakerTestCompleted. ContinueTest, CurrentSpkIndex, CurrentSpkButton and the test
 * mode are shared state that these calls read and update in turn. Subscribers learn of readiness,
 * start, end and enable changes through SpeakerTestStatusChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;

namespace Meltazo
{
    /// <summary>
    /// This class represents the speaker group control.
    /// </summary>
    public partial class CTSpeakers
    {
        #region Speaker Channel Mask
        /// <summary>
        /// Single-bit channel masks, so several speakers can be combined in one uint and tested
        /// with a bitwise AND. The high bit marks headphone output rather than a speaker channel.
        /// </summary>
        private enum SpeakerFlag : uint
        {
            defaultFrontLeft = 0x00000001,
            defaultFrontRight = 0x00000002,
            defaultFrontCenter = 0x00000004,
            defaultLowFrequency = 0x00000008,
            defaultBackLeft = 0x00000010,
            defaultBackRight = 0x00000020,
            defaultBackCenter = 0x00000100,
            defaultSideLeft = 0x00000200,
            defaultSideRight = 0x00000400,
            LoudspeakerOrHeadphones = 0x80000000
        }

        /// <summary>
        /// Public view of six of the channel bits; each member has the same numeric value as the
        /// matching SpeakerFlag, so a value can be compared directly with button Tags or
        /// CurrentSpkIndex.
        /// </summary>
        public enum SPKINDEX
        {
            SPK_FL = (int)SpeakerFlag.defaultFrontLeft,
            SPK_FR = (int)SpeakerFlag.defaultFrontRight,
            SPK_RL = (int)SpeakerFlag.defaultBackLeft,
            SPK_RR = (int)SpeakerFlag.defaultBackRight,
            SPK_FC = (int)SpeakerFlag.defaultFrontCenter,
            SPK_LFE = (int)SpeakerFlag.defaultLowFrequency
        }
        #endregion

        #region Delegate And Event Definition
        /// <summary>
        /// Backing delegate for SpeakerTestStatusChanged; it is read and invoked directly by
        /// EnableSpeakerTest and SetSpeakerTestStatus, so it is null while nobody is subscribed.
        /// </summary>
        private SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> OnSpeakerTestStatusChanged;
        public event SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> SpeakerTestStatusChanged
        {
            // Lock-free add: a new combined delegate is built from a snapshot, then swapped in
            // only if the field still holds that snapshot. If another thread changed it in
            // between, CompareExchange returns the newer value and the loop retries with it. A
            // null handler is ignored.
            add
            {
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> AEventHandler;
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> CEventHandlerBeforeUpdate;
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> CEventHandlerAfterUpdate;
                AEventHandler = this.OnSpeakerTestStatusChanged;
                if (value != null)
                {
                    do
                    {
                        CEventHandlerBeforeUpdate = AEventHandler;
                        CEventHandlerAfterUpdate = (SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID>)
                            System.Delegate.Combine(CEventHandlerBeforeUpdate, value);
                        AEventHandler = Interlocked.CompareExchange<SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID>>
                            (ref this.OnSpeakerTestStatusChanged, CEventHandlerAfterUpdate, CEventHandlerBeforeUpdate);
                    } while (AEventHandler != CEventHandlerBeforeUpdate);
                }
            }
            // Same compare-and-swap retry loop as add, but removing the handler; removing one that
            // was never added leaves the list unchanged.
            remove
            {
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> AEventHandler;
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> CEventHandlerBeforeUpdate;
                SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID> CEventHandlerAfterUpdate;
                AEventHandler = this.OnSpeakerTestStatusChanged;
                if (value != null)
                {
                    do
                    {
                        CEventHandlerBeforeUpdate = AEventHandler;
                        CEventHandlerAfterUpdate = (SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID>)
                            System.Delegate.Remove(CEventHandlerBeforeUpdate, value);
                        AEventHandler = Interlocked.CompareExchange<SpeakerTestStatusChangedEventHandler<SpeakerTestStatusID>>
                            (ref this.OnSpeakerTestStatusChanged, CEventHandlerAfterUpdate, CEventHandlerBeforeUpdate);
                    } while (AEventHandler != CEventHandlerBeforeUpdate);
                }
            }
        }
        #endregion

        #region Properties
        #region SpeakerConfig
        /// <summary>
        /// Set the value to display physical speakers.
        /// </summary>
        public uint SpeakerConfig
        {
            // Write-only; every assignment stops any running test and rebuilds the visible speaker
            // set from the mask.
            set
            {
                InitializeSpeakers(value);
            }
        }
        #endregion

        #region SpeakerEndpointID
        /// <summary>
        /// Empty string means no output endpoint is chosen, which EnableSpeakerTest treats as the
        /// signal to disable the control.
        /// </summary>
        private string _SpeakerEndpointID = "";

        /// <summary>
        /// Set the audio token.
        /// </summary>
        public string SpeakerEndpointID
        {
            get
            {
                return _SpeakerEndpointID;
            }
            // The endpoint is handed to the session control first, so later playback uses it, and
            // then the enabled state is re-evaluated, because an empty value disables testing.
            set
            {
                _SpeakerEndpointID = value;
                CTMFSessCtrl.CTMFSetEndpointID(value);
                EnableSpeakerTest();
            }
        }
        #endregion
        #endregion

        #region SpeakerTestingCheck Function
        /// <summary>
        /// Speaker testing check.
        /// </summary>
        /// <returns>Checking result.</returns>
        public bool SpeakerTesting()
        {
            // True while a sequence is still meant to advance (ContinueTest) or while the speaker
            // buttons are locked for a test (IsTesting).
            return (ContinueTest || IsTesting);
        }
        #endregion

        #region Variable declaration
        /// <summary>
        /// Per-speaker files for the general test, looked up in GeneralTestFolder under the
        /// application base directory.
        /// </summary>
        const string GeneralTestFileFL = "FL_7_1.wma";
        const string GeneralTestFileFR = "FR_7_1.wma";
        const string GeneralTestFileFC = "FC_7_1.wma";
        const string GeneralTestFileLFE = "LF_7_1.wma";
        const string GeneralTestFileSL = "SL_7_1.wma";
        const string GeneralTestFileSR = "SR_7_1.wma";
        const string GeneralTestFileRL = "BL_7_1.wma"; 
        const string GeneralTestFileRR = "BR_7_1.wma"; 
        const string GeneralTestFileRC = "BC_7_1.wma"; 
        const string GeneralTestFolder = "WmaFile";

        /// <summary>
        /// Per-speaker noise files for calibration, looked up in CalibratorTestFolder.
        /// </summary>
        const string CalibratorTestFileFL = "Noise_FL_7_1.wma";
        const string CalibratorTestFileFR = "Noise_FR_7_1.wma";
        const string CalibratorTestFileFC = "Noise_FC_7_1.wma";
        const string CalibratorTestFileLFE = "Noise_LF_7_1.wma";
        const string CalibratorTestFileSL = "Noise_SL_7_1.wma";
        const string CalibratorTestFileSR = "Noise_SR_7_1.wma";
        const string CalibratorTestFileRL = "Noise_BL_7_1.wma";
        const string CalibratorTestFileRR = "Noise_BR_7_1.wma";
        const string CalibratorTestFileRC = "Noise_BC_7_1.wma";
        const string CalibratorTestFolder = "NoiseWmaFile";

        /// <summary>
        /// Multi-channel noise files for polarity checks; they are also read from
        /// CalibratorTestFolder, because SetSpeakerTestMode selects that folder for polarity mode.
        /// </summary>
        const string PolarityTestFLFR = "Noise_FL_FR_7_1.wma";
        const string PolarityTestFLFRFC = "Noise_FL_FR_FC_7_1.wma";
        const string PolarityTestFLFRLFE = "Noise_FL_FR_LFE_7_1.wma";
        const string PolarityTestFLFRRLRR = "Noise_FL_FR_RL_RR_7_1.wma";
        const string PolarityTestRLRR = "Noise_RL_RR_7_1.wma";

        /// <summary>
        /// Opacity given to visible speakers that are not physically present; read once from
        /// resources in the constructor.
        /// </summary>
        private double VirtualSpeakerOpacityLevel;

        private SpeakerTestModeID CurrentSpeakerTestMode;

        /// <summary>
        /// Folder and file names chosen by SetSpeakerTestMode; TestOneSpeaker and PlayTestFile read
        /// them, so the mode must be set before a test starts.
        /// </summary>
        private string TestFileFolder;
        private string FLeftTestFile;
        private string FRightTestFile;
        private string FCenterTestFile;
        private string LFETestFile;
        private string SLeftTestFile;
        private string SRightTestFile;
        private string RLeftTestFile;
        private string RRightTestFile;
        private string RCenterTestFile;

        private bool ContinueTest = false;
        /// <summary>
        /// Holds a SpeakerFlag bit value (for example 0x4 for front centre), not an ordinal
        /// position; 0 means no speaker is selected.
        /// </summary>
        private uint CurrentSpkIndex = 0;

        private bool IsTesting = false;

        /// <summary>
        /// When true, the side-left and side-right buttons stand in for the rear pair: they play
        /// the rear files, copy the rear opacity and are scaled by the rear bits.
        /// </summary>
        public bool Pseudo71 = false;

        private ToggleButton CurrentSpkButton = null;
        /// <summary>
        /// The button and flag of the last speaker clicked by hand; calibration mode alternates
        /// between this speaker and front left.
        /// </summary>
        private ToggleButton SpkButtonClicked = null;
        private uint SpkButtonClickedIndex = 0;
        /// <summary>
        /// True for a sequence started by StartSpeakersTest or StartPolarityTest, false after a
        /// single speaker button is clicked; calibration uses it to choose between walking the
        /// sequence and alternating.
        /// </summary>
        private bool IsSpeakerTest = false;

        private CTMFSessControl CTMFSessCtrl;
        /// <summary>
        /// One delegate instance is kept, so the same object is given to CTMFSessInitialize and to
        /// Dispatcher.BeginInvoke and stays referenced for the lifetime of the control.
        /// </summary>
        private PFNCTMFSESSIONPROC CTMFSessionCallback;

        private PolarityTestModeID CurrentPolarityTestModeID = PolarityTestModeID.PolarityTestNone;

        private MalcolmControl MalCtrl;
        private bool IsBTAudioDevice = false;
        /// <summary>
        /// Fires once the requested white-noise duration has elapsed, so the end of
        /// device-generated noise is reported as if a file had finished.
        /// </summary>
        private DispatcherTimer WhiteNoisePlaybackTimer = new DispatcherTimer();
        private bool IsWhiteNoisePlaying = false;
        #endregion

        #region constructor
        public CTSpeakers()
        {
            // Each button's Tag holds its channel bit as a boxed uint; btnSpeaker_Click unboxes it
            // with a uint cast, so another type there would throw.
            InitializeComponent();

            //Get the dissolve level for virtual speaker.
            VirtualSpeakerOpacityLevel = MalcolmUtil.GetResourceDouble("SpeakerCtrlVirtualOpacity");

            // Map the channel mask for the speakers
            btnSpkFL.Tag = (uint)SpeakerFlag.defaultFrontLeft;
            btnSpkFR.Tag = (uint)SpeakerFlag.defaultFrontRight;
            btnSpkCtr.Tag = (uint)SpeakerFlag.defaultFrontCenter;
            btnSpkSub.Tag = (uint)SpeakerFlag.defaultLowFrequency;
            btnSpkSL.Tag = (uint)SpeakerFlag.defaultSideLeft;
            btnSpkSR.Tag = (uint)SpeakerFlag.defaultSideRight;
            btnSpkRL.Tag = (uint)SpeakerFlag.defaultBackLeft;
            btnSpkRR.Tag = (uint)SpeakerFlag.defaultBackRight;
            btnSpkBC.Tag = (uint)SpeakerFlag.defaultBackCenter;

            // Sets the general-test folder and file names as the default. This runs before
            // CTMFSessCtrl is created, which works because the general branch of
            // SetSpeakerTestMode does not touch the session.
            SetSpeakerTestMode(SpeakerTestModeID.SpeakerGeneralTest);

            CTMFSessCtrl = new CTMFSessControl();

            CTMFSessionCallback = new PFNCTMFSESSIONPROC(OnCTMFSessionCallback);

            WhiteNoisePlaybackTimer.Tick += WhiteNoisePlaybackTimer_Tick;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Unloading the control ends any test still running, so playback does not continue after
        /// the control is gone.
        /// </summary>
        private void UnloadControl()
        {
            if (SpeakerTesting())
                StopSpeakersTest();
        }

        private void CTSpeakers_Unloaded(object sender, RoutedEventArgs e)
        {
            UnloadControl();
        }

        /// <summary>
        /// Select the test folder and test files for the speaker test mode.
        /// </summary>
        /// <param name="ATestModeID">General, calibration or polarity test.</param>
        public void SetSpeakerTestMode(SpeakerTestModeID ATestModeID)
        {
            // Calibration and general mode fill in every per-speaker file name. Polarity mode
            // leaves those names as they were, because TestMultipleSpeakers uses the polarity
            // constants directly.
            CurrentSpeakerTestMode = ATestModeID;

            string ABaseFolder = AppDomain.CurrentDomain.BaseDirectory;
            if (ATestModeID == SpeakerTestModeID.SpeakerCalibrationTest)
            {
                // Noise files are played for calibration
                TestFileFolder = System.IO.Path.Combine(ABaseFolder, CalibratorTestFolder);
                FLeftTestFile = CalibratorTestFileFL;
                FRightTestFile = CalibratorTestFileFR;
                FCenterTestFile = CalibratorTestFileFC;
                LFETestFile = CalibratorTestFileLFE;
                SLeftTestFile = CalibratorTestFileSL;
                SRightTestFile = CalibratorTestFileSR;
                RLeftTestFile = CalibratorTestFileRL;
                RRightTestFile = CalibratorTestFileRR;
                RCenterTestFile = CalibratorTestFileRC;
            }
            else if (ATestModeID == SpeakerTestModeID.SpeakerPolarityTest)
            {
                // Polarity test files are kept in the noise folder
                EnableSpeakerControls(false);
                // Polarity mode locks the speaker controls as soon as the mode is chosen, before
                // any sound plays. EnableSpeakerControls keeps IsTesting unchanged in this mode.
                TestFileFolder = System.IO.Path.Combine(ABaseFolder, CalibratorTestFolder);
            }
            else
            {
                TestFileFolder = System.IO.Path.Combine(ABaseFolder, GeneralTestFolder);
                FLeftTestFile = GeneralTestFileFL;
                FRightTestFile = GeneralTestFileFR;
                FCenterTestFile = GeneralTestFileFC;
                LFETestFile = GeneralTestFileLFE;
                SLeftTestFile = GeneralTestFileSL;
                SRightTestFile = GeneralTestFileSR;
                RLeftTestFile = GeneralTestFileRL;
                RRightTestFile = GeneralTestFileRR;
                RCenterTestFile = GeneralTestFileRC;
            }
        }

        /// <summary>
        /// Check whether all bits of the speaker mask are set in the speaker config.
        /// </summary>
        private bool HasSpeakerConfig(uint ASpkConfig, uint ASpk)
        {
            // Requires every bit of ASpk to be present. Example: config 0x7 with mask 0x4 gives
            // 0x4 == 0x4, true; config 0x3 with mask 0x4 gives 0, false.
            return (ASpkConfig & ASpk) == ASpk;
        }
                
        /// <summary>
        /// Show or hide the speaker controls according to the service attribute.
        /// </summary>
        private void ShowSpeaker(uint ASpkConfig, uint ASpk, UIElement AControl)
        {
            // Resets opacity and scale as well as visibility, so phantom dimming or shrinking from
            // earlier calls is cleared. UpdatePhysicalSpeakers and UpdateSpeakerSize must run
            // again afterwards to reapply them.
            AControl.Visibility = HasSpeakerConfig(ASpkConfig, ASpk) ? Visibility.Visible : Visibility.Collapsed;
            AControl.Opacity = 1.0;

            ScaleTransform AScaleTransform = new ScaleTransform(1.0, 1.0);
            AControl.RenderTransform = AScaleTransform;
        }

        /// <summary>
        /// Initialize the speaker control according to the service attribute.
        /// </summary>
        public void InitializeSpeakers(uint ASpkConfig)
        {
            if (SpeakerTesting())
                StopSpeakersTest();

            // The high bit selects the headphone picture and forces front left and right on.
            // Example: 0x80000000 becomes 0x80000003, so exactly those two buttons are shown.
            if (HasSpeakerConfig(ASpkConfig, (uint)SpeakerFlag.LoudspeakerOrHeadphones))
            {
                // Headphone is used instead of speaker
                imgHeadphone.Visibility = Visibility.Visible;
                imgHuman.Visibility = Visibility.Collapsed;

                // Front left and front right speaker are available in headphone case
                ASpkConfig = ASpkConfig | (uint)SpeakerFlag.defaultFrontLeft | (uint)SpeakerFlag.defaultFrontRight;
            }
            else
            {
                // Icon which speaker is chosen in application.
                imgHeadphone.Visibility = Visibility.Collapsed;
                imgHuman.Visibility = Visibility.Visible;
            }

            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultFrontLeft, btnSpkFL);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultFrontRight, btnSpkFR);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultFrontCenter, btnSpkCtr);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultLowFrequency, btnSpkSub);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultSideLeft, btnSpkSL);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultSideRight, btnSpkSR);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultBackLeft, btnSpkRL);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultBackRight, btnSpkRR);
            ShowSpeaker(ASpkConfig, (uint)SpeakerFlag.defaultBackCenter, btnSpkBC);

            // Runs after the visibilities are set, because EnableSpeakerTest enables the control
            // only if at least one button is visible.
            EnableSpeakerTest();
        }

        /// <summary>
        /// Raises the status event only when IsEnabled actually changes. With an endpoint set and
        /// no subscriber, IsEnabled is left as it is. With no endpoint, the control is disabled
        /// even if nobody listens.
        /// </summary>
        private void EnableSpeakerTest()
        {
            if (_SpeakerEndpointID == "")
            {
                if (IsEnabled)
                {
                    IsEnabled = false;
                    if (OnSpeakerTestStatusChanged != null)
                        OnSpeakerTestStatusChanged(SpeakerTestStatusID.SpeakerTestDisable);
                }
            }
            else
            {
                if (!IsEnabled)
                {
                    if (OnSpeakerTestStatusChanged != null)
                    {
                        if (btnSpkFL.Visibility == Visibility.Visible ||
                            btnSpkFR.Visibility == Visibility.Visible ||
                            btnSpkCtr.Visibility == Visibility.Visible ||
                            btnSpkSub.Visibility == Visibility.Visible ||
                            btnSpkSL.Visibility == Visibility.Visible ||
                            btnSpkSR.Visibility == Visibility.Visible ||
                            btnSpkRL.Visibility == Visibility.Visible ||
                            btnSpkRR.Visibility == Visibility.Visible ||
                            btnSpkBC.Visibility == Visibility.Visible)
                        {
                            IsEnabled = true;
                            OnSpeakerTestStatusChanged(SpeakerTestStatusID.SpeakerTestEnable);
                        }
                        else
                        {
                            IsEnabled = false;
                            OnSpeakerTestStatusChanged(SpeakerTestStatusID.SpeakerTestDisable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reduce the opacity level of virtual speakers when physical speaker config changed.
        /// </summary>
        public void PhantomSpeaker(uint APhySpk, uint ASpk, UIElement AControl)
        {
            // Only visible buttons are touched; collapsed ones keep the opacity that ShowSpeaker
            // gave them.
            if (AControl.Visibility == Visibility.Visible)
            {
                if (!HasSpeakerConfig(APhySpk, ASpk))
                    AControl.Opacity = VirtualSpeakerOpacityLevel;
                else
                    AControl.Opacity = 1.0;
            }
        }

        /// <summary>
        /// Show or hide physical speakers single by single.
        /// </summary>
        public void UpdatePhysicalSpeakers(uint APhySpk)
        {
            // Front left and front right are never dimmed here; only the other channels can appear
            // as virtual speakers.
            PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultFrontCenter, btnSpkCtr);
            PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultLowFrequency, btnSpkSub);
            PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultBackLeft, btnSpkRL);
            PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultBackRight, btnSpkRR);
            PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultBackCenter, btnSpkBC);
            
            if (Pseudo71)
            {
                // Runs after the rear pair has been processed, so the side buttons copy the rear
                // opacity that was just computed.
                btnSpkSL.Opacity = btnSpkRL.Opacity;
                btnSpkSR.Opacity = btnSpkRR.Opacity;
            }
            else
            {
                PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultSideLeft, btnSpkSL);
                PhantomSpeaker(APhySpk, (uint)SpeakerFlag.defaultSideRight, btnSpkSR);
            }
        }

        /// <summary>
        /// Scale the speaker controls when phantom speaker mode turned off.
        /// </summary>
        public void ScaleSpeaker(uint ASpkSize, uint ASpk, UIElement AControl)
        {
            // Speakers missing from ASpkSize are drawn at 60 percent; those present are restored
            // to full size. Hidden buttons are skipped.
            if (AControl.Visibility == Visibility.Visible)
            {
                ScaleTransform AScaleTransform;
                if (!HasSpeakerConfig(ASpkSize, ASpk))
                {
                    AScaleTransform = new ScaleTransform(0.6, 0.6);
                }
                else
                    AScaleTransform = new ScaleTransform(1.0, 1.0);

                AControl.RenderTransform = AScaleTransform;
            }
        }

        /// <summary>
        /// Scale down speaker controls single by single when phantom speaker mode turned off.
        /// </summary>
        public void UpdateSpeakerSize(uint ASpkSize)
        {
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultFrontLeft, btnSpkFL);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultFrontRight, btnSpkFR);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultFrontCenter, btnSpkCtr);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultLowFrequency, btnSpkSub);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultBackLeft, btnSpkRL);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultBackRight, btnSpkRR);
            ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultBackCenter, btnSpkBC);

            if (Pseudo71)
            {
                // In pseudo 7.1 the side buttons follow the back-left and back-right bits,
                // matching the rear files they play.
                ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultBackLeft, btnSpkSL);
                ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultBackRight, btnSpkSR);
            }
            else
            {
                ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultSideLeft, btnSpkSL);
                ScaleSpeaker(ASpkSize, (uint)SpeakerFlag.defaultSideRight, btnSpkSR);
            }
        }

        /// <summary>
        /// Stop any test files or device white noise.
        /// </summary>
        public void StopSpeakersTest()
        {
            // Cleared first, so the ended message that may follow will not start the next speaker
            // in general or polarity mode.
            ContinueTest = false;

            if (IsUseDeviceWhiteNoise())
            {
                // Stops all six channels that can carry device white noise; side and back-centre
                // have no noise channel in this code.
                StopWhiteNoise(etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft |
                               etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight |
                               etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontCentre |
                               etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskSubwoofer |
                               etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearLeft |
                               etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearRight);
            }
            else
            {
                CTMFSessCtrl.CTMFStop();
            }
        }

        /// <summary>
        /// Start the speakers test starting from front left speaker to BC speaker
        /// </summary>
        public void StartSpeakersTest()
        {
            // The sequence always begins at front left (flag value 1); the visibility check in
            // GetNextSpeakerIndex applies only to the speakers after it.
            CurrentSpkIndex = 1;
            CurrentSpkButton = btnSpkFL;
            ContinueTest = true;
            IsSpeakerTest = true;
            CurrentSpkButton.IsChecked = true;

            // Ready is reported before the first play, so subscribers see Ready, then Started from
            // the callback, then Ended when the sequence finishes.
            SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestReady);
            TestOneSpeaker(CurrentSpkIndex);
        }
        
        /// <summary>
        /// Start a speakers test to find out if the polarity is correct for the given speaker group.
        /// </summary>
        public void StartPolarityTest(PolarityTestModeID ATestModeID)
        {
            ContinueTest = true;
            IsSpeakerTest = true;
            SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestReady);

            // Locks the controls, and TestMultipleSpeakers then enables only the buttons of the
            // pair under test.
            EnableSpeakerControls(false);
            TestMultipleSpeakers(ATestModeID);
        }

        /// <summary>
        /// Switches to another pair without resetting ContinueTest or the status, so the current
        /// polarity session keeps running.
        /// </summary>
        public void ContinuePolarityTest(PolarityTestModeID ATestModeID)
        {
            TestMultipleSpeakers(ATestModeID);
        }

        public void StopPolarityTest()
        {
            // Clears the pair and enables the six buttons, but does not stop playback or change
            // the test mode.
            CurrentPolarityTestModeID = PolarityTestModeID.PolarityTestNone;
            EnableSpeakers(true, true, true, true, true, true);
        }

        /// <summary>
        /// Start test for speakers. 
        /// </summary>
        /// <returns>Return true if next speaker test is started else return false.</returns>
        private bool RunSpeakersTest()
        {
            // Called on every ended message. The first block decides whether to stop at once:
            // general mode stops when ContinueTest is cleared, and polarity mode replays the
            // current pair for as long as ContinueTest holds.
            if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerGeneralTest)
            {
                if (ContinueTest == false)
                    return false;
            }
            else if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerCalibrationTest)
            {
                // In calibration, a hand-picked front-left speaker is not alternated with itself,
                // so its test ends after one play.
                if (SpkButtonClickedIndex == (uint)SpeakerFlag.defaultFrontLeft)
                {
                    return false;
                }
            }
            else if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerPolarityTest)
            {
                if (ContinueTest)
                {
                    TestMultipleSpeakers(CurrentPolarityTestModeID);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (CurrentSpkButton != null)
            {
                CurrentSpkButton.IsChecked = false;
                CurrentSpkButton = null;
            }

            if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerGeneralTest)
            {
                // Advances along the fixed order and stores false in ContinueTest when no visible
                // speaker remains, which ends the sequence.
                ContinueTest = GetNextSpeakerIndex(ref CurrentSpkIndex, ref CurrentSpkButton);
            }
            else if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerCalibrationTest)
            {
                if (IsSpeakerTest)
                {
                    ContinueTest = GetNextSpeakerIndex(ref CurrentSpkIndex, ref CurrentSpkButton);
                }
                else
                {
                    // One speaker had been chosen to test with noise file.
                    // Test it and test the noise again.
                    if (ContinueTest)
                    {
                        // Alternates the clicked speaker with the front-left reference. Example:
                        // clicking FR (2) plays FR; on end the index is 2, so FL (1) plays; on the
                        // next end, 1 differs from 2, so FR plays again, until a stop clears
                        // ContinueTest.
                        if (CurrentSpkIndex != SpkButtonClickedIndex)
                        {
                            CurrentSpkIndex = SpkButtonClickedIndex;
                            CurrentSpkButton = SpkButtonClicked;
                        }
                        else
                        {
                            CurrentSpkIndex = (uint)SpeakerFlag.defaultFrontLeft;
                            CurrentSpkButton = btnSpkFL;
                        }
                    }
                }
            }

            if (ContinueTest)
            {
                // CurrentSpkButton is non-null here, because every branch that leaves ContinueTest
                // true also assigns a button.
                CurrentSpkButton.IsChecked = true;
                TestOneSpeaker(CurrentSpkIndex);
            }

            return ContinueTest;
        }

        /// <summary>
        /// Fixed order: FL, FC, FR, SR, RR, BC, RL, SL, LFE. The subwoofer and any unknown value
        /// fall to default and end the walk. Hidden speakers are skipped by recursion, which at
        /// most walks the nine-step chain. Both ref arguments are updated even when false is
        /// returned, ending as 0 and null.
        /// </summary>
        private bool GetNextSpeakerIndex(ref uint ASpeakerID, ref ToggleButton ASpkButton)
        {
            uint NextSpeaker;
            ToggleButton NextSpkButton;

            NextSpeaker = ASpeakerID;
            NextSpkButton = ASpkButton;
            switch (ASpeakerID)
            {
                case (uint)SpeakerFlag.defaultFrontLeft:
                    NextSpeaker = (uint)SpeakerFlag.defaultFrontCenter;
                    NextSpkButton = btnSpkCtr;
                    break;
                case (uint)SpeakerFlag.defaultFrontCenter:
                    NextSpeaker = (uint)SpeakerFlag.defaultFrontRight;
                    NextSpkButton = btnSpkFR;
                    break;
                case (uint)SpeakerFlag.defaultFrontRight:
                    NextSpeaker = (uint)SpeakerFlag.defaultSideRight;
                    NextSpkButton = btnSpkSR;
                    break;
                case (uint)SpeakerFlag.defaultSideRight:
                    NextSpeaker = (uint)SpeakerFlag.defaultBackRight;
                    NextSpkButton = btnSpkRR;
                    break;
                case (uint)SpeakerFlag.defaultBackRight:
                    NextSpeaker = (uint)SpeakerFlag.defaultBackCenter;
                    NextSpkButton = btnSpkBC;
                    break;
                case (uint)SpeakerFlag.defaultBackCenter:
                    NextSpeaker = (uint)SpeakerFlag.defaultBackLeft;
                    NextSpkButton = btnSpkRL;
                    break;
                case (uint)SpeakerFlag.defaultBackLeft:
                    NextSpeaker = (uint)SpeakerFlag.defaultSideLeft;
                    NextSpkButton = btnSpkSL;
                    break;
                case (uint)SpeakerFlag.defaultSideLeft:
                    NextSpeaker = (uint)SpeakerFlag.defaultLowFrequency;
                    NextSpkButton = btnSpkSub;
                    break;
                default:
                    NextSpeaker = 0;
                    NextSpkButton = null;
                    break;
            }
            ASpeakerID = NextSpeaker;
            ASpkButton = NextSpkButton;
            if (NextSpeaker == 0)
            {
                return false;
            }
            else if (NextSpkButton.Visibility == Visibility.Visible)
            {
                return true;
            }
            else
            {
                return GetNextSpeakerIndex(ref ASpeakerID, ref ASpkButton);
            }
        }
      
        private void PlayTestFile(string ATestFile)
        {
            string AFullPath = System.IO.Path.Combine(TestFileFolder, ATestFile);

            // The session is opened lazily with the main window handle and the current endpoint. A
            // failed initialization is only logged and playback is still attempted.
            if (!CTMFSessCtrl.CTMFHasInitialize())
            {
                IntPtr AWndHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                if (!CTMFSessCtrl.CTMFSessInitialize(AWndHandle, _SpeakerEndpointID, CTMFSessionCallback))
                    Util.PrintDebug("CTMFSessLibrary initialization fail");
            }

            if (System.IO.File.Exists(AFullPath))
            {
                // A file that cannot start ends the test at once, so the buttons are not left
                // locked waiting for a message.
                if (!CTMFSessCtrl.CTMFPlayFile(AFullPath))
                    SpeakerTestCompleted();
            }
            else
            {
                // A missing file shows a resource error message and finishes the test instead of
                // trying the next speaker.
                MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrMissingComp"), App.AppTitle);

                SpeakerTestCompleted();
            }
        }

        private void TestOneSpeaker(uint ASpeaker)
        {
            // Calibration keeps the buttons active during playback, so another speaker can be
            // clicked while noise is playing.
            if (CurrentSpeakerTestMode != SpeakerTestModeID.SpeakerCalibrationTest)
            {
                EnableSpeakerControls(false);
            }

            string ATestFile = "";
            etSpeakerWhiteNoiseTestControls_ChannelMask WhiteNoiseFlag = 0;
            switch (ASpeaker)
            {
                case (uint)SpeakerFlag.defaultFrontLeft:
                    ATestFile = FLeftTestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft;
                    break;
                case (uint)SpeakerFlag.defaultFrontRight:
                    ATestFile = FRightTestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight;
                    break;
                case (uint)SpeakerFlag.defaultFrontCenter:
                    ATestFile = FCenterTestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontCentre;
                    break;
                case (uint)SpeakerFlag.defaultLowFrequency:
                    ATestFile = LFETestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskSubwoofer;
                    break;
                case (uint)SpeakerFlag.defaultSideLeft:
                    // Side speakers have no white-noise channel, so WhiteNoiseFlag stays 0 and
                    // they always fall back to file playback. In pseudo 7.1 they play the rear
                    // files.
                    if (Pseudo71)
                        ATestFile = RLeftTestFile;
                    else
                        ATestFile = SLeftTestFile;
                    break;
                case (uint)SpeakerFlag.defaultSideRight:
                    if (Pseudo71)
                        ATestFile = RRightTestFile;
                    else
                        ATestFile = SRightTestFile;
                    break;
                case (uint)SpeakerFlag.defaultBackLeft:
                    ATestFile = RLeftTestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearLeft;
                    break;
                case (uint)SpeakerFlag.defaultBackRight:
                    ATestFile = RRightTestFile;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearRight;
                    break;
                // Back centre likewise has no noise channel and plays only its file.
                case (uint)SpeakerFlag.defaultBackCenter:
                    ATestFile = RCenterTestFile;
                    break;
            }

            // Device noise is used only when it is supported and the speaker has a noise channel;
            // each speaker gets 2 seconds.
            if (IsUseDeviceWhiteNoise() && WhiteNoiseFlag != 0)
            {
                PlayWhiteNoise(WhiteNoiseFlag, 2);
            }
            else
            {
                // An empty name, for a flag that matches no case, plays nothing. No callback
                // follows in that case, so the sequence does not advance by itself.
                if (ATestFile != "")
                {
                    PlayTestFile(ATestFile);
                }
            }
        }

        private void TestMultipleSpeakers(PolarityTestModeID ATestModeID)
        {
            string ATestFile = "";
            etSpeakerWhiteNoiseTestControls_ChannelMask WhiteNoiseFlag = 0;
            // Each pair sets its file, the combined noise channels and the buttons that stay
            // enabled. The EnableSpeakers argument order is FL, FR, RL, RR, FC, LFE, so front
            // centre is the fifth argument.
            switch (ATestModeID)
            {
                case PolarityTestModeID.PolarityTestFrontPair:
                    ATestFile = PolarityTestFLFR;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight;

                    EnableSpeakers(true, true, false, false, false, false);
                    break;
                case PolarityTestModeID.PolarityTestRearPair:
                    ATestFile = PolarityTestRLRR;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearRight;

                    EnableSpeakers(false, false, true, true, false, false);
                    break;
                case PolarityTestModeID.PolarityTestFrontRearPair:
                    ATestFile = PolarityTestFLFRRLRR;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskRearRight;

                    EnableSpeakers(true, true, true, true, false, false);
                    break;
                case PolarityTestModeID.PolarityTestFrontCenter:
                    ATestFile = PolarityTestFLFRFC;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontCentre;

                    EnableSpeakers(true, true, false, false, true, false);
                    break;
                case PolarityTestModeID.PolarityTestSubwoofer:
                    ATestFile = PolarityTestFLFRLFE;
                    WhiteNoiseFlag = etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontLeft |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskFrontRight |
                                    etSpeakerWhiteNoiseTestControls_ChannelMask.SetWhiteNoise_ChannelMaskSubwoofer;

                    EnableSpeakers(true, true, false, false, false, true);
                    break;
            }

            // Saved so RunSpeakersTest can replay the same pair when the current playback ends.
            CurrentPolarityTestModeID = ATestModeID;

            if (IsUseDeviceWhiteNoise() && WhiteNoiseFlag != 0)
            {
                // Polarity noise is requested for 600 seconds, and the timer is set to the same
                // interval.
                PlayWhiteNoise(WhiteNoiseFlag, 600);
            }
            else
            {
                if (ATestFile != "")
                {
                    PlayTestFile(ATestFile);
                }
            }
        }

        /// <summary>
        /// Shared handler for session messages and for messages made up by the white-noise code, so
        /// both backends drive the same sequence logic. It always returns 0.
        /// </summary>
        private int OnCTMFSessionCallback(CTMFSESSIONPROCMSG msgCTMFSessionProc, int lParam, int lparamUserData)
        {
            switch (msgCTMFSessionProc)
            {
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted:
                    SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestStarted);
                    break;

                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded:
                    // Ended either starts the next playback, which returns true, or finishes the
                    // test when nothing remains.
                    if (!RunSpeakersTest())
                    {
                        SpeakerTestCompleted();
                    }
                    break;

                // Pause, stop and device removal all end the test without advancing.
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionPaused:
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped:
                case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved:
                    SpeakerTestCompleted();
                    break;
                default:
                    break;
            };
            return 0;
        }
        /// <summary>
        /// Clears the selection and ContinueTest, then releases the session, so the next
        /// PlayTestFile checks CTMFHasInitialize again and may reinitialize.
        /// </summary>
        private void SpeakerTestCompleted()
        {
            if (CurrentSpkButton != null)
            {
                CurrentSpkButton.IsChecked = false;
                CurrentSpkButton = null;
            }
            ContinueTest = false;
            CTMFSessCtrl.CTMFSessRelease();

            SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestEnded);
            // Polarity mode keeps its controls locked after an end, because only the current
            // pair's buttons should respond.
            if (CurrentSpeakerTestMode != SpeakerTestModeID.SpeakerPolarityTest)
            {
                EnableSpeakerControls(true);
            }
        }

        private void SetSpeakerTestStatus(SpeakerTestStatusID AID)
        {
            if (OnSpeakerTestStatusChanged != null)
                OnSpeakerTestStatusChanged(AID);
        }

        /// <summary>
        /// IsTesting mirrors the lock only outside polarity mode. Turning off hit testing on the
        /// main grid blocks mouse input, and clearing IsTabStop keeps the buttons out of the
        /// keyboard tab order.
        /// </summary>
        private void EnableSpeakerControls(bool AEnable)
        {
            if (CurrentSpeakerTestMode != SpeakerTestModeID.SpeakerPolarityTest)
            {
                IsTesting = !AEnable;
            }

            gridMain.IsHitTestVisible = AEnable;
            btnSpkFL.IsTabStop = AEnable;
            btnSpkFR.IsTabStop = AEnable;
            btnSpkCtr.IsTabStop = AEnable;
            btnSpkSub.IsTabStop = AEnable;
            btnSpkSL.IsTabStop = AEnable;
            btnSpkSR.IsTabStop = AEnable;
            btnSpkRL.IsTabStop = AEnable;
            btnSpkRR.IsTabStop = AEnable;
            btnSpkBC.IsTabStop = AEnable;
        }
        #endregion

        #region Action Functions of Speaker Buttons
        /// <summary>
        /// Handles every speaker button. Checking one starts a single-speaker test, and unchecking
        /// stops the current test.
        /// </summary>
        private void btnSpeaker_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton)
            {
                ToggleButton sbtn = sender as ToggleButton;

                // Clicking is ignored during polarity test
                if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerPolarityTest)
                {
                    return;
                }

                uint uSpkClicked;
                if (sbtn.IsChecked.GetValueOrDefault() == true)
                {
                    // Unchecks the previous button first, so only one speaker appears selected at
                    // a time.
                    if (CurrentSpkButton != null)
                        CurrentSpkButton.IsChecked = false;
                    CurrentSpkButton = sbtn;
                    try
                    {
                        // The unboxing cast relies on the Tag values set in the constructor. The
                        // empty catch discards any exception from here through TestOneSpeaker.
                        uSpkClicked = (uint)sbtn.Tag;
                        SetSpeakerTestStatus(SpeakerTestStatusID.SpeakerTestReady);
                        IsSpeakerTest = false;
                        SpkButtonClickedIndex = uSpkClicked;
                        SpkButtonClicked = sbtn;
                        CurrentSpkIndex = uSpkClicked;
                        
                        // Continue testing means 'start play' when speaker changed 
                        if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerCalibrationTest)
                        {
                            // In calibration ContinueTest is set so RunSpeakersTest keeps
                            // alternating. In general mode it is not set, so the ended message
                            // finishes after this one speaker.
                            ContinueTest = true;
                        }

                        TestOneSpeaker(uSpkClicked);
                    }
                    catch { }
                }
                else
                {
                    // Unchecking the playing button stops it; the resulting stopped or ended
                    // message then runs SpeakerTestCompleted or RunSpeakersTest.
                    StopSpeakersTest();
                }
            }
        }

        /// <summary>
        /// Polarity test update UI.
        /// </summary>
        public void PolarityTestUpdate(uint uSpeaker, bool bInvert)
        {
            // Outside polarity mode the call does nothing. Inside it, IsChecked shows whether a
            // speaker is flagged as inverted; the cases use the same bit values as SpeakerFlag,
            // and other values are ignored.
            if (CurrentSpeakerTestMode == SpeakerTestModeID.SpeakerPolarityTest)
            {
                switch (uSpeaker)
                {
                    case 0x00000001: // FL
                        btnSpkFL.IsChecked = bInvert;
                        break;
                    case 0x00000002: // FR
                        btnSpkFR.IsChecked = bInvert;
                        break;
                    case 0x00000010: // RL
                        btnSpkRL.IsChecked = bInvert;
                        break;
                    case 0x00000020: // RR
                        btnSpkRR.IsChecked = bInvert;
                        break;
                    case 0x00000004: // FC
                        btnSpkCtr.IsChecked = bInvert;
                        break;
                    case 0x00000008: // Sub
                        btnSpkSub.IsChecked = bInvert;
                        break;
                }
            }
        }

        /// <summary>
        /// Side-left, side-right and back-centre buttons are left unchanged by this method.
        /// </summary>
        private void EnableSpeakers(bool bSpkFL, bool bSpkFR, bool bSpkRL, bool bSpkRR, bool bSpkFC, bool bSpkLFE)
        {
            btnSpkFL.IsEnabled = bSpkFL;
            btnSpkFR.IsEnabled = bSpkFR;
            btnSpkRL.IsEnabled = bSpkRL;
            btnSpkRR.IsEnabled = bSpkRR;
            btnSpkCtr.IsEnabled = bSpkFC;
            btnSpkSub.IsEnabled = bSpkLFE;
        }
        #endregion

        /// <summary>
        /// Must be called before any white-noise path runs, because PlayWhiteNoise, StopWhiteNoise
        /// and IsUseDeviceWhiteNoise call MalCtrl directly.
        /// </summary>
        public void SetMalCtrl(MalcolmControl ACtrl, bool bIsBTAudioDevice)
        {
            MalCtrl = ACtrl;
            IsBTAudioDevice = bIsBTAudioDevice;
        }

        /// <summary>
        /// The timer elapsing means the noise ran for its full duration, so it is reported as a
        /// normal end.
        /// </summary>
        private void WhiteNoisePlaybackTimer_Tick(object sender, EventArgs e)
        {
            Util.PrintDebug("WhiteNoisePlaybackTimer_Tick");

            WhiteNoisePlaybackStop(false);
        }

        private void WhiteNoisePlaybackStop(bool bForceStop) 
        {
            Util.PrintDebug("WhiteNoisePlaybackStop");

            // Stopped first so the tick cannot fire again for the same playback.
            WhiteNoisePlaybackTimer.Stop();

            IsWhiteNoisePlaying = false;

            // Call CTMFSESSIONPROCMSG_MESessionStopped or CTMFSESSIONPROCMSG_MESessionEnded message
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                CTMFSessionCallback,
                (bForceStop ? CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped :
                CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded), 0, 0);
        }

        /// <summary>
        /// Inside this method the parameter named SpeakerFlag hides the nested enum of the same
        /// name, so SpeakerFlag here means the channel mask argument.
        /// </summary>
        public bool PlayWhiteNoise(etSpeakerWhiteNoiseTestControls_ChannelMask SpeakerFlag, UInt16 usDuration)
        {
            Util.PrintDebug("PlayWhiteNoise");

            if (MalCtrl.PlayWhiteNoise(SpeakerFlag, usDuration) == true)
            {
                // The interval is given in seconds. Example: 2 gives a two-second timer, matching
                // the duration sent to the device.
                WhiteNoisePlaybackTimer.Interval = new TimeSpan(0, 0, usDuration);
                WhiteNoisePlaybackTimer.Tag = SpeakerFlag;
                WhiteNoisePlaybackTimer.Start();

                IsWhiteNoisePlaying = true;

                // Call CTMFSESSIONPROCMSG_MESessionStarted message
                OnCTMFSessionCallback(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted, 0, 0);

                return true;
            }
            else
            {
                // A refused request is reported as Ended at once, so RunSpeakersTest may
                // immediately try the next speaker, which can call back into this method.
                OnCTMFSessionCallback(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded, 0, 0);
                return false;
            }
        }
        public bool StopWhiteNoise(etSpeakerWhiteNoiseTestControls_ChannelMask SpeakerFlag)
        {
            // Returns false without calling the device when no noise is playing.
            if (IsWhiteNoisePlaying)
            {
                if (MalCtrl.StopWhiteNoise(SpeakerFlag) == true)
                {
                    // A successful stop posts a Stopped message, which finishes the test through
                    // SpeakerTestCompleted.
                    WhiteNoisePlaybackStop(true);
                    return true;
                }
                else
                {
                    // Call CTMFSESSIONPROCMSG_MESessionEnded message
                    OnCTMFSessionCallback(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded, 0, 0);
                }
            }

            return false;
        }
        public bool IsUseDeviceWhiteNoise()
        {
            // Following conditions must meet to use device white noise
            // 1. BT Audio device
            // 2. White noise generator feature supported by the device
            if (IsBTAudioDevice)
            {
                // The feature value is passed as a raw number cast to the enum; this returns true
                // only when the device reports that feature.
                if (MalCtrl.ValidateFeature((CTSoundCore._etFeature)0x70000200))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Covers the same six buttons as EnableSpeakers; side and back-centre buttons are not
        /// affected.
        /// </summary>
        public void EnableAllSpeakers(bool bEnable)
        {
            EnableSpeakers(bEnable, bEnable, bEnable, bEnable, bEnable, bEnable);
        }
    }
}
