/*
 * Shows the hardware profiles from a MalcolmHWProfile manager as clickable avatars, either as up
 * to three titled groups of four small avatars (V1) or as three large avatars (V2). The user can
 * select a profile, open its info dialog, or toggle the SBX master switch. The page is built on
 * the first Loaded event, or at once by ResetPage(true): InitializeControls picks the visible
 * layout and fills it, then UpdateControls shows the current state. Selection goes through the
 * manager, and the highlight follows its ProfileSelectedChanged notification. bUpdateUI is raised
 * during programmatic refreshes so click handlers ignore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

// CAUTION: Update below namespace if there are changes in the HWProfile EPL project [REQUIRED]

namespace Meltazo
{
    /// <summary>
    /// User control for selecting HWProfile.
    /// </summary>
    public partial class HWProfilePage : MalcolmPage
    {
        /// <summary>
        /// Holds the constructor's ANotifyProc; it is invoked with no arguments when the edit
        /// button is clicked.
        /// </summary>
        private MalcolmPageChangedNotify HWProfileEditHandler;

        // HWProfile Mgr is also a local reference, as outer might need to send more stuff in
        private MalcolmHWProfile HWProfileMgr = null;
        /// <summary>
        /// Small V1 avatar now shown as selected, or null; only UpdateHWProfileSelected moves it,
        /// and UpdateSBXMasterOnOff restyles it when the switch changes.
        /// </summary>
        private CTProfileAvatar CurrentProfileAvatar = null;
        /// <summary>
        /// Three V1 groups, each wrapping one grid, one title label and four avatars from the XAML.
        /// </summary>
        private ProfileGroup[] ProfileGroupList = null;
        /// <summary>
        /// The three large V2 avatars, in top, middle and bottom order.
        /// </summary>
        private CTProfileAvatarBig[] ProfileAvatarV2List = null;
        /// <summary>
        /// True while the page sets its own controls; every click handler returns at once while it
        /// is set, so these changes never reach the manager.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the page has been built; ResetPage(false) sets it again so the next Loaded
        /// rebuilds the page and UpdateFeature skips work meanwhile.
        /// </summary>
        private bool bFirstLaunch = true;

        /// <summary>
        /// Constructor for HWProfilePage.
        /// </summary>
        public HWProfilePage(MalcolmHWProfile AHWProfileMgr, MalcolmPageChangedNotify ANotifyProc)
            : base()
        {
            InitializeComponent();
            HWProfileMgr = AHWProfileMgr;
            // Stays subscribed for the page's lifetime; only ProfileSelectedChanged has any
            // effect.
            HWProfileMgr.MalcolmHWProfileStatusChanged += OnMalcolmHWProfileStatusChanged;

            HWProfileEditHandler += ANotifyProc;

            // Manage profile group
            // CAUTION: Update the loop below if HWProfile group is changed [REQUIRED]
            ProfileGroupList = new ProfileGroup[3];
            // Group order matters: InitializeHWProfileInfo hands out groups to main indexes
            // starting from index 0.
            ProfileGroupList[0] = new ProfileGroup(gridProfileGroup1, lblProfileTitle1, ProfileAvatar1, ProfileAvatar2, ProfileAvatar3, ProfileAvatar4);
            ProfileGroupList[1] = new ProfileGroup(gridProfileGroup2, lblProfileTitle2, ProfileAvatar5, ProfileAvatar6, ProfileAvatar7, ProfileAvatar8);
            ProfileGroupList[2] = new ProfileGroup(gridProfileGroup3, lblProfileTitle3, ProfileAvatar9, ProfileAvatar10, ProfileAvatar11, ProfileAvatar12);

            for (int i = 0; i < ProfileGroupList.Length; i++)
            {
                for (int j = 0; j < ProfileGroupList[i].ProfileAvatarList.Length; j++)
                {
                    // All twelve small avatars share these two handlers, which tell avatars apart
                    // by sender.
                    ProfileGroupList[i].ProfileAvatarList[j].ProfileAvatarMouseClick += HandleProfileAvatarMouseClick;
                    ProfileGroupList[i].ProfileAvatarList[j].ProfileAvatarInfoClick += HandleProfileAvatarInfoClick;
                }
            }

            // Manage UI Avatar (V2) HWProfile
            ProfileAvatarV2List = new CTProfileAvatarBig[3];
            ProfileAvatarV2List[0] = ProfileAvatarBig1;
            ProfileAvatarV2List[1] = ProfileAvatarBig2;
            ProfileAvatarV2List[2] = ProfileAvatarBig3;
            ProfileAvatarV2List[0].AvatarPosition = CTProfileAvatarBig.ProfileAvatarPosition.Top;
            ProfileAvatarV2List[1].AvatarPosition = CTProfileAvatarBig.ProfileAvatarPosition.Middle;
            ProfileAvatarV2List[2].AvatarPosition = CTProfileAvatarBig.ProfileAvatarPosition.Bottom;

            for (int i = 0; i < ProfileAvatarV2List.Length; i++)
            {
                // All three large avatars share these two handlers, which work from the sender's
                // HWProfile.
                ProfileAvatarV2List[i].ProfileAvatarMouseClick += HandleProfileAvatarV2MouseClick;
                ProfileAvatarV2List[i].ProfileAvatarInfoClick += HandleProfileAvatarV2InfoClick;
            }
        }

        // Used for selecting HWProfile avatar
        private void HandleProfileAvatarMouseClick(object sender)
        {
            // Ignore clicks raised while the page is refreshing itself.
            if (bUpdateUI)
                return;

            if (sender is CTProfileAvatar)
            {
                CTProfileAvatar ClickedProfileAvatar = sender as CTProfileAvatar;

                // Select Avatar if different
                if (CurrentProfileAvatar != ClickedProfileAvatar)
                {
                    // This handler does not move CurrentProfileAvatar; only
                    // UpdateHWProfileSelected does, when ProfileSelectedChanged arrives. If
                    // selection fails, the clicked avatar is set back to Unselected so it does not
                    // look chosen.
                    if (HWProfileMgr.SelectHWProfile(ClickedProfileAvatar.HWProfile) == false) // SelectProfile failure
                        ClickedProfileAvatar.CurrentAvatarState = CTProfileAvatar.AvatarState.Unselected;
                }
            }
        }

        private void HandleProfileAvatarInfoClick(object sender)
        {
            if (bUpdateUI)
                return;

            if (sender is CTProfileAvatar)
            {
                CTProfileAvatar ClickedProfileAvatar = sender as CTProfileAvatar;

                // Slots with no profile open no dialog.
                if (ClickedProfileAvatar.HWProfile != null)
                {
                    try
                    {
                        HWProfileInfoDialog dialog = new HWProfileInfoDialog();
                        // TranslatePoint gives the page's top-left corner relative to the main
                        // window, and adding the window's Left and Top moves it to desktop
                        // coordinates so the dialog opens over the page. Example: page at (20,80)
                        // in a window at (300,200) places the dialog at (320,280).
                        Point DesktopLocation = this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                        DesktopLocation.X += Application.Current.MainWindow.Left;
                        DesktopLocation.Y += Application.Current.MainWindow.Top;
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.Left = DesktopLocation.X;
                        dialog.Top = DesktopLocation.Y;
                        // Image, name and description come from the clicked avatar and its
                        // profile's main and sub index. Any exception while creating, placing or
                        // showing the dialog is caught and discarded.
                        dialog.ShowDialogWithInfo(MalcolmHWProfileUtil.GetHWProfileAvatarImageSource(ClickedProfileAvatar.AvatarID),
                                                    ClickedProfileAvatar.ProfileName,
                                                    MalcolmHWProfileUtil.GetHWProfileDescription(ClickedProfileAvatar.HWProfile.MainIndex, ClickedProfileAvatar.HWProfile.SubIndex));
                    }
                    catch
                    { }
                }
            }
        }

        // Receiving notification for some sound changes, after Malcolm Server (MalcolmCore.cs from EPL) receiving some data from driver callbck
        private void OnMalcolmHWProfileStatusChanged(object Sender, MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            // Name, avatar and detail changes reach this page but change nothing; only a selection
            // change refreshes the highlighted avatar or radio button.
            switch (AID)
            {
                case MalcolmHWProfileStatusID.ProfileNameChanged:
                case MalcolmHWProfileStatusID.ProfileAvatarChanged:
                    break;

                case MalcolmHWProfileStatusID.ProfileDetailChanged:
                    break;

                case MalcolmHWProfileStatusID.ProfileSelectedChanged:
                    UpdateHWProfileSelected();
                    break;
            }
        }

        // User select Avatar V2
        private void HandleProfileAvatarV2MouseClick(object sender, RoutedEventArgs e)
        {
            if (bUpdateUI)
                return;

            if (sender is CTProfileAvatarBig)
            {

                HWProfileObject ClickedHWProfile = (sender as CTProfileAvatarBig).HWProfile;

                // Select Avatar if different
                if (ClickedHWProfile != HWProfileMgr.CurrentHWProfile) // MainIndex Primary grouping
                {
                    // Reached only when the clicked profile differs by reference from the
                    // manager's current one, so clicking the selected avatar again makes no call.
                    // If selection fails, the clicked avatar's radio button is unchecked.
                    if (HWProfileMgr.SelectHWProfile(ClickedHWProfile) == false) // SelectProfile failure
                        (sender as CTProfileAvatarBig).MainRadioButton.IsChecked = false;
                }
            }
        }

        private void HandleProfileAvatarV2InfoClick(object sender, RoutedEventArgs e)
        {
            if (bUpdateUI)
                return;

            if (sender is CTProfileAvatarBig)
            {
                HWProfileObject ClickedHWProfile = (sender as CTProfileAvatarBig).HWProfile;

                if (ClickedHWProfile != null)
                {
                    try
                    {
                        // Placed the same way as the V1 info dialog; this dialog gets only the
                        // profile's main index, and exceptions are likewise discarded.
                        HWProfileInfoDialog2 dialog = new HWProfileInfoDialog2();
                        Point DesktopLocation = this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                        DesktopLocation.X += Application.Current.MainWindow.Left;
                        DesktopLocation.Y += Application.Current.MainWindow.Top;
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.Left = DesktopLocation.X;
                        dialog.Top = DesktopLocation.Y;
                        dialog.ShowDialogWithInfo(ClickedHWProfile.MainIndex);
                    }
                    catch
                    { }
                }
            }
        }

        public override void ResetPage(bool AUpdateNow)
        {
            // True rebuilds the page now; false defers the rebuild to the next Loaded event by
            // marking the page as not yet launched.
            if (AUpdateNow == true)   // Note for developer, this if holding true when app not focused
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
            {
                bFirstLaunch = true;
            }
        }

        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            // Before the page is built there is nothing to refresh, and InitializePage reads
            // current values when it runs.
            if (bFirstLaunch)
            {
                Util.PrintDebug("HWProfilePage: Do not need to update");
            }
            else
            {
                bUpdateUI = true;

                // Only the SBX master switch is refreshed here; other control IDs leave the page
                // as it is.
                if (AID == MalcolmControlID.SBXMasterOnOff)
                {
                    UpdateSBXMasterOnOff();
                }

                bUpdateUI = false;
            }
        }

        // -----------------------------------------------------------------------------------------------------------------------------------
        // Window event handler
        // -----------------------------------------------------------------------------------------------------------------------------------
        private void HWProfilePg_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the page only once per launch; later Loaded events leave it as it is unless
            // ResetPage(false) has cleared the flag.
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        // -----------------------------------------------------------------------------------------------------------------------------------
        // Helper routine
        // -----------------------------------------------------------------------------------------------------------------------------------
        private void InitializePage()
        {
            // Order matters: InitializeControls sets the visibility of the switch row and of the
            // V1/V2 layout grids, and UpdateControls tests those visibilities to decide what to
            // refresh.
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls()
        {
            bUpdateUI = true;
            InitializeSBXMasterOnOff();
            InitializeHWProfileInfo();
            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            UpdateSBXMasterOnOff();
            UpdateHWProfileSelected();
            bUpdateUI = false;
        }

        /// <summary>
        /// Afterwards every group has MainID 65535, no avatars and a collapsed grid, and every
        /// large avatar holds no profile; InitializeHWProfileInfo relies on this before it hands
        /// out groups.
        /// </summary>
        private void ClearProfilePage()
        {
            // Clear
            for (int i = 0; i < ProfileGroupList.Length; i++)
            {
                ProfileGroupList[i].Clear();
            }

            for (int i = 0; i < ProfileAvatarV2List.Length; i++)
            {
                ProfileAvatarV2List[i].AssignHWProfile(null);
            }
        }

        private void InitializeSBXMasterOnOff()
        {
            SoundCoreObject SBXObject = HWProfileMgr.GetSoundCoreObject();

            if (SBXObject != null)
            {
                // The switch row is shown only when the sound core reports the SBXMasterOnOff
                // parameter; with no sound core object its visibility is left unchanged.
                gridHWProfileOnOff.Visibility = SBXObject.ValidateParamInfo(MalcolmControlID.SBXMasterOnOff) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void UpdateSBXMasterOnOff()
        {
            // A hidden switch row means the parameter is unsupported, so nothing is read.
            if (gridHWProfileOnOff.Visibility == Visibility.Visible)
            {
                SoundCoreObject SBXObject = HWProfileMgr.GetSoundCoreObject();

                if (SBXObject != null)
                {
                    bool MasterOnOff = false;
                    // A successful read enables the button and mirrors the value; a failed read
                    // disables it and shows it off.
                    if (SBXObject.GetParamBool(MalcolmControlID.SBXMasterOnOff, out MasterOnOff))
                    {
                        // This is important to refresh both checked state and text 
                        btnSBXMaster.IsEnabled = true;
                        btnSBXMaster.IsChecked = MasterOnOff;
                    }
                    else
                    {
                        // Not supported, disable the control and set to false
                        btnSBXMaster.IsEnabled = false;
                        btnSBXMaster.IsChecked = false;
                    }

                    // Keeps the selected V1 avatar's on/off look in step with the button state
                    // just set.
                    if (CurrentProfileAvatar != null)
                    {
                        CurrentProfileAvatar.CurrentAvatarState = (btnSBXMaster.IsChecked == true) 
                                                                ? CTProfileAvatar.AvatarState.SelectedWithSBXOn : CTProfileAvatar.AvatarState.SelectedWithSBXOff;
                    }
                }
            }
        }

        private void InitializeHWProfileInfo()
        {
            // Clear Profile Page
            ClearProfilePage();

            if (HWProfileMgr != null)
            {
                List<HWProfileObject> HWProfileList = HWProfileMgr.GetHWProfileList();

                // With an empty list neither layout grid is collapsed and every slot stays empty.
                if (HWProfileList.Count > 0)
                {
                    if (ProductInfo.IsProfileUIGeneration2())
                    {
                        // Avatar design V2 (Style 3 x 1 layout only)
                        gridHWProfileInfoV1.Visibility = Visibility.Collapsed;

                        // Profiles past the third have no V2 slot and are not shown.
                        for (int i = 0; i < Math.Min(ProfileAvatarV2List.Length, HWProfileList.Count); i++)
                        {
                            ProfileAvatarV2List[i].AssignHWProfile(HWProfileList[i]);
                        }
                    }
                    else
                    {
                        // Avatar design V1 (Style 1 x 3 layout)
                        gridHWProfileInfoV2.Visibility = Visibility.Collapsed;

                        // Each profile goes to the group that already holds its MainIndex, or else
                        // claims the first free group (MainID 65535). Groups are claimed in order,
                        // so any matching group comes before the first free one and the scan may
                        // stop there. Example: MainIndexes 5,5,7,9,4 give group 0 two avatars for
                        // 5, group 1 one for 7, group 2 one for 9, and 4 is dropped because no
                        // group is free.
                        for (int i = 0; i < HWProfileList.Count; i++) // Assume HWProfileList is sequential, so no need to check main group availability
                        {
                            bool AvatarFound = false;
                            int ProfileGroupAvailable = -1;

                            for (int j = 0; j < ProfileGroupList.Length; j++)
                            {
                                if (ProfileGroupList[j].MainID == 65535u)
                                {
                                    ProfileGroupAvailable = j;
                                    break;
                                }
                                else
                                {
                                    if (ProfileGroupList[j].MainID == HWProfileList[i].MainIndex)
                                    {
                                        ProfileGroupList[j].AssignHWProfile(HWProfileList[i]);
                                        AvatarFound = true;
                                        break;
                                    }
                                }
                            }

                            // ProfileGroupAvailable stays -1 when every group is taken, and that
                            // profile is then skipped.
                            if (!AvatarFound && (ProfileGroupAvailable >= 0 && ProfileGroupAvailable < ProfileGroupList.Length))
                            {
                                ProfileGroupList[ProfileGroupAvailable].AssignMainID(HWProfileList[i].MainIndex);
                                ProfileGroupList[ProfileGroupAvailable].AssignHWProfile(HWProfileList[i]);
                            }
                        }
                    }
                }
            }
        }

        private void UpdateHWProfileSelected()
        {
            // With no current profile the previous highlight is left as it was.
            HWProfileObject HWProfile = HWProfileMgr.CurrentHWProfile;

            if (HWProfile != null)
            {
                // The layout made visible by InitializeHWProfileInfo decides which set of controls
                // shows the selection.
                if (gridHWProfileInfoV1.Visibility == Visibility.Visible)
                {
                    if (CurrentProfileAvatar != null)
                    {
                        // Clearing the old highlight first keeps at most one small avatar
                        // selected, even when no avatar matches the new profile.
                        CurrentProfileAvatar.CurrentAvatarState = CTProfileAvatar.AvatarState.Unselected;
                        CurrentProfileAvatar = null;
                    }

                    for (int i = 0; i < ProfileGroupList.Length; i++)
                    {
                        // Matches on main and sub index, not on the profile object; the first
                        // group holding a match wins.
                        CTProfileAvatar ProfileAvatar = ProfileGroupList[i].GetProfileAvatar(HWProfile.MainIndex, HWProfile.SubIndex);

                        if (ProfileAvatar != null)
                        {
                            // Update UI on CurrentProfileAvatar, which may be part of the AvatarList
                            CurrentProfileAvatar = ProfileAvatar;
                            CurrentProfileAvatar.CurrentAvatarState = GetCurrentAvatarOnOffState();
                            break;
                        }
                    }
                }
                else if (gridHWProfileInfoV2.Visibility == Visibility.Visible)
                {
                    // Avatar V2, setting radio button
                    for (int i = 0; i < ProfileAvatarV2List.Length; i++)
                    {
                        // Here the match is by reference, and every other radio button is
                        // unchecked.
                        if (ProfileAvatarV2List[i].HWProfile == HWProfile)
                            ProfileAvatarV2List[i].MainRadioButton.IsChecked = true;
                        else
                            ProfileAvatarV2List[i].MainRadioButton.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns SelectedWithSBXOff only when the parameter is supported and reads false; a
        /// missing sound core, an unsupported parameter or a failed read all give
        /// SelectedWithSBXOn.
        /// </summary>
        private CTProfileAvatar.AvatarState GetCurrentAvatarOnOffState()
        {
            CTProfileAvatar.AvatarState CurrentAvatarState = CTProfileAvatar.AvatarState.SelectedWithSBXOn;
            SoundCoreObject SBXObject = HWProfileMgr.GetSoundCoreObject();

            if (SBXObject != null)
            {
                if (SBXObject.ValidateParamInfo(MalcolmControlID.SBXMasterOnOff))
                {
                    bool MasterOnOff = false;
                    if (SBXObject.GetParamBool(MalcolmControlID.SBXMasterOnOff, out MasterOnOff))
                    {
                        if (MasterOnOff)
                            CurrentAvatarState = CTProfileAvatar.AvatarState.SelectedWithSBXOn;
                        else
                            CurrentAvatarState = CTProfileAvatar.AvatarState.SelectedWithSBXOff;
                    }
                }
            }

            return CurrentAvatarState;
        }

        // -----------------------------------------------------------------------------------------------------------------------------------
        // UI event handler
        // -----------------------------------------------------------------------------------------------------------------------------------
        private void btnSBXMaster_Click(object sender, RoutedEventArgs e)
        {
            SoundCoreObject SBXObject = HWProfileMgr.GetSoundCoreObject();

            if (SBXObject != null)
            {
                // A null IsChecked counts as off. The avatar's on/off look is not changed here but
                // by UpdateSBXMasterOnOff, which UpdateFeature calls for this control ID.
                SBXObject.SetParamBool(MalcolmControlID.SBXMasterOnOff, btnSBXMaster.IsChecked == true);
            }
        }
        private void btnProfileEdit_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler was given.
            HWProfileEditHandler?.Invoke();
        }
    }

    // -----------------------------------------------------------------------------------------------------------------------------------
    // Support class
    // -----------------------------------------------------------------------------------------------------------------------------------
    public class ProfileGroup
    {
        /// <summary>
        /// Main index shared by this group's profiles; 65535 marks a free group. It stays 0 until
        /// Clear runs, so groups must be cleared before they are assigned.
        /// </summary>
        private uint _mainid;
        private Grid MainGrid;
        private Label TitleLabel;
        /// <summary>
        /// Slot that the next AssignHWProfile fills; Clear resets it to 0.
        /// </summary>
        private int NextAvatarIndex;

        public uint MainID
        {
            get { return _mainid; }
        }

        /// <summary>
        /// Four avatar slots, filled from index 0 upward.
        /// </summary>
        public CTProfileAvatar[] ProfileAvatarList = new CTProfileAvatar[4];

        public ProfileGroup(Grid AGrid, Label ALabel, CTProfileAvatar Avatar1, CTProfileAvatar Avatar2, CTProfileAvatar Avatar3, CTProfileAvatar Avatar4)
        {
            MainGrid = AGrid;
            TitleLabel = ALabel;
            ProfileAvatarList[0] = Avatar1;
            ProfileAvatarList[1] = Avatar2;
            ProfileAvatarList[2] = Avatar3;
            ProfileAvatarList[3] = Avatar4;
        }

        public void Clear()
        {
            for (int i = 0; i < ProfileAvatarList.Length; i++)
            {
                ProfileAvatarList[i].AssignHWProfile(null);
            }

            NextAvatarIndex = 0;
            TitleLabel.Content = "";
            // Sentinel that InitializeHWProfileInfo treats as a free group.
            _mainid = 65535u;
            this.MainGrid.Visibility = Visibility.Collapsed;
        }

        public void AssignMainID(uint AMainID)
        {
            _mainid = AMainID;
            // The title shows this main index's group name in upper case, and the group becomes
            // visible.
            TitleLabel.Content = MalcolmHWProfileUtil.GetProfileGroupName(AMainID).ToUpper();
            this.MainGrid.Visibility = Visibility.Visible;
        }

        public void AssignHWProfile(HWProfileObject AHWProfile)
        {
            // Once all four slots are used, further profiles are dropped without notice.
            if (NextAvatarIndex < ProfileAvatarList.Length)
            {
                ProfileAvatarList[NextAvatarIndex].AssignHWProfile(AHWProfile);
                ++NextAvatarIndex;
            }
        }

        public CTProfileAvatar GetProfileAvatar(uint AMainID, uint ASubID)
        {
            // Returns the first slot whose profile has ASubID, or null when the main index differs
            // or no slot matches.
            if (_mainid == AMainID)
            {
                for (int i = 0; i < ProfileAvatarList.Length; i++)
                {
                    if (ProfileAvatarList[i].HWProfile != null)
                    {
                        if (ProfileAvatarList[i].HWProfile.SubIndex == ASubID)
                            return ProfileAvatarList[i];
                    }
                }
            }

            return null;
        }
    }
}
