/*
 * Runs the mini view's selection screen: THX feature buttons, a master THX toggle, microphone and
 * profile buttons, and a frame that shows one of three cached child pages. A feature click stores
 * which THX feature the THX child page should present as an attached property on that page. It
 * then navigates the frame and plays a storyboard from the selection to the page, and the back
 * button plays the reverse. Each feature's enabled state also lives in attached properties on
 * MiniTHXPage, and this page mirrors it into button foregrounds. InitializeMasterOnOff must run
 * before UpdateMasterOnOff.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using CTSoundCore;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MiniviewSelectionPage.xaml
    /// </summary>
    public partial class MiniviewSelectionPage : Page
    {
        /// <summary>
        /// Device control from the constructor; this page writes the THX master switch through it.
        /// </summary>
        MalcolmControl        malCtrl;
        SolidColorBrush       selectedButtonBrush;
        /// <summary>
        /// Indexed by (int)MiniviewFeaturesId in SelectFeaturePage, so each slot's page must sit at
        /// the integer value of its feature id.
        /// </summary>
        Page[]                miniviewPageList;


        public MiniviewTHXPage MiniTHXPage;
        public MiniviewMicSettingPage MiniMicPage;
        public MiniviewProfilePage MiniProfilePage;

        /// <summary>
        /// Holds the storyboard most recently started; each navigation or animation replaces it.
        /// </summary>
        Storyboard  changePage;

        #region Public Static Variables
        /// <summary>
        /// When true and the microphone page is already current, the next microphone click
        /// refreshes that page and clears this flag.
        /// </summary>
        public static DependencyProperty BackToMainProperty =
            DependencyProperty.Register("BackToMain",
               typeof(bool),
               typeof(MiniviewSelectionPage),
               new PropertyMetadata(false));

        public static DependencyProperty RefreshMiniSelectPageProperty =
            DependencyProperty.Register("RefreshMiniSelectPage",
               typeof(bool),
               typeof(MiniviewSelectionPage),
               new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true, and ResetPage does nothing while it stays true, so a caller must clear
        /// it with SetFirstTimeProperty before a reset has any effect.
        /// </summary>
        public static DependencyProperty FirstTimeProperty =
            DependencyProperty.Register("FirstTime",
               typeof(bool),
               typeof(MiniviewSelectionPage),
               new PropertyMetadata(true));

        /// <summary>
        /// Every change to this property invokes OnContextChanged.
        /// </summary>
        public static DependencyProperty MiniviewContextProperty =
            DependencyProperty.Register("MiniviewContext",
               typeof(_etContext),
               typeof(MiniviewSelectionPage),
               new PropertyMetadata((_etContext)1, new PropertyChangedCallback(OnContextChanged)));
        #endregion Public Static Variables

        #region Set/Get and PropertyChanged
        public static void SetBackToMainProperty(DependencyObject d, bool use)
        {
            d.SetValue(BackToMainProperty, use);
        }
        public static bool GetBackToMainProperty(DependencyObject d)
        {
            return (bool)d.GetValue(BackToMainProperty);
        }

        public static void SetRefreshMiniSelectPageProperty(DependencyObject d, bool use)
        {
            d.SetValue(RefreshMiniSelectPageProperty, use);
        }
        public static bool GetRefreshMiniSelectProperty(DependencyObject d)
        {
            return (bool)d.GetValue(RefreshMiniSelectPageProperty);
        }

        public static void SetFirstTimeProperty(DependencyObject d, bool use)
        {
            d.SetValue(FirstTimeProperty, use);
        }
        public static bool GetFirstTimeProperty(DependencyObject d)
        {
            return (bool)d.GetValue(FirstTimeProperty);
        }

        public static void SetMiniviewContextProperty(DependencyObject d, _etContext use)
        {
            d.SetValue(MiniviewContextProperty, use);
        }
        public static _etContext GetMiniviewContextProperty(DependencyObject d)
        {
            return (_etContext)d.GetValue(MiniviewContextProperty);
        }
        private static void OnContextChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
        }
        #endregion Set/Get and PropertyChanged

        /// <summary>
        /// Builds all three child pages once. They are reused by every later navigation, so their
        /// state carries over between visits.
        /// </summary>
        public MiniviewSelectionPage(MalcolmControl aCtrl, MalcolmProfile profileMng)
        {
            InitializeComponent();
            malCtrl = aCtrl;

            // Field initializers run before the constructor body, so selectedButton already holds
            // its color here.
            selectedButtonBrush = new SolidColorBrush(selectedButton);
            MiniTHXPage = new MiniviewTHXPage(aCtrl);
            MiniProfilePage = new MiniviewProfilePage(profileMng);
            MiniMicPage = new MiniviewMicSettingPage(aCtrl);

            miniviewPageList = new Page[3];

            miniviewPageList[0] = MiniTHXPage;
            miniviewPageList[1] = MiniMicPage;
            miniviewPageList[2] = MiniProfilePage;
        }

        /// <summary>
        /// Once past the first time, returns the view to the selection list with an animation and
        /// re-reads the master switch and the feature states.
        /// </summary>
        public void ResetPage()
        {
            if (!GetFirstTimeProperty(this))
            {
                DefaultToSelect();
                // Reuses the control check from the last InitializeMasterOnOff rather than
                // validating again.
                RefreshSelection();
            }
        }

        private void RefreshSelection()
        {
            UpdateMasterOnOff();
            GetTHXFeatureStatus();
        }

        /// <summary>
        /// Resynchronises one THX control after an outside change. An enable id and its value id
        /// share a branch. If the THX page is currently presenting that feature, its controls are
        /// refreshed too. The enable value is then read into the feature button, copied into the
        /// attached property and recoloured. Example: THXCrystalValue arrives while the page shows
        /// Bass, so UpdateFeature is skipped but the crystalizer button and property are still
        /// updated. Ids not listed are ignored.
        /// </summary>
        public void RefreshTHXPage(MalcolmControlID AID)
        {
            switch (AID)
            {
                // The master toggle is validated again before updating, so a control that has
                // appeared since loading is picked up.
                case MalcolmControlID.THXMasterOnOff:
                    InitializeMasterOnOff();
                    UpdateMasterOnOff();
                    break;
                case MalcolmControlID.THXSurroundEnable:
                case MalcolmControlID.THXSurroundValue:
                    if (MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Surround)
                    {
                        MiniTHXPage.UpdateFeature(MalcolmControlID.THXSurroundEnable, MalcolmControlID.THXSurroundValue, THXEffectControl.THXEffectMode.THXEffectSurround);
                    }
                    // The bool returned by UpdateFeatureValue is taken as the feature's enabled
                    // state for both the property and the colour.
                    if (MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXSurroundEnable, BtnMiniApSurround))
                    {
                        MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, true);
                        ChangedSurroundColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, false);
                        ChangedSurroundColor(false);
                    }
                    break;
                case MalcolmControlID.THXCrystalEnable:
                case MalcolmControlID.THXCrystalValue:
                    if (MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Crystalizer)
                    {
                        MiniTHXPage.UpdateFeature(MalcolmControlID.THXCrystalEnable, MalcolmControlID.THXCrystalValue, THXEffectControl.THXEffectMode.THXEffectCrystalizer);
                    }
                    if (MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXCrystalEnable, BtnMiniApCrystalizer))
                    {
                        MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, true);
                        ChangedCrystalizerColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, false);
                        ChangedCrystalizerColor(false);
                    }
                    break;
                case MalcolmControlID.THXBassEnable:
                case MalcolmControlID.THXBassValue:
                    if (MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.Bass)
                    {
                        MiniTHXPage.UpdateFeature(MalcolmControlID.THXBassEnable, MalcolmControlID.THXBassValue, THXEffectControl.THXEffectMode.THXEffectBass);
                    }
                    if (MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXBassEnable, BtnMiniApSpeaker))
                    {
                        MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, true);
                        ChangedSpeakerColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, false);
                        ChangedSpeakerColor(false);
                    }
                    break;
                case MalcolmControlID.THXDlgPlusEnable:
                case MalcolmControlID.THXDlgPlusValue:
                    if (MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.DialogPlus)
                    {
                        MiniTHXPage.UpdateFeature(MalcolmControlID.THXDlgPlusEnable, MalcolmControlID.THXDlgPlusValue, THXEffectControl.THXEffectMode.THXEffectDialogPlus);
                    }
                    if (MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXDlgPlusEnable, BtnMiniApDialogPlus))
                    {
                        MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, true);
                        ChangedDialogPlusColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, false);
                        ChangedDialogPlusColor(false);
                    }
                    break;
                // The mode id also routes here, so a mode change refreshes the smart volume
                // feature just like its enable and value ids.
                case MalcolmControlID.THXSmrtVolEnable:
                case MalcolmControlID.THXSmrtVolValue:
                case MalcolmControlID.THXSmrtVolMode:
                    if (MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage) == MiniviewTHXSetting.SmartVolume)
                    {
                        MiniTHXPage.UpdateFeature(MalcolmControlID.THXSmrtVolEnable, MalcolmControlID.THXSmrtVolValue, THXEffectControl.THXEffectMode.THXEffectSmartVolume);
                    }
                    if (MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXSmrtVolEnable, BtnMiniApSmartVol))
                    {
                        MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, true);
                        ChangedSmartVolColor(true);
                    }
                    else
                    {
                        MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, false);
                        ChangedSmartVolColor(false);
                    }
                    ChangedSmartVolColor(MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXSmrtVolEnable, BtnMiniApSmartVol));
                    break;
            }
        }

        /// <summary>
        /// Fully opaque colour for an active feature button. The brush is built from it once in the
        /// constructor, so changing this field afterwards does not affect the buttons.
        /// </summary>
        private Color selectedButton = Color.FromArgb(255, 51, 191, 230);

        #region Master OnOff
        /// <summary>
        /// False until InitializeMasterOnOff finds the master control; while false,
        /// UpdateMasterOnOff leaves the toggle alone.
        /// </summary>
        private bool boolControlExist;
        private void InitializeMasterOnOff()
        {
            boolControlExist = MalcolmUtil.ValidateMiniControl(MalcolmControlID.THXMasterOnOff, BtnMiniApTHXOnOff);
        }

        private void UpdateMasterOnOff()
        {
            if (boolControlExist)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.THXMasterOnOff, BtnMiniApTHXOnOff);
            }
        }
        #endregion Master OnOff

        /// <summary>
        /// Validates the master control first, because UpdateMasterOnOff acts only when that check
        /// succeeded.
        /// </summary>
        private void MiniviewSelection_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeMasterOnOff();
            UpdateMasterOnOff();
            GetTHXFeatureStatus();
        }

        /// <summary>
        /// Link To First Page
        /// </summary>
        private void DefaultToSelect()
        {
            // FindResource throws when the key is not found, so each storyboard key used on this
            // page must exist in its resources.
            changePage = (Storyboard)this.FindResource("PageToSelectionBackApollo");
            changePage.Begin();
        }

        private void GetTHXOnOffStatus()
        {
        }

        /// <summary>
        /// Scratch flag; each feature block below overwrites it before reading it.
        /// </summary>
        private bool boolEnable;//declared since we are using it manytimes

        /// <summary>
        /// For each of the five features: if the device lacks it, its grid row collapses to zero
        /// height. Otherwise its enable value is read into the button, stored in the attached
        /// property, and the button is coloured from the stored value. This method never restores a
        /// row it has collapsed.
        /// </summary>
        private void GetTHXFeatureStatus()
        {
            boolEnable = MalcolmUtil.ValidateFeature(MalcolmControlID.THXSurroundEnable);
            if (!boolEnable)
            {
                // A zero row height hides the button without removing it, so later calls that name
                // this button still work.
                RowApSurround.Height = new GridLength(0);
            }
            else
            {
                MiniviewTHXPage.SetSurroundEnabledProperty(MiniTHXPage, MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXSurroundEnable, BtnMiniApSurround));
                // Colours from the stored property rather than the local read, so the button and
                // the property agree.
                ChangedSurroundColor(Convert.ToBoolean(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MalcolmUtil.ValidateFeature(MalcolmControlID.THXCrystalEnable);
            if (!boolEnable)
            {
                RowApCrystalizer.Height = new GridLength(0);
            }
            else
            {
                MiniviewTHXPage.SetCrystalizerEnabledProperty(MiniTHXPage, MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXCrystalEnable, BtnMiniApCrystalizer));
                ChangedCrystalizerColor(Convert.ToBoolean(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MalcolmUtil.ValidateFeature(MalcolmControlID.THXBassEnable); 
            if (!boolEnable)
            {
                RowApSpeaker.Height = new GridLength(0);
            }
            else
            {
                MiniviewTHXPage.SetBassEnabledProperty(MiniTHXPage, MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXBassEnable, BtnMiniApSpeaker));
                ChangedSpeakerColor(Convert.ToBoolean(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MalcolmUtil.ValidateFeature(MalcolmControlID.THXDlgPlusEnable);
            if (!boolEnable)
            {
                RowApDialogPlus.Height = new GridLength(0);
            }
            else
            {
                MiniviewTHXPage.SetDialogPlusEnabledProperty(MiniTHXPage, MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXDlgPlusEnable, BtnMiniApDialogPlus));
                ChangedDialogPlusColor(Convert.ToBoolean(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage)));
            }

            boolEnable = MalcolmUtil.ValidateFeature(MalcolmControlID.THXSmrtVolEnable);
            if (!boolEnable)
            {
                RowApSmartVol.Height = new GridLength(0);
            }
            else
            {
                MiniviewTHXPage.SetSmartVolEnabledProperty(MiniTHXPage, MalcolmUtil.UpdateFeatureValue(MalcolmControlID.THXSmrtVolEnable, BtnMiniApSmartVol));
                ChangedSmartVolColor(Convert.ToBoolean(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage)));
            }
        }

        #region Surround Function
        /// <summary>
        /// Sets the feature type before Refresh so the THX page rebuilds for Surround. The other
        /// four feature buttons follow the same order with their own type.
        /// </summary>
        private void BtnMiniSurround_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Surround);
            SelectFeaturePage(MiniviewFeaturesId.THX);
            MiniTHXPage.Refresh();
        }
        #endregion Surround Function

        #region Crystalizer Function
        private void BtnMiniCrystalizer_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Crystalizer);
            SelectFeaturePage(MiniviewFeaturesId.THX);
            MiniTHXPage.Refresh();
        }
        #endregion Crystalizer Function

        #region Speaker Function
        private void BtnMiniSpeaker_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.Bass);
            SelectFeaturePage(MiniviewFeaturesId.THX);
            MiniTHXPage.Refresh();
        }
        #endregion Speaker Function

        #region SmartVol Function
        private void BtnSmartVol_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.SmartVolume);
            SelectFeaturePage(MiniviewFeaturesId.THX);
            MiniTHXPage.Refresh();
        }
        #endregion SmartVol Function

        #region DialogPlus Function
        private void BtnMiniDialogPlus_Click(object sender, RoutedEventArgs e)
        {
            MiniviewTHXPage.SetTHXTypeProperty(MiniTHXPage, MiniviewTHXSetting.DialogPlus);
            SelectFeaturePage(MiniviewFeaturesId.THX);
            MiniTHXPage.Refresh();
        }
        #endregion DialogPlus Function

        #region THXOnOff
        /// <summary>
        /// IsChecked already holds the new state when Click fires. A null (indeterminate) value
        /// fails the == true test and is treated as off.
        /// </summary>
        private void BtnMiniApTHXOnOff_Click(object sender, RoutedEventArgs e)
        {
            if (BtnMiniApTHXOnOff.IsChecked == true)
            {
                BtnMiniTHXOnOffChecked();
            }
            else
            {
                BtnMiniTHXOnOffUnchecked();
            }
        }

        /// <summary>
        /// After switching the device on, restores each button's colour from the stored enabled
        /// properties rather than reading the device again.
        /// </summary>
        private void BtnMiniTHXOnOffChecked()
        {
            malCtrl.SetParamBool(MalcolmControlID.THXMasterOnOff, true);
            //Highlight each feature button, if feature is active
            ChangedSurroundColor(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage));
            ChangedCrystalizerColor(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage));
            ChangedSpeakerColor(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage));
            ChangedSmartVolColor(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage));
            ChangedDialogPlusColor(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage));
        }

        /// <summary>
        /// Turning off whitens all five buttons but leaves the stored enabled properties as they
        /// are, so turning on again restores the earlier highlights.
        /// </summary>
        private void BtnMiniTHXOnOffUnchecked()
        {
            malCtrl.SetParamBool(MalcolmControlID.THXMasterOnOff, false);
            ChangedAllButtonForeground(false);
        }

        /// <summary>
        /// Enables or disables all five feature buttons together.
        /// </summary>
        private void ChangedTHXFeatureEnable(bool ena)
        {
            BtnMiniApSurround.IsEnabled = ena;
            BtnMiniApCrystalizer.IsEnabled = ena;
            BtnMiniApSpeaker.IsEnabled = ena;
            BtnMiniApDialogPlus.IsEnabled = ena;
            BtnMiniApSmartVol.IsEnabled = ena;
        }
        #endregion THXOnOff

        #region MicSetting Function
        /// <summary>
        /// Refreshes the microphone page only when returning to it while it is already the current
        /// page. The flag is cleared so later clicks do not refresh again. Navigation happens in
        /// every case.
        /// </summary>
        private void BtnMiniMic_Click(object sender, RoutedEventArgs e)
        {
            if ((GetBackToMainProperty(this)) &&
                (currentId == MiniviewFeaturesId.MicSetting))
            {
                MiniMicPage.Refresh();
                SetBackToMainProperty(this, false);
            }

            SelectFeaturePage(MiniviewFeaturesId.MicSetting);
        }
        #endregion MicSetting Function

        #region Profile Function
        private void BtnMiniProfile_Click(object sender, RoutedEventArgs e)
        {                        
            SelectFeaturePage(MiniviewFeaturesId.Profile);
        }
        #endregion Profile Function

        
        /// <summary>
        /// Holds the enum's default value until the first SelectFeaturePage call.
        /// </summary>
        MiniviewFeaturesId currentId;
        /// <summary>
        /// Records the id, shows the cached page in the frame and plays the slide-in storyboard. An
        /// id whose integer value falls outside 0 to 2 throws IndexOutOfRangeException on the
        /// array.
        /// </summary>
        private void SelectFeaturePage(MiniviewFeaturesId id)
        {
            currentId = id;
            MiniFeatureFrame.Navigate(miniviewPageList[(int)id]);
            changePage = (Storyboard)this.FindResource("SelectionToPageApollo");
            changePage.Begin();
        }

        /// <summary>
        /// Recolours only the button for the feature the THX page is set to, using that feature's
        /// stored enabled property. A type that matches no case changes nothing.
        /// </summary>
        private void ChangedOneButtonColor()
        {
            // The enum is converted to short, and each case casts its constant the same way so the
            // values compare.
            switch (Convert.ToInt16(MiniviewTHXPage.GetTHXTypeProperty(MiniTHXPage)))
            {
                case ((short)MiniviewTHXSetting.Surround):
                    ChangedSurroundColor(Convert.ToBoolean(MiniviewTHXPage.GetSurroundEnabledProperty(MiniTHXPage)));
                    break;
                case ((short)MiniviewTHXSetting.Crystalizer):
                    ChangedCrystalizerColor(Convert.ToBoolean(MiniviewTHXPage.GetCrystalizerEnabledProperty(MiniTHXPage)));
                    break;
                case ((short)MiniviewTHXSetting.Bass):
                    ChangedSpeakerColor(Convert.ToBoolean(MiniviewTHXPage.GetBassEnabledProperty(MiniTHXPage)));
                    break;
                case ((short)MiniviewTHXSetting.SmartVolume):
                    ChangedSmartVolColor(Convert.ToBoolean(MiniviewTHXPage.GetSmartVolEnabledProperty(MiniTHXPage)));
                    break;
                case ((short)MiniviewTHXSetting.DialogPlus):
                    ChangedDialogPlusColor(Convert.ToBoolean(MiniviewTHXPage.GetDialogPlusEnabledProperty(MiniTHXPage)));
                    break;
                default:
                    break;
            }
        }

        private void ChangedAllButtonForeground(bool active)
        {
            ChangedSurroundColor(active);
            ChangedCrystalizerColor(active);
            ChangedSpeakerColor(active);
            ChangedDialogPlusColor(active);
            ChangedSmartVolColor(active);
        }

        /// <summary>
        /// An active button gets the selected brush; an inactive one gets white.
        /// </summary>
        private void ChangedButtonColor(bool active, Button changedButton)
        {
            if (active)
            {
                changedButton.Foreground = selectedButtonBrush;
            }
            else
            {
                changedButton.Foreground = Brushes.White;
            }
        }
        private void ChangedSurroundColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApSurround);
        }
        private void ChangedCrystalizerColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApCrystalizer);
        }
        private void ChangedSpeakerColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApSpeaker);
        }
        private void ChangedDialogPlusColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApDialogPlus);
        }
        private void ChangedSmartVolColor(bool active)
        {
            ChangedButtonColor(active, BtnMiniApSmartVol);
        }
        #region Back Button
        /// <summary>
        /// On leaving the THX page, recolours the button of the feature that page was presenting so
        /// it matches its stored enabled property. The reverse animation plays for every page.
        /// </summary>
        private void BtnProfileBack_Click(object sender, RoutedEventArgs e)
        {
            if (currentId == MiniviewFeaturesId.THX)
            {
                ChangedOneButtonColor();
            }
            changePage = (Storyboard)this.FindResource("PageToSelectionApollo");
            changePage.Begin();
        }
        #endregion Back Button

        #region Detail Page Animation
        /// <summary>
        /// Checking and unchecking the THX selection button play the open and close storyboards,
        /// which must exist as resources.
        /// </summary>
        private void BtnSelectionMiniTHX_Checked(object sender, RoutedEventArgs e)
        {
            changePage = (Storyboard)this.FindResource("THXFeatureOpen");
            changePage.Begin();
        }
        private void BtnSelectionMiniTHX_Unchecked(object sender, RoutedEventArgs e)
        {
            changePage = (Storyboard)this.FindResource("THXFeatureClose");
            changePage.Begin();
        }
        #endregion Detail Page Animation
    }
}
