using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MultiplePage.xaml
    /// </summary>
    public partial class MultiplePage : MalcolmPage
    {
        private MalcolmControl MalCtrl = null; // must be set by the constructing method
        private MalcolmHWProfile HWProfileMgr; // for HW Profile
        private bool bFirstLaunch = true;      // for HW Profile
        private MalcolmPageChangedNotify HWProfilePageChangeHandler; // for HW Profile
        private bool bUpdateHWProfileUI = false;      // for HW Profile

        private Frame[] MalcolmFramePageList = null;
        private Frame CurrentFrame = null;
        private MultiplePageIndex CurrentIndex;

        /// <summary>
        /// The values are used as array indexes into MalcolmFramePageList. CurrentIndex starts at
        /// the default value 0 (SBXProStudio) before any page is selected.
        /// </summary>
        enum MultiplePageIndex
        {
            SBXProStudio = 0,
            Equalizer = 1,
        };
        /// Constructor
        public MultiplePage(MalcolmControl ACtrl, MalcolmHWProfile AHWProfileMgr, MalcolmPageChangedNotify ANotifyProc)
        {
            InitializeComponent();

            // Initializa the pointer to MalcolmCtrl (with passed-in paramter)
            MalCtrl = ACtrl;
            // Initializa the pointer to MalcolmHWProfile and register the event handler
            HWProfileMgr = AHWProfileMgr;
            HWProfileMgr.MalcolmHWProfileStatusChanged += new MalcolmHWProfileStatusChangedEventHandler(OnMalcolmHWProfileStatusChanged);
            // Register the notification event handler when the user presses buttons on profile bar
            HWProfilePageChangeHandler = ANotifyProc;

            // One frame per MultiplePageIndex value; the array order must match the enum values (0
            // = SBXProStudio, 1 = Equalizer).
            MalcolmFramePageList = new Frame[] { new Frame(), new Frame() };
        }

        /// This method is called by mainform
        public override void ResetPage(bool AUpdateNow)
        {
            // Only the page on the current tab gets AUpdateNow; pages on other tabs are reset
            // without an immediate update.
            for (int TabIndex = 0; TabIndex < MalcolmFramePageList.Length; ++TabIndex)
            {
                // at this time, THX PRO Studio is loaded only at the first launch, so we only need to check its content
                if (MalcolmFramePageList[TabIndex].Content != null && MalcolmFramePageList[TabIndex].Content is MalcolmPage)
                    ((MalcolmPage)(MalcolmFramePageList[TabIndex].Content)).ResetPage(AUpdateNow && (int)CurrentIndex == TabIndex);
            }
            if (AUpdateNow)
            {
                // Cleared before InitializePage so the next Loaded event skips its own
                // initialization and the page is not initialized twice.
                bFirstLaunch = false;   // to prevent "Loaded" event twice
                InitializePage();
            }
            else bFirstLaunch = true;
        }

        /// This method is called by mainform
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            // While the page has not been initialized, updates are dropped; InitializePage
            // refreshes every control when the page loads.
            if (bFirstLaunch)
            {
                Util.PrintDebug("MultiplePage: Do not need to update");
                return;
            }

            // for others
            if (AID == MalcolmControlID.SBXMasterOnOff)
            {
                // The master switch lives on this page, so it is not forwarded to the child pages.
                UpdateSBXMasterOnOff();
                return;
            }

            for (int TabIndex = 0; TabIndex < MalcolmFramePageList.Length; ++TabIndex)
            {
                // at this time, THX PRO Studio is loaded only at the first launch, so we only need to check its content
                if (MalcolmFramePageList[TabIndex].Content != null && MalcolmFramePageList[TabIndex].Content is MalcolmPage)
                    ((MalcolmPage)(MalcolmFramePageList[TabIndex].Content)).UpdateFeature(AGroupID, AID, AUpdateNow && (int)CurrentIndex == TabIndex);
            }
        }

        /// When the page is loaded, initialize and update its content
        private void MultiplePg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)   // for HW Profile or ">>PRO"
            {
                bFirstLaunch = false;

                // Initialize all controls (only initialize once)
                InitializePage();
            }
            else
            {
                // Applies a profile change that was deferred while the page was not shown.
                if (bUpdateHWProfileUI)
                    UpdateHWProfileControls();
            }

            // Every load returns to the SBX tab. Setting btnSBX.IsChecked raises Checked, but
            // CurrentIndex already equals SBXProStudio, so no transition runs.
            SelectMalcolmPage(MultiplePageIndex.SBXProStudio);
            
            btnSBX.IsChecked = true;
        }
        /// Initialize and update the page.
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
        }
        /// Initialize all controls.
        private void InitializeControls()
        {
            InitializeSBXMasterOnOff();
        }

        /// Synchronize and to update all controls with Malcolm parameters.
        private void UpdateControls()
        {
            UpdateSBXMasterOnOff();
            UpdateHWProfileControls();
        }

        /// Initialize SBX Master
        private void InitializeSBXMasterOnOff()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.SBXMasterOnOff, gridSBXMasterCtrls);
        }

        /// Synchronize and to update all controls with Malcolm parameters.
        private void UpdateSBXMasterOnOff()
        {
            // SBX MAster
            if (gridSBXMasterCtrls.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.SBXMasterOnOff, btnSBXMaster);
            }
        }

        /// Update all HW profile controls on the profile panel
        private void UpdateHWProfileControls()
        {
            // always reset the flag
            bUpdateHWProfileUI = false;

            UpdateHWProfileControlsFromProfileDetail();  // HW profile details
            UpdateHWProfileControlsFromProfileInfo();    // HW profile info
        }

        /// To get HW profile entries and to populate with them on the page
        private void UpdateHWProfileControlsFromProfileDetail()
        {
            HWProfileObject obj = HWProfileMgr.CurrentHWProfile;

            // If there are some profiles
            if (obj != null)
            {
                // if the "Save" button is visible
                if (btnProfileSave.Visibility == Visibility.Visible)
                    btnProfileSave.IsEnabled = (obj.IsCustomizable && HWProfileMgr.IfCurrentProfileModified());
            }
            else
            {
                btnProfileSave.IsEnabled = false;
            }
        }

        /// Update all of the controls of the profile page with the results of profile information.
        private void UpdateHWProfileControlsFromProfileInfo()
        {
            // Check to see if there are any profiles loaded
            HWProfileObject obj = HWProfileMgr.CurrentHWProfile;

            if (obj != null)
            {
                btnProfileReset.IsEnabled = true;
                // Auto-save profiles hide the Save button; manual profiles show it.
                btnProfileSave.Visibility = (obj.IsAutoSave ? Visibility.Collapsed : Visibility.Visible);
            }
            else
            {
                btnProfileReset.IsEnabled = false;
                btnProfileSave.Visibility = Visibility.Collapsed;
            }
        }

        /// Get notification from HWProfile manager
        private void OnMalcolmHWProfileStatusChanged(object Sender, MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            switch (AID)
            {
                case MalcolmHWProfileStatusID.ProfileNameChanged:           // profile name changed
                case MalcolmHWProfileStatusID.ProfileAvatarChanged:         // profile logo changed
                    break;

                case MalcolmHWProfileStatusID.ProfileDetailChanged:         // specific profile controls are changed
                    UpdateHWProfileControlsFromProfileDetail();	            // to update profile control availability
                    break;

                case MalcolmHWProfileStatusID.ProfileInfoChanged:           // profile info changed (profile is changed between automatic and manual)
                    break;

                // When the update cannot run now, the flag defers it to the next Loaded event;
                // UpdateHWProfileControls clears it.
                case MalcolmHWProfileStatusID.ProfileSelectedChanged:       // profile selection changed
                    if (AUpdateProfileDetailNow)
                        UpdateHWProfileControls();// to update profile info availability & profile control availability
                    else
                        bUpdateHWProfileUI = true; // update page in the next "Loaded" event, if the current page is other than PRO-Studio.
                    break;

                // Only profile control availability is refreshed here, not the profile info.
                case MalcolmHWProfileStatusID.MalcolmFeatureChanged:        // to prevent the unnecessary "feature changed" event when the user change HW profile between manual and automatic
                    if (AUpdateProfileDetailNow)
                        UpdateHWProfileControlsFromProfileDetail();	// to update profile control availability
                    else
                        bUpdateHWProfileUI = true; // update page in the next "Loaded" event, if the current page is other than PRO-Studio.
                    break;
            }
        }

        /// Load specified page into the view
        private void SelectMalcolmPage(MultiplePageIndex AIndex)
        {
            // Removes the previous frame before adding the new one, so gridPage only ever holds
            // the current tab's frame.
            gridPage.Children.Clear();
            CurrentFrame = GetMalcolmFramePage(AIndex);
            CurrentIndex = AIndex;
            gridPage.Children.Add(CurrentFrame);
        }

        /// Animate the transition between tabbed pages
        private void AnimateToMalcomPage(MultiplePageIndex AIndex)
        {
            // Set the background (using a brush of a snapshot) then reset
            gridTransition.Background = new VisualBrush(CurrentFrame);
            // The old frame stays visible only as the snapshot brush on gridTransition; the new
            // frame is not added until HideMainFrameStoryboard_Completed.
            gridPage.Children.Clear();

            CurrentFrame = GetMalcolmFramePage(AIndex);
            // Updated before the animation starts, so a repeated Checked event for the same tab
            // does not start a second transition.
            CurrentIndex = AIndex;

            // Fire off first half of transition animation
            Storyboard sb = (Storyboard)this.Resources["HideMainFrameStoryboard"];
            sb.Begin(this);
        }

        /// Creates and preserves Malcolm page frames
        /// - The difficulty in dealing with frames is that once you navigate away from a page (even if it is
        ///   preserved inside of the frame), the next time you navigate there, it will load a new page
        ///   all over again.
        private Frame GetMalcolmFramePage(MultiplePageIndex APageIndex)
        {
            // Each tab keeps one Frame whose page is created on first request and reused
            // afterwards, so a page is built once and keeps its state across tab switches. The
            // enum value doubles as the index into MalcolmFramePageList.
            switch (APageIndex)
            {
                case MultiplePageIndex.SBXProStudio:
                    if (MalcolmFramePageList[(int)APageIndex].Content == null)
                        MalcolmFramePageList[(int)APageIndex].Content = new THXTruStudioProPage(MalCtrl);
                    return MalcolmFramePageList[(int)APageIndex];
                case MultiplePageIndex.Equalizer:
                    if (MalcolmFramePageList[(int)APageIndex].Content == null)
                        MalcolmFramePageList[(int)APageIndex].Content = new EqualizerPage(MalCtrl);
                    return MalcolmFramePageList[(int)APageIndex];
                default:
                    return null;
            }
        }

        //------------------------------------------------------------------------- page selection event
        private void btnSBX_Checked(object sender, RoutedEventArgs e)
        {
            if (CurrentIndex != MultiplePageIndex.SBXProStudio)
                AnimateToMalcomPage(MultiplePageIndex.SBXProStudio);
        }

        private void btnEqualizer_Checked(object sender, RoutedEventArgs e)
        {
            if (CurrentIndex != MultiplePageIndex.Equalizer)
                AnimateToMalcomPage(MultiplePageIndex.Equalizer);
        }

        private void ZoomFadeStoryboard_Completed(object sender, EventArgs e)
        {
        }

        private void HideMainFrameStoryboard_Completed(object sender, EventArgs e)
        {
            // Second step of the transition: the frame chosen in AnimateToMalcomPage is shown only
            // after the hide animation ends.
            gridPage.Children.Add(CurrentFrame);

            // Fire off second half of transition
            Storyboard sb = (Storyboard)this.Resources["ZoomFadeStoryboard"];
            sb.Begin(this);
        }
        //------------------------------------------------------------------------- profile control event handlers
        /// Event handler for "RESET" button - to change the current profile
        void btnProfileReset_Click(object sender, RoutedEventArgs e)
        {
            if (HWProfileMgr != null)
            {
                // prevent multi-click
                btnProfileReset.IsEnabled = false;
                // True when the Save button is visible and enabled, that is, when the current
                // profile has changes that could be saved.
                HWProfileMgr.ResetCurrentHWProfile((btnProfileSave.Visibility == Visibility.Visible && btnProfileSave.IsEnabled));
                btnProfileReset.IsEnabled = true;
            }
        }

        /// Event handler for "SAVE" button - to save current profile
        void btnProfileSave_Click(object sender, RoutedEventArgs e)
        {
            if (HWProfileMgr != null)
            {
                HWProfileMgr.SaveCurrentHWProfile();
            }
        }

        /// Event handler for "CLOSE" button. - close profile panel
        void btnProfileClose_Click(object sender, RoutedEventArgs e)
        {
            // The handler is optional; with no handler, closing does nothing.
            if (HWProfilePageChangeHandler != null)
                HWProfilePageChangeHandler();
        }

        //------------------------------------------------------------------------- SBXMaster
        /// Event handler for "SBX Master" button.
        private void btnSBXMaster_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; the comparison maps an indeterminate (null) state to
            // false.
            MalCtrl.SetParamBool(MalcolmControlID.SBXMasterOnOff, btnSBXMaster.IsChecked == true);
        }
    }
}
