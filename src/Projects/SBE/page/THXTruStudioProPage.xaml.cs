/*
 * Runs a WPF settings page for a group of audio effects: a master switch plus surround,
 * crystalizer, bass, dialog and smart volume. It reads and writes each setting through
 * MalcolmControl, previews each effect in a lazily created effect window, and plays a demo video
 * in a separate media player window. On Loaded the page resizes itself once, then InitializePage
 * runs each Initialize* step (which fixes visibility and slider ranges) before the matching
 * Update* step (which reads current values). UpdateFeature refreshes one feature when its value
 * changes elsewhere. The bUpdateUI flag stops slider handlers from writing values back while the
 * page is filling itself in. Video state is tracked through the Play button's enabled state and
 * the player's callback events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.IO;

namespace Meltazo
{
    public partial class THXTruStudioProPage : MalcolmPage
    {
        /// <summary>
        /// File name of the demo video; it is combined with the application base directory in the
        /// Initialized handler.
        /// </summary>
        private const string THXDemo = "Demo.wmv";

        private MalcolmControl MalCtrl;
        /// <summary>
        /// Media player window for the demo video. It is obtained on the first play and dropped on
        /// Unloaded so that the next play acquires and registers it again.
        /// </summary>
        private CTMediaPlayerWindow winCTMPlayer = null;
        /// <summary>
        /// Effect preview window. Reach it through EffectWindow, which creates it on first use;
        /// handlers that test this field for null skip work instead of creating the window.
        /// </summary>
        private THXEffectWindow winTHXEffect = null;

        /// <summary>
        /// True while the page pushes stored values into its controls. Slider ValueChanged handlers
        /// then skip SetParamDouble, so populating a slider does not write the same value straight
        /// back.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the page has been initialized. While it is set, UpdateFeature ignores
        /// changes, and the next Loaded runs InitializePage.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set when the audio device is removed. The next play then reopens the demo file before
        /// calling Play.
        /// </summary>
        private bool bForceReopenUrl = false;

        /// <summary>
        /// Makes AdjustControlSize run only once, so the demo buttons are not moved twice on later
        /// Loaded events.
        /// </summary>
        private bool bUILoaded = false;

        /// <summary>
        /// Read from ProductInfo on each InitializeControls call; it decides whether every slider
        /// shows its default-value button.
        /// </summary>
        private bool bShowSBXDefaultValueButton = true;
        //Callback
        private MalCTMediaPlayerEventDelegate CTMediaPlayerCallback = null;

        //THX Video Demo
        private string THXDemoFilename;

        public THXTruStudioProPage(MalcolmControl ACtrl)
        {
            InitializeComponent();

            MalCtrl = ACtrl;

			// Uses a different logo brush when ProductInfo says this brand applies; otherwise the
			// logo is left as declared.
			if (ProductInfo.ShowXFiBrand())
            {
                imgTHXLogo.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXBkgndLogoSB");
            }

            // Without a demo file on disk the demo play and stop controls are collapsed.
            if (!File.Exists(THXDemoFilename))
                gridTHXDemoCtrls.Visibility = Visibility.Collapsed;

            CTMediaPlayerCallback = new MalCTMediaPlayerEventDelegate(OnCTMediaPlayerCallback);
        }

        #region Base overrides
        /// <summary>
        /// With AUpdateNow true, stops any playing demo and rebuilds all controls immediately. With
        /// false, it only sets bFirstLaunch, so the rebuild happens on the next Loaded and
        /// UpdateFeature stays silent until then.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow)
            {
                bFirstLaunch = false;
                if (VideoIsPlaying())
                    PlayVideo(false);

                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.THXTruStudioPro)
                return;
            // Until the first full initialization there is nothing to refresh, because
            // InitializePage will read every value anyway.
            if (bFirstLaunch)
            {
                Util.PrintDebug("THXTruStudioProPage: Do not need to update");
            }
            else
            {
                // Suppresses write-back from the slider handlers while this feature's controls are
                // refreshed. It is cleared at the end whichever case ran.
                bUpdateUI = true;
                switch (AID)
                {
                    case MalcolmControlID.THXMasterOnOff:
                        // Initialize runs before Update because it revalidates visibility, and
                        // each Update method checks visibility before reading values.
                        InitializeMasterOnOff();
                        UpdateMasterOnOff();
                        break;
                    case MalcolmControlID.THXSurroundEnable:
                    case MalcolmControlID.THXSimpleSurroundEnable:
                    case MalcolmControlID.THXSurroundActiveType:
                        // An enable or active-type change only needs the checkbox and mode radio
                        // buttons redone; the sliders are untouched.
                        UpdateSurroundEnable();
                        break;
                    case MalcolmControlID.THXSurroundValue:
                    case MalcolmControlID.THXSimpleSurroundValue:
                        // AID tells UpdateSurroundValue which of the two surround sliders to
                        // reload.
                        UpdateSurroundValue(AID);
                        break;
                    case MalcolmControlID.THXCrystalEnable:
                    case MalcolmControlID.THXCrystalValue:
                        InitializeCrystalizer();
                        UpdateCrystalizer();
                        break;
                    case MalcolmControlID.THXBassEnable:
                    case MalcolmControlID.THXBassValue:
                    case MalcolmControlID.THXBassFreqValue:
                        InitializeBass();
                        UpdateBass();
                        break;
                    case MalcolmControlID.THXDlgPlusEnable:
                    case MalcolmControlID.THXDlgPlusValue:
                        InitializeDialogPlus();
                        UpdateDialogPlus();
                        break;
                    case MalcolmControlID.THXSmrtVolEnable:
                    case MalcolmControlID.THXSmrtVolValue:
                    case MalcolmControlID.THXSmrtVolMode:
                        InitializeSmartVolume();
                        UpdateSmartVolume();
                        break;
                    default: break;
                }
                bUpdateUI = false;
            }
        }
        #endregion

        #region Events
        private void THXTruStudioPg_Initialized(object sender, EventArgs e)
        {
            // Builds the full path of the demo video from the application base directory, so the
            // file is looked up next to the executable whatever the current directory is.
            THXDemoFilename = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, THXDemo);
        }

        private void THXTruStudioPg_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before InitializePage so that an effect window created during initialization
            // takes its size from the already-adjusted demo grid.
            AdjustControlSize();

            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            // Stop is only re-enabled by the PlaybackStarted callback.
            btnTHXStop.IsEnabled = false;    //Start from Stop disable state
        }

        private void AdjustControlSize()
        {
            // The resize below moves buttons between grids, so it must happen only once per page
            // instance.
            if (bUILoaded)
                return;
            bUILoaded = true;

            // When the page is shorter than the MainPageHeight resource, the play and stop buttons
            // move from the demo grid into the alternate grid with a negative bottom margin, and
            // the demo area shrinks to 350 by 200.
            if (ActualHeight < MalcolmUtil.GetResourceDouble("MainPageHeight"))
            {
                gridTHXDemoCtrls.Children.Clear();
                btnTHXPlay.Margin = new Thickness(0, 0, 0, -6);
                btnTHXStop.Margin = new Thickness(0, 0, 0, -6);
                gridTHXDemoCtrlsEx.Children.Add(btnTHXPlay);
                gridTHXDemoCtrlsEx.Children.Add(btnTHXStop);
                gridTHXDemo.Width = 350;
                gridTHXDemo.Height = 200;
            }
        }

        private void THXTruStudioPg_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops playback and releases the player window when the page leaves the visual tree,
            // so no callback reaches a page that is not shown.
            if (VideoIsPlaying())
                PlayVideo(false);

            if (winCTMPlayer != null)
            {
                winCTMPlayer.UnRegisterCTMediaPlayerCallback(CTMediaPlayerCallback);
                winCTMPlayer.Hide();
                // Clearing the reference makes the next PlayVideo(true) fetch the window again and
                // register the callback again.
                winCTMPlayer = null;
            }
        }

        /// <summary>
        /// Creates the effect window on first access, owned by the main window and kept off the
        /// taskbar. Its size is taken from gridTHXDemo as it is at that moment.
        /// </summary>
        private THXEffectWindow EffectWindow
        {
            get
            {
                if (winTHXEffect == null)
                {
                    winTHXEffect = new THXEffectWindow();
                    winTHXEffect.ShowInTaskbar = false;
                    winTHXEffect.Owner = App.Current.MainWindow;
                    winTHXEffect.SetWindowSize(gridTHXDemo.Width, gridTHXDemo.Height);
                }
                return winTHXEffect;
            }
        }
        #endregion

        #region Initialize / Update UI
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();

            // The effect area starts collapsed; ShowTHXEffect reveals it through a storyboard.
            gridTHXEffect.Visibility = System.Windows.Visibility.Collapsed;

            // When the surround mode row is visible, the smart volume section is pulled up 10
            // units; otherwise its margin is reset to zero, because InitializePage can run again
            // after the surround mode row has been hidden.
            if (gridTHXSurroundMode.Visibility == Visibility.Visible)
                gridTHXSmartVolume.Margin = new Thickness(0, -10, 0, 0);
            else
                gridTHXSmartVolume.Margin = new Thickness(0, 0, 0, 0);
        }

        private void InitializeControls()
        {
            // Raised around all Initialize calls so that slider range setup, which may move slider
            // values, does not write values through MalCtrl.
            bUpdateUI = true;

            // Read again on every initialization, so a product setting change is picked up on the
            // next ResetPage.
            bShowSBXDefaultValueButton = ProductInfo.ShowSBXDefaultValueButton();

            InitializeMasterOnOff();
            InitializeSurround();
            InitializeCrystalizer();
            InitializeBass();
            InitializeDialogPlus();
            InitializeSmartVolume();

            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;

            UpdateMasterOnOff();
            UpdateSurround();
            UpdateCrystalizer();
            UpdateBass();
            UpdateDialogPlus();
            UpdateSmartVolume();

            bUpdateUI = false;
        }

        private void InitializeMasterOnOff()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.THXMasterOnOff, gridTHXMaster);
        }

        private void InitializeSurround()
        {
            // If the full surround enable does not validate and leaves the grid hidden, the simple
            // surround enable is tried on the same grid. Either one is enough to show the surround
            // section.
            MalcolmUtil.ValidateControl(MalcolmControlID.THXSurroundEnable, gridTHXSurround);
            if (gridTHXSurround.Visibility != Visibility.Visible)
                MalcolmUtil.ValidateControl(MalcolmControlID.THXSimpleSurroundEnable, gridTHXSurround);

            if (gridTHXSurround.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXSurroundValue, sldrTHXSurround);
                sldrTHXSurround.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;

                // The effect window gets each slider's Min and Max so it can scale raw slider
                // values into its own preview range.
                EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSurround,
                    sldrTHXSurround.MinValue, sldrTHXSurround.MaxValue);

                // The mode selector between the two surround kinds is shown only when the device
                // reports both features. Otherwise only the main surround slider stays, and the
                // simple surround slider is collapsed.
                if (MalCtrl.HasFeatureID(CTSoundCore._etFeature.CMSS3D_HEADPHONE_EXTERNAL)
                    && MalCtrl.HasFeatureID(CTSoundCore._etFeature.SIMPLE_SURROUND))
                {
                    gridTHXSurroundMode.Visibility = System.Windows.Visibility.Visible;

                    MalcolmUtil.InitializeSlider(MalcolmControlID.THXSimpleSurroundValue, sldrTHXSimpleSurround);

                    EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSimpleSurround,
                        sldrTHXSimpleSurround.MinValue, sldrTHXSimpleSurround.MaxValue);
                }
                else
                {
                    gridTHXSurroundMode.Visibility = System.Windows.Visibility.Collapsed;
                    sldrTHXSimpleSurround.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private void InitializeCrystalizer()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.THXCrystalEnable, gridTHXCrystalizer);
            if (gridTHXCrystalizer.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXCrystalValue, sldrTHXCrystalizer);
                sldrTHXCrystalizer.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;

                EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectCrystalizer,
                    sldrTHXCrystalizer.MinValue, sldrTHXCrystalizer.MaxValue);
            }
        }

        private void InitializeBass()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.THXBassEnable, gridTHXBass);
            if (gridTHXBass.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXBassValue, sldrTHXBass);
                sldrTHXBass.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;

                EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectBass,
                    sldrTHXBass.MinValue, sldrTHXBass.MaxValue);

                // The bass frequency slider also drives lblTHXBassFreqValue. It has no effect
                // window normalizer because no preview uses the frequency.
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXBassFreqValue, sldrTHXBassFreq, lblTHXBassFreqValue);
                sldrTHXBassFreq.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void InitializeDialogPlus()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.THXDlgPlusEnable, gridTHXDialogPlus);
            if (gridTHXDialogPlus.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXDlgPlusValue, sldrTHXDialogPlus);
                sldrTHXDialogPlus.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;

                EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectDialogPlus,
                    sldrTHXDialogPlus.MinValue, sldrTHXDialogPlus.MaxValue);
            }
        }

        private void InitializeSmartVolume()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.THXSmrtVolEnable, gridTHXSmartVolume);
            if (gridTHXSmartVolume.Visibility == Visibility.Visible)
            {
                // The smart volume mode radio group is validated only when smart volume itself is
                // visible.
                MalcolmUtil.ValidateControl(MalcolmControlID.THXSmrtVolMode, gridTHXSVMode);
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXSmrtVolValue, sldrTHXSmartVol);
                sldrTHXSmartVol.DefaultButtonVisibility = bShowSBXDefaultValueButton ? Visibility.Visible : Visibility.Collapsed;

                EffectWindow.InitializeNormalizer(THXEffectControl.THXEffectMode.THXEffectSmartVolume,
                    sldrTHXSmartVol.MinValue, sldrTHXSmartVol.MaxValue);
            }
        }


        private void UpdateMasterOnOff()
        {
            if (gridTHXMaster.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.THXMasterOnOff, btnTHXPower);
            }
        }

        private void UpdateSurround()
        {
            UpdateSurroundEnable();
            UpdateSurroundValue(MalcolmControlID.THXSurroundValue);

            // The simple surround slider is reloaded only when the mode selector is visible, which
            // is the only case in which that slider is initialized.
            if (gridTHXSurroundMode.Visibility == Visibility.Visible)
                UpdateSurroundValue(MalcolmControlID.THXSimpleSurroundValue);
        }

        private void UpdateSurroundEnable()
        {
            if (gridTHXSurround.Visibility == Visibility.Visible)
            {
                // With both surround kinds available, the checkbox and radio buttons come from
                // UpdateSurroundMode. Otherwise the checkbox mirrors the single surround enable
                // and the first radio button is forced on.
                if (gridTHXSurroundMode.Visibility == Visibility.Visible)
                {
                    UpdateSurroundMode();
                }
                else
                {
                    MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.THXSurroundEnable, ckboxTHXSurround);
                    rbtnTHXSurroundCMSS.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Each radio button reflects its own enable flag and is disabled when that flag cannot be
        /// read. The surround checkbox counts as on when either kind is enabled.
        /// </summary>
        private void UpdateSurroundMode()
        {
            bool bValue = false;
            if (MalCtrl.GetParamBool(MalcolmControlID.THXSurroundEnable, out bValue))
            {
                rbtnTHXSurroundCMSS.IsChecked = bValue;
                rbtnTHXSurroundCMSS.IsEnabled = true;
            }
            else
            {
                rbtnTHXSurroundCMSS.IsChecked = false;
                rbtnTHXSurroundCMSS.IsEnabled = false;
            }
            if (MalCtrl.GetParamBool(MalcolmControlID.THXSimpleSurroundEnable, out bValue))
            {
                rbtnTHXSurroundStereo.IsChecked = bValue;
                rbtnTHXSurroundStereo.IsEnabled = true;
            }
            else
            {
                rbtnTHXSurroundStereo.IsChecked = false;
                rbtnTHXSurroundStereo.IsEnabled = false;
            }

            if (rbtnTHXSurroundCMSS.IsChecked == true || rbtnTHXSurroundStereo.IsChecked == true)
            {
                ckboxTHXSurround.IsChecked = true;
                gridTHXSurroundMode.IsEnabled = true;
            }
            else
            {
                // With both kinds off, the radio buttons instead show which kind would be active,
                // taken from THXSurroundActiveType as a bit mask. Bit 1 selects the first button
                // and bit 2 the second; for example, nValue 2 checks only rbtnTHXSurroundStereo.
                ckboxTHXSurround.IsChecked = false;
                gridTHXSurroundMode.IsEnabled = false;

                uint nValue = 0;
                if (MalCtrl.GetParamInt(MalcolmControlID.THXSurroundActiveType, out nValue))
                {
                    rbtnTHXSurroundCMSS.IsChecked = ((nValue & 1u) == 1u);
                    rbtnTHXSurroundStereo.IsChecked = ((nValue & 2u) == 2u);
                }
                
            }
        }

        /// <summary>
        /// Loads the requested surround slider from MalCtrl and falls back to 0 when the read
        /// fails. Any other AID leaves both sliders unchanged.
        /// </summary>
        private void UpdateSurroundValue(MalcolmControlID AID)
        {
            double dValue = 0;

            switch (AID)
            {
                case MalcolmControlID.THXSurroundValue:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.THXSurroundValue, out dValue))
                        sldrTHXSurround.Value = dValue;
                    else
                        sldrTHXSurround.Value = 0;
                    break;
                case MalcolmControlID.THXSimpleSurroundValue:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.THXSimpleSurroundValue, out dValue))
                        sldrTHXSimpleSurround.Value = dValue;
                    else
                        sldrTHXSimpleSurround.Value = 0;
                    break;
            }
        }

        private void UpdateCrystalizer()
        {
            if (gridTHXCrystalizer.Visibility == Visibility.Visible)
            {
                // The checkbox is refreshed before the slider is loaded; a failed read sets the
                // slider to 0.
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.THXCrystalEnable, ckboxTHXCrystalizer);

                double dValue = 0;
                if (MalCtrl.GetParamDouble(MalcolmControlID.THXCrystalValue, out dValue))
                    sldrTHXCrystalizer.Value = dValue;
                else
                    sldrTHXCrystalizer.Value = 0;
            }
        }

        private void UpdateBass()
        {
            if (gridTHXBass.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.THXBassEnable, ckboxTHXBass);

                double dValue = 0;
                if (MalCtrl.GetParamDouble(MalcolmControlID.THXBassValue, out dValue))
                    sldrTHXBass.Value = dValue;
                else
                    sldrTHXBass.Value = 0;
                // The frequency value feeds both the slider and its label. For example, 80 shows
                // "80Hz". The slider is enabled only when the bass checkbox is checked, and a
                // failed read zeroes the slider, disables it and blanks the label.
                if (MalCtrl.GetParamDouble(MalcolmControlID.THXBassFreqValue, out dValue))
                {
                    if (sldrTHXBassFreq.Visibility == System.Windows.Visibility.Visible) {
                        sldrTHXBassFreq.Value = dValue;
                        sldrTHXBassFreq.IsEnabled = (bool)ckboxTHXBass.IsChecked;
                    }
                    if (lblTHXBassFreqValue.Visibility == Visibility.Visible)
                        lblTHXBassFreqValue.Content = dValue.ToString() + "Hz";
                }
                else
                {
                    if (sldrTHXBassFreq.Visibility == System.Windows.Visibility.Visible)
                    {
                        sldrTHXBassFreq.Value = 0;
                        sldrTHXBassFreq.IsEnabled = false;
                    }
                    if (lblTHXBassFreqValue.Visibility == Visibility.Visible)
                        lblTHXBassFreqValue.Content = "";
                }
            }
        }

        private void UpdateDialogPlus()
        {
            // Visibility is checked on the checkbox rather than the section grid before the values
            // are read.
            if (ckboxTHXDialogPlus.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.THXDlgPlusEnable, ckboxTHXDialogPlus);

                double dValue = 0;
                if (MalCtrl.GetParamDouble(MalcolmControlID.THXDlgPlusValue, out dValue))
                    sldrTHXDialogPlus.Value = dValue;
                else
                    sldrTHXDialogPlus.Value = 0;
            }
        }

        private void UpdateSmartVolume()
        {
            double dValue = 0;
            uint nValue = 0;

            if (ckboxTHXSmartVol.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.THXSmrtVolEnable, ckboxTHXSmartVol);

                if (MalCtrl.GetParamDouble(MalcolmControlID.THXSmrtVolValue, out dValue))
                    sldrTHXSmartVol.Value = dValue;
                else
                    sldrTHXSmartVol.Value = 0;

                if (MalCtrl.GetParamInt(MalcolmControlID.THXSmrtVolMode, out nValue))
                {
                    gridTHXSVMode.IsEnabled = true;
                    // Any mode value outside the three known ones checks the Normal radio button.
                    switch (nValue)
                    {
                        case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD:
                            rbtnTHXSVLoud.IsChecked = true;
                            break;
                        case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT:
                            rbtnTHXSVNight.IsChecked = true;
                            break;
                        case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL:
                            rbtnTHXSVNormal.IsChecked = true;
                            break;
                        default:
                            rbtnTHXSVNormal.IsChecked = true;
                            break;
                    }
                }
                else
                    gridTHXSVMode.IsEnabled = false;
            }
            // This runs whether or not the checkbox is visible, and it overrides the mode grid
            // enabling set above. The mode group follows the checkbox, and the level slider is
            // usable only when smart volume is on and the Normal mode is selected.
            if (ckboxTHXSmartVol.IsChecked == true)
            {
                gridTHXSVMode.IsEnabled = true;
                sldrTHXSmartVol.IsEnabled = (bool)rbtnTHXSVNormal.IsChecked;
            }
            else
            {
                gridTHXSVMode.IsEnabled = false;
                sldrTHXSmartVol.IsEnabled = false;
            }
        }
        #endregion

        #region Control events
        private void ckboxTHXSurround_Click(object sender, RoutedEventArgs e)
        {
            // When the mode selector is visible, the checkbox writes to the enable flag of
            // whichever surround kind is selected; if neither radio button is checked, nothing is
            // written. Otherwise it always writes the main surround enable.
            if (gridTHXSurroundMode.Visibility == Visibility.Visible)
            {
                if (rbtnTHXSurroundCMSS.IsChecked == true)
                    MalCtrl.SetParamBool(MalcolmControlID.THXSurroundEnable, (bool)ckboxTHXSurround.IsChecked);
                else if (rbtnTHXSurroundStereo.IsChecked == true)
                    MalCtrl.SetParamBool(MalcolmControlID.THXSimpleSurroundEnable, (bool)ckboxTHXSurround.IsChecked);
            }
            else
                MalCtrl.SetParamBool(MalcolmControlID.THXSurroundEnable, (bool)ckboxTHXSurround.IsChecked);
        }

        private void rbtnTHXSurroundMode_Checked(object sender, RoutedEventArgs e)
        {
            // Returns early when no effect window exists yet, so a radio button changing during
            // setup does not create the window.
            if (winTHXEffect == null)
                return;

            // Updates the preview with the level of the newly selected surround kind.
            if (rbtnTHXSurroundCMSS.IsChecked == true)
            {
                EffectWindow.SetSurroundLevel(sldrTHXSurround.Value);
            }
            else if (rbtnTHXSurroundStereo.IsChecked == true)
            {
                EffectWindow.SetSimpleSurroundLevel(sldrTHXSimpleSurround.Value);
            }
        }

        /// <summary>
        /// The Play button doubles as the playback flag: PlayVideo(true) disables it and Stop,
        /// pause and stop events enable it again.
        /// </summary>
        private bool VideoIsPlaying()
        {
            return (!btnTHXPlay.IsEnabled);
        }

        /// <summary>
        /// With APlay true, disables Play and acquires, registers, opens and places the player
        /// window on first use, then plays. With false, it stops the player and re-enables Play.
        /// </summary>
        private void PlayVideo(bool APlay)
        {
            if (APlay)
            {
                btnTHXPlay.IsEnabled = false;
                // An exception while acquiring or setting up the player ends the play request
                // here.
                try
                {
                    if (winCTMPlayer == null)
                    {
                        winCTMPlayer = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
                        if (winCTMPlayer != null)
                        {
                            winCTMPlayer.RegisterCTMediaPlayerCallback(CTMediaPlayerCallback);
                            winCTMPlayer.OpenURL(THXDemoFilename);
                            bForceReopenUrl = false;

                            // The player sits 1 unit inside the demo grid on each side. For
                            // example, a grid at (20,40) of 350 by 200 gives a player at (21,41)
                            // of 348 by 198.
                            Point pt = gridTHXDemo.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                            winCTMPlayer.SetPlayerRelativePoint(pt.X + 1, pt.Y + 1);
                            winCTMPlayer.SetPlayerSize(gridTHXDemo.ActualWidth - 2, gridTHXDemo.ActualHeight - 2);
                        }
                    }
                }
                catch
                {
                    return;
                }

                try
                {
                    // Repositions the player before each play, since the main window may have
                    // moved since the player was placed.
                    winCTMPlayer.UpdatePosition();
                    // After the audio device was removed, the file is opened again before playing.
                    if (bForceReopenUrl)
                    {
                        winCTMPlayer.OpenURL(THXDemoFilename);
                        bForceReopenUrl = false;
                    }
                    winCTMPlayer.Play();
                }
                catch { }
            }
            else
            {
                // The Play button is re-enabled even when there is no player to stop, so the page
                // is never left in the playing state.
                if (winCTMPlayer != null)
                    winCTMPlayer.Stop();
                btnTHXPlay.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirrors player events in the button states. The player window is shown only once
        /// playback has actually started, a pause lets Play be pressed again, and completion stops
        /// playback just like the Stop button.
        /// </summary>
        private void OnCTMediaPlayerCallback(MalCTMediaPlayerEventType eventType)
        {
            switch (eventType)
            {
                case MalCTMediaPlayerEventType.PlaybackStarted:
                    winCTMPlayer.Show();
                    btnTHXStop.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackStopped:
                    btnTHXStop.IsEnabled = false;
                    btnTHXPlay.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackPaused:
                    btnTHXPlay.IsEnabled = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackCompleted:
                    PlayVideo(false);
                    btnTHXStop.IsEnabled = false;
                    break;
                case MalCTMediaPlayerEventType.PlaybackProgress:
                    break;
                case MalCTMediaPlayerEventType.AudioSessionDeviceRemoved:
                    HandleAudioSessionDeviceRemoved();
                    break;
                default:
                    break;
            }
        }

        private void HandleAudioSessionDeviceRemoved()
        {
            // Stops any running demo and flags the file to be opened again, so the next play
            // starts on the new audio session.
            if (VideoIsPlaying())
                PlayVideo(false);
            bForceReopenUrl = true;
        }

        private void btnTHXPlay_Click(object sender, RoutedEventArgs e)
        {
            PlayVideo(true);
        }

        private void btnTHXStop_Click(object sender, RoutedEventArgs e)
        {
            PlayVideo(false);
        }

        private void ckboxTHXCrystalizer_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, (bool)ckboxTHXCrystalizer.IsChecked);
        }

        private void ckboxTHXXBass_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXBassEnable, (bool)ckboxTHXBass.IsChecked);
        }

        private void ckboxTHXDialogPlus_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXDlgPlusEnable, (bool)ckboxTHXDialogPlus.IsChecked);
        }

        private void ckboxTHXSmartVol_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXSmrtVolEnable, (bool)ckboxTHXSmartVol.IsChecked);
        }
        #endregion

        #region Slider events
        /// <summary>
        /// The MalCtrl write is skipped during UI refresh, but the preview level is always updated
        /// so the effect window matches the slider. The preview is touched only when this slider is
        /// visible.
        /// </summary>
        private void sldrTHXSurround_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXSurroundValue, sldrTHXSurround.Value);
            if (sldrTHXSurround.Visibility == Visibility.Visible)
                EffectWindow.SetSurroundLevel(sldrTHXSurround.Value);
        }

        private void sldrTHXSimpleSurround_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXSimpleSurroundValue, sldrTHXSimpleSurround.Value);
            if (sldrTHXSimpleSurround.Visibility == Visibility.Visible)
                EffectWindow.SetSimpleSurroundLevel(sldrTHXSimpleSurround.Value);
        }

        private void sldrTHXCrystalizer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXCrystalValue, sldrTHXCrystalizer.Value);

            // Unlike the surround sliders, this preview update has no visibility check, so the
            // first value change can create the effect window.
            EffectWindow.SetCrystalizerLevel(sldrTHXCrystalizer.Value);
        }

        private void sldrTHXXBass_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXBassValue, sldrTHXBass.Value);

            EffectWindow.SetXbassLevel(sldrTHXBass.Value);
        }

        /// <summary>
        /// The frequency slider has no preview, so it only writes its value.
        /// </summary>
        private void sldrTHXXBassFreq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXBassFreqValue, sldrTHXBassFreq.Value);
        }

        private void sldrTHXDialogPlus_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXDlgPlusValue, sldrTHXDialogPlus.Value);

            EffectWindow.SetDialogPlusLevel(sldrTHXDialogPlus.Value);
        }

        private void sldrTHXSmartVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.THXSmrtVolValue, sldrTHXSmartVol.Value);

            EffectWindow.SetSmartVolumeLevel(sldrTHXSmartVol.Value);
        }
        #endregion

        #region UI operations
        private void btnTHXPower_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXMasterOnOff, (bool)btnTHXPower.IsChecked);
        }

        private void CheckboxGotFocus(object sender, RoutedEventArgs e)
        {
            // Showing the effect window can take keyboard focus. The element that had focus before
            // is given it back so keyboard navigation stays on the page.
            IInputElement ie = Keyboard.FocusedElement;
            ShowTHXEffect(sender, true);
            if (ie != null && ie != Keyboard.FocusedElement)
                ie.Focus();
        }

        private void CheckboxLostFocus(object sender, RoutedEventArgs e)
        {
            ShowTHXEffect(sender, false);
        }

        private void CheckboxMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Ignores a MouseEnter whose current pointer position lies outside the control's
                // bounds. For example, pos.X of -3 returns without showing the preview.
                Point pos = Mouse.GetPosition(ctrl);

                if (pos.X < 0 || pos.X > ctrl.ActualWidth || pos.Y < 0 || pos.Y > ctrl.ActualHeight)
                    return;
            }

            IInputElement ie = Keyboard.FocusedElement;
            ShowTHXEffect(sender, true);
            if (ie != null && ie != Keyboard.FocusedElement)
                ie.Focus();
        }

        private void CheckboxMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            IInputElement ie = Keyboard.FocusedElement;
            ShowTHXEffect(sender, false);
            if (ie != null && ie != Keyboard.FocusedElement)
                ie.Focus();
        }

        /// <summary>
        /// Chooses the preview mode from the control that raised the event, places the effect
        /// window over the demo grid and runs the show storyboard; hiding runs the hide storyboard
        /// and animates the window out. The simple surround slider shares the surround mode, and
        /// any other sender falls back to surround.
        /// </summary>
        private void ShowTHXEffect(Object sender, Boolean AShow)
        {
            if (AShow)
            {
                THXEffectControl.THXEffectMode eMode;
                if (sender == sldrTHXSurround || sender == sldrTHXSimpleSurround || sender == ckboxTHXSurround)
                    eMode = THXEffectControl.THXEffectMode.THXEffectSurround;
                else if (sender == sldrTHXCrystalizer || sender == ckboxTHXCrystalizer)
                    eMode = THXEffectControl.THXEffectMode.THXEffectCrystalizer;
                else if (sender == sldrTHXBass || sender == ckboxTHXBass)
                    eMode = THXEffectControl.THXEffectMode.THXEffectBass;
                else if (sender == sldrTHXDialogPlus || sender == ckboxTHXDialogPlus)
                    eMode = THXEffectControl.THXEffectMode.THXEffectDialogPlus;
                else if (sender == sldrTHXSmartVol || sender == ckboxTHXSmartVol)
                    eMode = THXEffectControl.THXEffectMode.THXEffectSmartVolume;
                else
                    eMode = THXEffectControl.THXEffectMode.THXEffectSurround;

                // The grid's offset inside the main window plus the window's Left and Top gives a
                // screen position. For example, an offset of (20,40) in a window at (100,200)
                // gives (120,240).
                Point pos = gridTHXDemo.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                pos.X = pos.X + Application.Current.MainWindow.Left;
                pos.Y = pos.Y + Application.Current.MainWindow.Top;
                EffectWindow.SetWindowPosition(pos.X, pos.Y);
                EffectWindow.ShowWithTHXEffect(eMode);
                Storyboard stb = (Storyboard)FindResource("strybdShowTHXEffect");
                stb.Begin(this);
            }
            else
            {
                Storyboard stb = (Storyboard)FindResource("strybdHideTHXEffect");
                stb.Begin(this);
                EffectWindow.HideWithAnimation();
            }
        }

        private void ckboxTHXSurround_Checked(object sender, RoutedEventArgs e)
        {
            // Returns early so that this Checked event does not create the effect window before
            // anything else has.
            if (winTHXEffect == null)
                return;
            EffectWindow.SetSurroundEnable((bool)ckboxTHXSurround.IsChecked);
        }

        private void rbtnTHXSurroundMode_Click(object sender, RoutedEventArgs e)
        {
            bool bValue;
            // A radio click writes the checkbox state to the clicked kind's enable flag, but only
            // when the stored flag can be read and differs from the checkbox.
            if (sender == rbtnTHXSurroundCMSS)
            {
                if (MalCtrl.GetParamBool(MalcolmControlID.THXSurroundEnable, out bValue))
                {
                    if (bValue != (bool)ckboxTHXSurround.IsChecked)
                        MalCtrl.SetParamBool(MalcolmControlID.THXSurroundEnable, (bool)ckboxTHXSurround.IsChecked);
                }
            }
            else if (sender == rbtnTHXSurroundStereo)
            {
                // For the second kind, the comparison is made against the checkbox and the written
                // value is the radio button's own checked state.
                if (MalCtrl.GetParamBool(MalcolmControlID.THXSimpleSurroundEnable, out bValue))
                {
                    if (bValue != (bool)ckboxTHXSurround.IsChecked)
                        MalCtrl.SetParamBool(MalcolmControlID.THXSimpleSurroundEnable, (bool)rbtnTHXSurroundStereo.IsChecked);
                }
            }
        }

        private void ckboxTHXCrystalizer_Checked(object sender, RoutedEventArgs e)
        {
            EffectWindow.SetCrystalizerEnable((bool)ckboxTHXCrystalizer.IsChecked);
        }

        private void ckboxTHXBass_Checked(object sender, RoutedEventArgs e)
        {
            EffectWindow.SetXbassEnable((bool)ckboxTHXBass.IsChecked);
        }

        private void ckboxTHXDialogPlus_Checked(object sender, RoutedEventArgs e)
        {
            EffectWindow.SetDialogPlusEnable((bool)ckboxTHXDialogPlus.IsChecked);
        }

        private void ckboxTHXSmartVol_Checked(object sender, RoutedEventArgs e)
        {
            EffectWindow.SetSmartVolumeEnable((bool)ckboxTHXSmartVol.IsChecked);
            // In internal test builds the mode group and level slider follow the checkbox at once,
            // using the same rule as UpdateSmartVolume.
            if (MalcolmUtil.IsInternalTest())
            {
                gridTHXSVMode.IsEnabled = (bool)ckboxTHXSmartVol.IsChecked;
                sldrTHXSmartVol.IsEnabled = ((bool)ckboxTHXSmartVol.IsChecked) && ((bool)rbtnTHXSVNormal.IsChecked);
            }
        }

        private void rbtnTHXSVMode_Click(object sender, RoutedEventArgs e)
        {
            uint nValue;
            // Nothing is written when the current mode cannot be read or already matches the
            // selection, which avoids redundant SetParamInt calls.
            if (MalCtrl.GetParamInt(MalcolmControlID.THXSmrtVolMode, out nValue))
            {
                THX_DynamX_SVM_MODE eMode;
                if (rbtnTHXSVLoud.IsChecked == true)
                    eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD;
                else if (rbtnTHXSVNight.IsChecked == true)
                    eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT;
                else
                    eMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL;

                if ((uint)eMode != nValue)
                {
                    MalCtrl.SetParamInt(MalcolmControlID.THXSmrtVolMode, (uint)eMode);
                }
            }
        }

        private void SBXInfoClick(object sender, RoutedEventArgs e)
        {
            // Ignores info requests raised while the page is filling in its controls.
            if (bUpdateUI)
                return;

            SBXInfoDialog.SBXInfoIndex eSBXIndex;

            if (sender == btnTHXSurroundInfo)
                eSBXIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Surround;
            else if (sender == btnTHXCrystalizerInfo)
                eSBXIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Crystalizer;
            else if (sender == btnTHXBassInfo)
                eSBXIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_Bass;
            else if (sender == btnTHXSmartVolInfo)
                eSBXIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_SmartVolume;
            else if (sender == btnTHXDialogPlusInfo)
                eSBXIndex = SBXInfoDialog.SBXInfoIndex.SBXInfoIndex_DialogPlus;
            else
                return;

            // Builds a bit mask of the visible sections for the info dialog: 1 surround, 2
            // crystalizer, 4 bass, 8 smart volume, 16 dialog. For example, surround and bass
            // visible gives 5.
            int nIndex = 0;
            
            if (gridTHXSurround.Visibility == System.Windows.Visibility.Visible)
                nIndex |= 1;
            if (gridTHXCrystalizer.Visibility == System.Windows.Visibility.Visible)
                nIndex |= 2;
            if (gridTHXBass.Visibility == System.Windows.Visibility.Visible)
                nIndex |= 4;
            if (gridTHXSmartVolume.Visibility == System.Windows.Visibility.Visible)
                nIndex |= 8;
            if (gridTHXDialogPlus.Visibility == System.Windows.Visibility.Visible)
                nIndex |= 16;

            try
            {
                SBXInfoDialog infoDlg = new SBXInfoDialog();

                // The page position is converted into main window coordinates and then offset by
                // the window's Left and Top, which places the dialog over the page on screen.
                Point pt = Application.Current.MainWindow.TranslatePoint(WindowUtil.GetPagePosition(), Application.Current.MainWindow);
                pt.X = pt.X + Application.Current.MainWindow.Left;
                pt.Y = pt.Y + Application.Current.MainWindow.Top;

                infoDlg.Owner = System.Windows.Application.Current.MainWindow;
                infoDlg.Left = pt.X;
                infoDlg.Top = pt.Y;
                // Exceptions from creating or showing the dialog are swallowed, so a failed info
                // popup leaves the page as it was.
                infoDlg.ShowDialogWithInfo(eSBXIndex, nIndex);
            }
            catch
            {
            }
        }
        #endregion
    }
}
