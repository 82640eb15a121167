/*
 * Lets the user set a distance and a level for each of six speaker channels, and keeps those
 * values in step with a MalcolmControl parameter store. Distances are not stored directly. Each
 * channel's delay parameter is turned into a distance measured back from a shared maximum
 * distance, and user edits are turned back into delays. Store notifications arrive through
 * UpdateFeature and user edits through the value-changed handlers. The bUpdateUI flag stops values
 * that the page writes itself from being sent back to the store. The page must be initialized, on
 * its first Loaded event or by ResetPage(true), before notifications are applied, and it relays
 * the state of its speaker test control to an owner callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SpeakerCalibratorPage.xaml
    /// </summary>
    
    public partial class SpeakerCalibratorPage : MalcolmPage
    {
        /// <summary>
        /// Registry value name that holds the chosen unit as "Imperial" or "Metric"; any other
        /// stored text shows meters.
        /// </summary>
        const string RegKeySpeakerCalibratorUnit = "SpeakerCalibratorUnit";
        /// <summary>
        /// Feet per meter, used only for display; cached and stored distances stay in meters.
        /// </summary>
        const float Meter2Feet = 3.28084f;
        /// <summary>
        /// Speed of sound in meters per second, used to convert a distance difference in meters
        /// into a delay in seconds and back.
        /// </summary>
        const float SoundSpeedMeterPerSec = 343.42f;

        private MalcolmControl MalCtrl;
        private CTAudioLibrary AudioLibrary;

        /// <summary>
        /// Absolute distance bounds in meters, set in InitializePage; the minimum is also the
        /// offset added or removed when the maximum distance is converted to or from its stored
        /// integer.
        /// </summary>
        private float fAbsMaxSpeakerDistance;
        private float fAbsMinSpeakerDistance;

        /// <summary>
        /// While true, both value-changed handlers return at once, so values the page loads from
        /// the store are not written back as user edits.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the page has been initialized; UpdateFeature ignores notifications while it
        /// is set.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set in InitializeSpkConfig from whether the store has these IDs; they gate
        /// UpdatePhysicalSpeaker and UpdateSpeakerSize.
        /// </summary>
        private bool bSupportPhysicalSpkConfig = false;
        private bool bSupportSpkSizeConfig = false;

        /// <summary>
        /// Binds one channel's distance and level controls to their parameter IDs and caches the
        /// distance in meters and the level. nSpeakerPosition is a bit mask tested against the
        /// physical speaker configuration to show or collapse gridSpeaker.
        /// </summary>
        public struct SpeakerDataStruct {
            public CTNumericUpDown  nudDistance;    // Speaker Distance UpDown control
            public MalcolmControlID mcidDelay;      // Speaker Delay Malcolm Control
            public float            fDistance;      // Speaker Distance value

            public CTNumericUpDown  nudLevel;       // Speaker Level UpDown control
            public MalcolmControlID mcidLevel;      // Speaker Level Malcolm Control
            public float            fLevel;         // Speaker Level value

            public Grid             gridSpeaker;
            public uint             nSpeakerPosition;
        };

        /// <summary>
        /// Distance in meters of the farthest channel, the reference that delays are measured from;
        /// a channel at this distance gets zero delay.
        /// </summary>
        private float fMaxDistance = 0.0f;
        /// <summary>
        /// Filled by InitializePage in the order FL, FR, RL, RR, FC, LFE; every loop on this page
        /// assumes exactly six entries.
        /// </summary>
        private SpeakerDataStruct[] SpeakerData = new SpeakerDataStruct[6];
        /// <summary>
        /// Owner callback, called with true when a test is ready and with false when a test ends or
        /// the page unloads.
        /// </summary>
        private SpeakerTestingFunction SpeakerTestingStateChanged;

        /// <summary>
        /// Public so the owner can call it when the active playback endpoint changes; it points the
        /// speaker control at the current endpoint again.
        /// </summary>
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpointChanged;

        /// <summary>
        /// Hooks the test control's status events and fixes it to calibration test mode; the
        /// channel data and controls are filled later by InitializePage.
        /// </summary>
        public SpeakerCalibratorPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, SpeakerTestingFunction AFunction)
        {
            InitializeComponent();
            SCSpeakersCtrl.SpeakerTestStatusChanged += OnSpeakerTestStatusChanged;
            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            SpeakerTestingStateChanged = AFunction;

            HandleActivePlaybackEndpointChanged = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpointChanged);

            SCSpeakersCtrl.SetSpeakerTestMode(SpeakerTestModeID.SpeakerCalibrationTest);
        }

        #region Page Overrides

        /// <summary>
        /// true initializes at once; false defers initialization to the next Loaded event, and
        /// UpdateFeature ignores notifications until then.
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
        /// Stops any running test and reports false to the callback, so the owner's last reported
        /// testing state is off.
        /// </summary>
        public override void UnloadPage()
        {
            StopActivities();
            HandleSpeakerTestingStateChanged(false);
        }

        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (!((AGroupID == MalcolmGroupID.SpeakerHeadphone) || (AGroupID == MalcolmGroupID.SpeakerCalibrator)))
                return;

            if (bFirstLaunch)
            {
                Util.PrintDebug("SpeakerCalibratorPage: Do not need to update");
                return;
            }

            // Set so that values written into the controls below do not come back through the
            // handlers.
            bUpdateUI = true;

            switch (AID)
            {
                case MalcolmControlID.SpkCalibratorFrontLeftDelay:
                case MalcolmControlID.SpkCalibratorFrontRightDelay:
                case MalcolmControlID.SpkCalibratorFrontCenterDelay:
                case MalcolmControlID.SpkCalibratorLFEDelay:
                case MalcolmControlID.SpkCalibratorRearLeftDelay:
                case MalcolmControlID.SpkCalibratorRearRightDelay:
                    // Each distance is fMaxDistance minus delay times sound speed, so a change to
                    // any delay re-reads the shared maximum and recomputes all six distances, not
                    // only the one that changed.
                    ReadMaxDistance();
                    for (int Ax = 0; Ax < 6; ++Ax)
                    {
                        GetDistance(ref SpeakerData[Ax]);
                    }
                    break;

                case MalcolmControlID.SpkCalibratorFrontLeftLevel:
                case MalcolmControlID.SpkCalibratorFrontRightLevel:
                case MalcolmControlID.SpkCalibratorFrontCenterLevel:
                case MalcolmControlID.SpkCalibratorLFELevel:
                case MalcolmControlID.SpkCalibratorRearLeftLevel:
                case MalcolmControlID.SpkCalibratorRearRightLevel:
                    // Levels do not depend on each other, so only the channel whose level ID
                    // matches is refreshed.
                    for (int Ax = 0; Ax < 6; ++Ax)
                    {
                        if (SpeakerData[Ax].mcidLevel == AID)
                        {
                            GetLevel(ref SpeakerData[Ax]);
                            break;
                        }
                    }
                    break;

                case MalcolmControlID.SpkCalibratorCenterEQ:
                    UpdateCenterSpeakerPos();
                    break;

                case MalcolmControlID.SpkConfig:
                case MalcolmControlID.SpkPhysicalSpkConfig:
                case MalcolmControlID.SpkSizeSpkConfig:
                case MalcolmControlID.SpkEnumSpkConfig:
                    UpdateSpkConfig(AID);
                    break;

                case MalcolmControlID.SpkCalibratorMaxSpeakerDistance:
                    ReadMaxDistance();
                    UpdateMaxDistance();
                    break;

                case MalcolmControlID.SpkCalibratorSurroundLeftLevel:
                    break;

                case MalcolmControlID.SpkCalibratorSurroundRightLevel:
                    break;

                case MalcolmControlID.SpkCalibratorFrontLeftInvert:
                    break;
                case MalcolmControlID.SpkCalibratorFrontRightInvert:
                    break;
                case MalcolmControlID.SpkCalibratorFrontCenterInvert:
                    break;
                case MalcolmControlID.SpkCalibratorLFEInvert:
                    break;
                case MalcolmControlID.SpkCalibratorRearLeftInvert:
                    break;
                case MalcolmControlID.SpkCalibratorRearRightInvert:
                    break;
                case MalcolmControlID.SpkCalibratorSurroundLeftInvert:
                    break;
                case MalcolmControlID.SpkCalibratorSurroundRightInvert:
                    break;
            }
            bUpdateUI = false;
        }

        /// <summary>
        ///     page loaded callback method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpeakerCalibratorPg_Loaded(object sender, RoutedEventArgs e)
        {
            // Initializes only once; later Loaded events keep the current state unless
            // ResetPage(false) set the flag again.
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        // Notify speaker test when clicking test button and test speaker.
        private void OnSpeakerTestStatusChanged(SpeakerTestStatusID AID)
        {
            switch (AID)
            {
                case SpeakerTestStatusID.SpeakerTestEnable:
                    {
                        uint nSPkConfig;
                        if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out nSPkConfig))
                        {
                            // The top bit of SpkConfig marks a headphone, and the test button
                            // stays disabled then; if SpkConfig cannot be read, the button is
                            // enabled.
                            if ((nSPkConfig & 0x80000000) == 0x80000000) // headphone detected
                                btnSpkCbTest.IsEnabled = false;
                            else
                                btnSpkCbTest.IsEnabled = true;
                        }
                        else
                            btnSpkCbTest.IsEnabled = true;
                    }
                    break;
                case SpeakerTestStatusID.SpeakerTestDisable:
                    {
                        btnSpkCbTest.IsEnabled = false;
                    }
                    break;
                // Ready and Ended forward true and false to the owner callback through the UI
                // dispatcher.
                case SpeakerTestStatusID.SpeakerTestReady:
                    OnSpeakerTestingStateChanged(true);
                    break;
                case SpeakerTestStatusID.SpeakerTestStarted:
                    {
                        // The button label follows the test state here, not in the click handler.
                        btnSpkCbTest.Content = MalcolmUtil.GetResourceString("resStrStop");
                    }
                    break;
                case SpeakerTestStatusID.SpeakerTestEnded:
                    {
                        OnSpeakerTestingStateChanged(false);
                        btnSpkCbTest.Content = MalcolmUtil.GetResourceString("resStrTest");
                    }
                    break;
            }
        }
        
        private void OnActivePlaybackEndpointChanged()
        {
            SetSpeakersCtrlEndpointID();
        }

        private void OnSpeakerTestingStateChanged(Boolean ASpeakerTestStart)
        {
            // Dispatcher.Invoke runs the handler synchronously on the page's UI thread, so the
            // callback runs there even if the status event is raised on another thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new SpeakerTestingFunction(HandleSpeakerTestingStateChanged), ASpeakerTestStart);
        }

        private void HandleSpeakerTestingStateChanged(Boolean ASpeakerTestStart)
        {
            // A null callback is allowed; the state change is then dropped.
            if(SpeakerTestingStateChanged != null) SpeakerTestingStateChanged(ASpeakerTestStart);
        }

        // Specify CTSpeakers UI control's Y-offset
        public void SetSpeakerCtrlOffsetY(double AOffsetY)
        {
            // Sets the height of the first grid row, which moves the speaker control down by the
            // given amount.
            rdSpkCbFirstRow.Height = new GridLength(AOffsetY);
        }

        // Used to stop any on-going activity when switching settings pages
        public override void StopActivities()
        {
            // Stops only when a test is actually running.
            if (SCSpeakersCtrl.SpeakerTesting())
                SCSpeakersCtrl.StopSpeakersTest();
        }

        #endregion

        #region Page update

        void InitializePage()
        {
            // Reads which optional configuration IDs exist before UpdateSpkConfig below relies on
            // the bSupport flags.
            InitializeControls();

            // The bounds must be set before ReadMaxDistance, which adds the minimum to the stored
            // value.
            fAbsMinSpeakerDistance = 0.5f;
            fAbsMaxSpeakerDistance = 5.0f;

            {
                // The six arrays below must list the channels in the same order; entry Ax of each
                // array fills SpeakerData[Ax].
                CTNumericUpDown[] pDistList = { nupSpkCbDistFL, nupSpkCbDistFR, nupSpkCbDistRL, nupSpkCbDistRR, nupSpkCbDistFC, nupSpkCbDistSub };
                MalcolmControlID[] pDelayCIDList = { MalcolmControlID.SpkCalibratorFrontLeftDelay, 
                                            MalcolmControlID.SpkCalibratorFrontRightDelay, 
                                            MalcolmControlID.SpkCalibratorRearLeftDelay, 
                                            MalcolmControlID.SpkCalibratorRearRightDelay, 
                                            MalcolmControlID.SpkCalibratorFrontCenterDelay, 
                                            MalcolmControlID.SpkCalibratorLFEDelay };
                CTNumericUpDown[] pLevelList = { nupSpkCbLvlFL, nupSpkCbLvlFR, nupSpkCbLvlRL, nupSpkCbLvlRR, nupSpkCbLvlFC, nupSpkCbLvlSub };
                MalcolmControlID[] pLevelCIDList = { MalcolmControlID.SpkCalibratorFrontLeftLevel,
                                            MalcolmControlID.SpkCalibratorFrontRightLevel, 
                                            MalcolmControlID.SpkCalibratorRearLeftLevel, 
                                            MalcolmControlID.SpkCalibratorRearRightLevel, 
                                            MalcolmControlID.SpkCalibratorFrontCenterLevel, 
                                            MalcolmControlID.SpkCalibratorLFELevel };
                uint[] pSpeakerPosition = { (int)CTSpeakers.SPKINDEX.SPK_FL, (int)CTSpeakers.SPKINDEX.SPK_FR, (int)CTSpeakers.SPKINDEX.SPK_RL, (int)CTSpeakers.SPKINDEX.SPK_RR, (int)CTSpeakers.SPKINDEX.SPK_FC, (int)CTSpeakers.SPKINDEX.SPK_LFE };
                Grid[] pLevelGridList = { gridSpkCbLvlFL, gridSpkCbLvlFR, gridSpkCbLvlRL, gridSpkCbLvlRR, gridSpkCbLvlFC, gridSpkCbLvlSub };
                for (int Ax = 0; Ax < 6; ++Ax)
                {
                    SpeakerData[Ax].nudDistance = pDistList[Ax];
                    // Meter bounds for now; AssignDistanceUpDownRange later replaces them with
                    // feet bounds when Imperial is selected.
                    SpeakerData[Ax].nudDistance.Maximum = fAbsMaxSpeakerDistance;
                    SpeakerData[Ax].nudDistance.Minimum = fAbsMinSpeakerDistance;
                    SpeakerData[Ax].nudDistance.Step = 0.1f;
                    SpeakerData[Ax].mcidDelay = pDelayCIDList[Ax];
                    SpeakerData[Ax].fDistance = 0.0f;
                    SpeakerData[Ax].nudLevel = pLevelList[Ax];
                    SpeakerData[Ax].nudLevel.Maximum = 20.0f;
                    SpeakerData[Ax].nudLevel.Minimum = -20.0f;
                    SpeakerData[Ax].nudLevel.Step = 1.0f;
                    SpeakerData[Ax].mcidLevel = pLevelCIDList[Ax];
                    SpeakerData[Ax].fLevel = 0.0f;
                    SpeakerData[Ax].gridSpeaker = pLevelGridList[Ax];
                    SpeakerData[Ax].nSpeakerPosition = pSpeakerPosition[Ax];
                }
            }
            // fMaxDistance must be known before GetDistance turns delays into distances.
            ReadMaxDistance();
            // Suppresses the handlers while the unit, configuration, distances and levels are
            // loaded.
            bUpdateUI = true;
            // The unit is selected first because the ranges and the displayed distances depend on
            // it.
            UpdateUnit();
            UpdateSpkConfig(MalcolmControlID.SpkEnumSpkConfig);
            for (int Ax = 0; Ax < 6; ++Ax)
            {
                AssignDistanceUpDownRange(Ax);
                GetDistance(ref SpeakerData[Ax]);
                GetLevel(ref SpeakerData[Ax]);
            }
            UpdateCenterSpeakerPos();
            bUpdateUI = false;

            // The endpoint and the store are handed to the speaker control only after the page
            // data is loaded.
            SetSpeakersCtrlEndpointID();
            MainWindow wndw = Application.Current.MainWindow as MainWindow;
            SCSpeakersCtrl.SetMalCtrl(MalCtrl, wndw.IsBTAudioDevice());
        }

        /// <summary>
        /// Sets the range in display units. Feet bounds are the meter bounds times 3.28084, so
        /// 0.5–5.0 m becomes about 1.640–16.404 ft.
        /// </summary>
        void AssignDistanceUpDownRange(int Ax)
        {
            if (cboxSpkCbDistUnit.SelectedItem == cboxItemSpkCbDistFt)
            {
                SpeakerData[Ax].nudDistance.Maximum = fAbsMaxSpeakerDistance * Meter2Feet;
                SpeakerData[Ax].nudDistance.Minimum = fAbsMinSpeakerDistance * Meter2Feet;
            }
            else
            {
                SpeakerData[Ax].nudDistance.Maximum = fAbsMaxSpeakerDistance;
                SpeakerData[Ax].nudDistance.Minimum = fAbsMinSpeakerDistance;
            }
        }

        void InitializeControls()
        {
            bUpdateUI = true;
            InitializeSpkConfig();
            bUpdateUI = false;
        }

        void InitializeSpkConfig()
        {
            bSupportPhysicalSpkConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkPhysicalSpkConfig);
            bSupportSpkSizeConfig = MalCtrl.HasMalcolmControlID(MalcolmControlID.SpkSizeSpkConfig);
        }

        void SetSpeakersCtrlEndpointID()
        {
            // With dual endpoint support, the speaker control follows the active playback
            // endpoint, which OnActivePlaybackEndpointChanged updates at run time; otherwise it
            // uses the fixed playback endpoint.
            if(ProductInfo.SupportDualEndpoint())
                SCSpeakersCtrl.SpeakerEndpointID = AudioLibrary.ActivePlaybackEndpointID;
            else
                SCSpeakersCtrl.SpeakerEndpointID = AudioLibrary.PlaybackEndpointID;
        }

        #endregion

        #region Event Handlers

        private void btnSpkCbTest_Click(object sender, RoutedEventArgs e)
        {
            // One button toggles the test: it stops a running test or starts a new one.
            if (SCSpeakersCtrl.SpeakerTesting())
            {
                SCSpeakersCtrl.StopSpeakersTest();
            }
            else
            {
                SCSpeakersCtrl.StartSpeakersTest();
            }
        }
        
        void UpdateUnit()
        {
            // Falls back to "Metric" when no value is stored.
            string myUnit = MalcolmUtil.GetCurrentUserRegistryKey("", RegKeySpeakerCalibratorUnit, "Metric");
            cboxSpkCbDistUnit.SelectedItem = myUnit == "Imperial" ? cboxItemSpkCbDistFt : cboxItemSpkCbDistM;
        }

        private void cboxSpkCbDistUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the choice, then shows every distance again in the new unit; the cached meter
            // distances and the store are not changed.
            MalcolmUtil.SetCurrentUserRegistryKey("", RegKeySpeakerCalibratorUnit, cboxSpkCbDistUnit.SelectedItem == cboxItemSpkCbDistFt ? "Imperial" : "Metric");
            // The previous flag is restored rather than cleared, so the handler does not end the
            // suppression early if it fires while InitializePage sets the unit with bUpdateUI
            // true.
            bool bPrevUpdateUI = bUpdateUI;
            bUpdateUI = true;
            for (int Ax = 0; Ax < 6; ++Ax)
            {
                AssignDistanceUpDownRange(Ax);
                GetDistance(ref SpeakerData[Ax]);
            }
            bUpdateUI = bPrevUpdateUI;
        }

        /// <summary>
        /// Returns the index of the channel that owns the control, or -1 if none does; the sender
        /// must be a CTNumericUpDown or the cast throws.
        /// </summary>
        int GetDistanceIndex(Object sender)
        {
            for (int Ax = 0; Ax < 6; ++Ax)
            {
                if (SpeakerData[Ax].nudDistance == (CTNumericUpDown)sender)
                {
                    return Ax;
                }
            }
            return -1;
        }

        int GetLevelIndex(Object sender)
        {
            for (int Ax = 0; Ax < 6; ++Ax)
            {
                if (SpeakerData[Ax].nudLevel == (CTNumericUpDown)sender)
                {
                    return Ax;
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts meters to display units and rounds to three decimals, away from zero, through
        /// decimal: 2.0 m in feet is 6.56168, shown as 6.562. The same rounding is applied wherever
        /// a control value is compared with a computed one.
        /// </summary>
        float GetDisplayDistance(float fActualDistance)
        {
            float fDistance = cboxSpkCbDistUnit.SelectedItem == cboxItemSpkCbDistFt ? fActualDistance * Meter2Feet : fActualDistance;
            return (float)Math.Round((decimal)fDistance, 3, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Converts back without rounding; in meters the value passes through unchanged.
        /// </summary>
        float GetActualDistance(float fDisplayDistance)
        {
            return (cboxSpkCbDistUnit.SelectedItem == cboxItemSpkCbDistFt ? fDisplayDistance / Meter2Feet : fDisplayDistance);
        }

        /// <summary>
        /// Distance is fMaxDistance minus delay times 343.42. With fMaxDistance 3.0 m and a delay
        /// of 0.002912 s, that gives 3.0 − 1.0 = 2.0 m. If the read fails, the cached distance and
        /// the control keep their values. The control is written only when its shown value differs.
        /// </summary>
        void GetDistance(ref SpeakerDataStruct SpkData)
        {
            float fDelay = 0.0f;
            if (MalCtrl.GetParamFloat(SpkData.mcidDelay, out fDelay))
            {
                SpkData.fDistance = fMaxDistance - fDelay * SoundSpeedMeterPerSec;
                if (SpkData.nudDistance.Value != GetDisplayDistance(SpkData.fDistance))
                {
                    SpkData.nudDistance.Value = GetDisplayDistance(SpkData.fDistance);
                }
            }
        }

        /// <summary>
        /// Reverses GetDistance: (3.0 − 2.0) / 343.42 ≈ 0.002912 s, and the farthest channel gets
        /// 0. The struct is only read, so passing it by value is enough.
        /// </summary>
        void SetDistance(SpeakerDataStruct SpkData)
        {
            float fDelay = (fMaxDistance - SpkData.fDistance) / SoundSpeedMeterPerSec;
            MalCtrl.SetParamFloat(SpkData.mcidDelay, fDelay);
        }

        private void nudDist_ValueChanged(object sender, RoutedPropertyChangedEventArgs<float> e)
        {
            // Ignores changes that the page itself makes.
            if (bUpdateUI)
                return;

            float fActualDistance = GetActualDistance(((CTNumericUpDown)sender).Value);
            // A value above the maximum is pulled back to the maximum shown in the current unit
            // and is not stored; the control is written only if it does not already show that
            // value.
            if (fActualDistance > fAbsMaxSpeakerDistance)
            {
                if (((CTNumericUpDown)sender).Value != GetDisplayDistance(fAbsMaxSpeakerDistance))
                {
                    ((CTNumericUpDown)sender).Value = GetDisplayDistance(fAbsMaxSpeakerDistance);
                }
                return;
            }
            else if (fActualDistance < fAbsMinSpeakerDistance)
            {
                ((CTNumericUpDown)sender).Value = fAbsMinSpeakerDistance;
                return;
            }
            int Ax = GetDistanceIndex(sender);
            // Caching the new distance first lets UpdateMaxDistance see it. If the farthest
            // distance changes, every delay has a new reference and all six are rewritten;
            // otherwise only this channel's delay is sent.
            SpeakerData[Ax].fDistance = fActualDistance;
            if (UpdateMaxDistance())
            {
                for (int Bx = 0; Bx < 6; ++Bx)
                {
                    SetDistance(SpeakerData[Bx]);
                }
            }
            else
            {
                SetDistance(SpeakerData[Ax]);
            }
       }

        /// <summary>
        /// The stored value is centimeters beyond the 0.5 m minimum, so 250 gives 0.5 + 2.50 = 3.0
        /// m.
        /// </summary>
        void ReadMaxDistance()
        {
            uint nDistance;
            // SpkCalibratorMaxSpeakerDistance = MaxSpeakerDistance + SpeakerMinDist
            // Where SpeakerMinDist = 0.5 meters (minimum required distance)
            if (MalCtrl.ValidateParamInfo(MalcolmControlID.SpkCalibratorMaxSpeakerDistance))
            {
                MalCtrl.GetParamInt(MalcolmControlID.SpkCalibratorMaxSpeakerDistance, out nDistance);
            }
            else    // For development stage
            {
                // When the parameter is not valid, a "MaxDistance" registry value is read instead;
                // a missing or non-numeric value counts as 0, which gives an fMaxDistance of 0.5
                // m.
                try
                {
                    nDistance = Convert.ToUInt32(MalcolmUtil.GetCurrentUserRegistryKey("", "MaxDistance", "0"));
                }
                catch (Exception)
                {
                    nDistance = 0;
                }
            }
            fMaxDistance = fAbsMinSpeakerDistance + (float)(nDistance) / 100.0f;
        }

        /// <summary>
        /// Finds the farthest cached distance and returns false without writing anything if it
        /// matches fMaxDistance. Otherwise it adopts the new maximum, writes it in whole
        /// centimeters minus the 50 cm offset, and returns true.
        /// </summary>
        bool UpdateMaxDistance()
        {
            // Get maximum distance
            float fMaxDist = 0.0f;
            for (int Ax = 0; Ax < 6; ++Ax)
            {
                if (SpeakerData[Ax].fDistance > fMaxDist)
                {
                    fMaxDist = SpeakerData[Ax].fDistance;
                }
            }
            if (fMaxDistance == fMaxDist)
                return false;

            fMaxDistance = fMaxDist;

            // Rounds to whole centimeters: 3.004 m gives 300.4 + 0.5 = 300.9, which truncates to
            // 300, and removing 50 below leaves 250.
            uint nDistance = (uint)(fMaxDistance * 100 + 0.50);

            // Remove the 50 cm from the maximum speaker distance to 
            // make it the actual distance that the speaker system
            // can support.
            nDistance -= (uint)(fAbsMinSpeakerDistance * 100); 
            
            // Writes to the same place ReadMaxDistance reads from, the parameter or the registry
            // fallback, so a later read returns the same maximum.
            if (MalCtrl.ValidateParamInfo(MalcolmControlID.SpkCalibratorMaxSpeakerDistance))
            {
                MalCtrl.SetParamInt(MalcolmControlID.SpkCalibratorMaxSpeakerDistance, nDistance);
            }
            else
            {
                MalcolmUtil.SetCurrentUserRegistryKey("", "MaxDistance", nDistance.ToString());
            }

            return true;
        }

        /// <summary>
        /// Copies the level as it is; unlike distances, the control is written even when it already
        /// shows that value.
        /// </summary>
        void GetLevel(ref SpeakerDataStruct SpkData)
        {
            float fLevel = 0.0f;
            if (MalCtrl.GetParamFloat(SpkData.mcidLevel, out fLevel))
            {
                SpkData.fLevel = fLevel;
                SpkData.nudLevel.Value = fLevel;
            }
        }

        void SetLevel(SpeakerDataStruct SpkData)
        {
            MalCtrl.SetParamFloat(SpkData.mcidLevel, SpkData.fLevel);
        }

        private void nudLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<float> e)
        {
            if (bUpdateUI)
                return;

            float fLevel = ((CTNumericUpDown)sender).Value;
            // Keeps the level within ±20, the control bounds set in InitializePage; an
            // out-of-range value is reset and not sent.
            if (fLevel < -20.0f)
            {
                ((CTNumericUpDown)sender).Value = -20.0f;
                return;
            }
            if (fLevel > 20.0f)
            {
                ((CTNumericUpDown)sender).Value = 20.0f;
                return;
            }
            int Ax = GetLevelIndex(sender);
            SpeakerData[Ax].fLevel = fLevel;
            SetLevel(SpeakerData[Ax]);
        }

        /// <summary>
        /// A true parameter checks "above" and false checks "below"; if the read fails, the buttons
        /// are left unchanged.
        /// </summary>
        void UpdateCenterSpeakerPos()
        {
            bool bUseNormalEQ;
            if(MalCtrl.GetParamBool(MalcolmControlID.SpkCalibratorCenterEQ, out bUseNormalEQ))
            {
                rbtnSpkCbChPosAbove.IsChecked = bUseNormalEQ;
                rbtnSpkCbChPosBelow.IsChecked = !bUseNormalEQ;
            }
        }

        private void rbtnCenterSpkPos_Click(object sender, RoutedEventArgs e)
        {
            // Writes true when the Above button was clicked and false for any other sender.
            MalCtrl.SetParamBool(MalcolmControlID.SpkCalibratorCenterEQ, sender == rbtnSpkCbChPosAbove);
        }

        private void btnSpkLevelTestInfo_Click(object sender, RoutedEventArgs e)
        {
            InfoPopup myInfo = new InfoPopup(
                MalcolmUtil.GetResourceString("resStrSpeakerCalibrationInfoTitle"),
                MalcolmUtil.GetResourceString("resStrSpeakerCalibrationInfoText"));
            // ShowDialog blocks until the popup is closed.
            myInfo.ShowDialog();
            return;
        }

        #endregion

        #region Speaker Config
        /// <summary>
        /// Reads SpkConfig and the physical layout and picks one of three layouts. With speakers,
        /// settings are shown and the test and speakers are enabled. With a headphone and a valid
        /// speaker model parameter, settings are shown but the test and speakers are disabled. With
        /// a headphone and no such parameter, a warning replaces the settings. If SpkConfig cannot
        /// be read, nothing changes.
        /// </summary>
        void SetSpeakerConfig()
        {
            uint SpkConfig;
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out SpkConfig))
            {
                if (SpkConfig == 0 && MalcolmUtil.IsInternalTest())
                {
                    // We are in internal testing mode, the SpkConfig is zero
                    // because we are probably emulating on a non-physical audio
                    // system, we set the SpkConfig back to the AllSpeakers mode
                    SpkConfig = 0x3F03F;
                }
                uint SpeakerConfig;
                // The physical mask decides which channel rows are shown below.
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out SpeakerConfig))
                {
                    SCSpeakersCtrl.SpeakerConfig = SpeakerConfig;
                }
                UpdateSpeakerSize();
                if ((SpkConfig & 0x80000000) == 0x80000000) // headphone detected
                {
                    uint speakerSettingModel;
                    if (MalCtrl.ValidateParamInfo(MalcolmControlID.SpkCurrentSpeakerModel))
                    {
                        MalCtrl.GetParamInt(MalcolmControlID.SpkCurrentSpeakerModel, out speakerSettingModel);

                        gridSpkCbTitle.Visibility = Visibility.Visible;
                        gridSpkCbSettings.Visibility = Visibility.Visible;
                        gridSpkCbHeadphoneWarning.Visibility = Visibility.Hidden;
                        btnSpkCbTest.IsEnabled = false;
                        SCSpeakersCtrl.EnableAllSpeakers(false);
                        for (int Ax = 0; Ax < 6; ++Ax)
                        {
                            // A row is shown only when every bit of its nSpeakerPosition is set in
                            // the physical mask; other rows collapse and take no space.
                            SpeakerData[Ax].gridSpeaker.Visibility = ((SpeakerConfig & SpeakerData[Ax].nSpeakerPosition) == SpeakerData[Ax].nSpeakerPosition) ? 
                                        Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        gridSpkCbTitle.Visibility = Visibility.Hidden;
                        gridSpkCbSettings.Visibility = Visibility.Hidden;
                        gridSpkCbHeadphoneWarning.Visibility = Visibility.Visible;
                        btnSpkCbTest.IsEnabled = false;
                        SCSpeakersCtrl.EnableAllSpeakers(false);
                    }
                }
                else
                {
                    gridSpkCbTitle.Visibility = Visibility.Visible;
                    gridSpkCbSettings.Visibility = Visibility.Visible;
                    gridSpkCbHeadphoneWarning.Visibility = Visibility.Hidden;
                    btnSpkCbTest.IsEnabled = true;
                    SCSpeakersCtrl.EnableAllSpeakers(true);
                    for (int Ax = 0; Ax < 6; ++Ax)
                    {
                        SpeakerData[Ax].gridSpeaker.Visibility = ((SpeakerConfig & SpeakerData[Ax].nSpeakerPosition) == SpeakerData[Ax].nSpeakerPosition) ? 
                                                        Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// SpkConfig and SpkEnumSpkConfig stop any running test and redo the whole layout, while
        /// the narrower IDs refresh only their part.
        /// </summary>
        void UpdateSpkConfig(MalcolmControlID AID)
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

        /// <summary>
        /// Initializes the speaker control with the physical mask again, only when that ID exists
        /// and the read succeeds.
        /// </summary>
        void UpdatePhysicalSpeaker()
        {
            if (bSupportPhysicalSpkConfig)
            {
                uint SpeakerConfig;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkPhysicalSpkConfig, out SpeakerConfig))
                {
                    SCSpeakersCtrl.InitializeSpeakers(SpeakerConfig);
                }
            }
        }

        void UpdateSpeakerSize()
        {
            if (bSupportSpkSizeConfig)
            {
                uint SpkSizeConfig = 0;
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkSizeSpkConfig, out SpkSizeConfig))
                {
                    // When both 0x30 bits are set but the 0x3 pair is not complete, the 0x30 bits
                    // are cleared before the value is passed on: 0x31 becomes 0x01.
                    if (!HasSpeakerConfig(SpkSizeConfig, 0x3) && HasSpeakerConfig(SpkSizeConfig, 0x30))
                    {
                        SpkSizeConfig &= ~0x30u;
                    }
                }
                SCSpeakersCtrl.UpdateSpeakerSize(SpkSizeConfig);
            }
        }

        // Helper method to read speaker config flags
        bool HasSpeakerConfig(uint ASpkConfig, uint ASpk)
        {
            // True only when every bit of ASpk is set; 0x1 checked against 0x3 gives false.
            return ((ASpkConfig & ASpk) == ASpk);
        }
        #endregion
    }
}
