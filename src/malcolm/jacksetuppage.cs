/*
 * Builds the jack setup page, which shows the audio device's physical jacks as buttons and lets
 * the user pick a jack device configuration. InitializePage is the single rebuild path. It fills
 * the configuration combo box from the device list, then reads the jack list, groups it by
 * physical location into ordered columns and maps each jack to a connection type and colour. The
 * first build waits for the page's Loaded event unless ResetPage asks for it at once, and
 * UpdateFeature rebuilds only after that first build. The bUpdateUI flag shared between the
 * rebuild and the combo box handler stops programmatic changes from being written back to the
 * device.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for JackSetupPage.xaml
    /// </summary>
    public partial class JackSetupPage : MalcolmPage
    {
        /// <summary>
        /// Control object used for every device query and write on this page.
        /// </summary>
        private MalcolmControl MalCtrl;
        /// <summary>
        /// True only while the page repopulates its own controls, so selection events raised by
        /// that work are ignored.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True while the page has not been built since creation or since a deferred reset, and the
        /// next Loaded event should build it.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Set by InitializeJackGroup when the device configuration list holds the 104796160 value,
        /// and read later by UpdateJackStatus to add an extra button to the second column.
        /// </summary>
        private bool HasPseudo71 = false;

        /// <summary>
        /// Device configurations last enumerated by InitializeJackGroup. The selection handler
        /// checks the selected index against this list's count.
        /// </summary>
        List<stEnumDeviceConfigurationData> mDeviceConfigList = new List<stEnumDeviceConfigurationData>();

        public JackSetupPage(MalcolmControl ACtrl)
            : base()
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        /// <summary>
        /// Passing true rebuilds immediately and marks the page as built. Passing false defers the
        /// rebuild to the next Loaded event.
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

        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            // Returns only when neither the group nor the control ID matches, so a change to
            // either the jack setup group or the speaker configuration goes on to the rebuild.
            if (AGroupID != MalcolmGroupID.JackSetup && AID != MalcolmControlID.SpkConfig)
                return;

            // Before the first build there is nothing to refresh, because the Loaded handler will
            // do the full build.
            if (bFirstLaunch)
                Util.PrintDebug("JackSetupPage: Do not need to update");
            else
                InitializePage();
        }

        private void JackSetupPg_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example each time the page is shown again, but
            // the build happens only while the first-launch flag is still set.
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Fills the controls from the device first, then applies the follow-up update step.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls()
        {
            // Setting the guard before the combo box is cleared and reselected stops
            // cboxJackGroup_SelectionChanged from sending JackDeviceConfig back to the device
            // during the refresh.
            bUpdateUI = true;

            InitializeJackGroup();
            UpdateJackStatus();
            // The checkbox is set from the stored setting, not from the device, and it is set
            // while the guard is still on.
            ckboxJackShowDlg.IsChecked = MalcolmUtil.GetShowJackConfigDlgFromReg();

            bUpdateUI = false;
        }

        private void UpdateControls()
        {

        }

        /// <summary>
        /// Maps each known pin colour to the jack button colour of the same name. Any colour not
        /// listed falls back to black.
        /// </summary>
        private CTJackButton.CTJackColor GetJackColorFromPinColor(PinColor AColor)
        {
            CTJackButton.CTJackColor jackColor;
            
            switch (AColor)
            {
                case PinColor.Black:
                    jackColor = CTJackButton.CTJackColor.CTJackBlack;
                    break;
                case PinColor.Grey:
                    jackColor = CTJackButton.CTJackColor.CTJackGrey;
                    break;
                case PinColor.Blue:
                    jackColor = CTJackButton.CTJackColor.CTJackBlue;
                    break;
                case PinColor.Green:
                    jackColor = CTJackButton.CTJackColor.CTJackGreen;
                    break;
                case PinColor.Red:
                    jackColor = CTJackButton.CTJackColor.CTJackRed;
                    break;
                case PinColor.Orange:
                    jackColor = CTJackButton.CTJackColor.CTJackOrange;
                    break;
                case PinColor.Yellow:
                    jackColor = CTJackButton.CTJackColor.CTJackYellow;
                    break;
                case PinColor.Purple:
                    jackColor = CTJackButton.CTJackColor.CTJackPurple;
                    break;
                case PinColor.Pink:
                    jackColor = CTJackButton.CTJackColor.CTJackPink;
                    break;
                case PinColor.White:
                    jackColor = CTJackButton.CTJackColor.CTJackWhite;
                    break;
                case PinColor.Gold:
                    jackColor = CTJackButton.CTJackColor.CTJackGold;
                    break;
                default:
                    jackColor = CTJackButton.CTJackColor.CTJackBlack;
                    break;
            }

            return jackColor;
        }

        /// <summary>
        /// Every button built from real jack data is marked available, and its connected state and
        /// ID come straight from the jack status.
        /// </summary>
        private void UpdateJackButton(CTJackButton AButton, CTJackButton.CTJackConnect AJackConnect, JackStatus AJackStatus)
        {
            AButton.IsAvailable = true;
            AButton.JackConnect = AJackConnect;
            AButton.IsConnected = AJackStatus.Connected;
            AButton.JackID = AJackStatus.JackID;
            AButton.JackColor = GetJackColorFromPinColor(AJackStatus.Config.Color);
        }

        /// <summary>
        /// Chooses the label and icon type for a jack from its default device, its sequence, its
        /// first location and, for headphone outputs, its custom jack type. When all jacks share
        /// one location (AOneLocation), front-panel variants collapse to the plain headphone,
        /// line-in or mic types. Unmatched devices give CTJackNone.
        /// </summary>
        private CTJackButton.CTJackConnect GetJackConnect(JackStatus AJackStatus, MalcolmUtil.SpeakerConfig ASpkConfig, bool AMultiChanel, bool AOneLocation)
        {
            PinDefaultDevice device = AJackStatus.Config.DefDevice;
            PinSequence sequence = AJackStatus.Config.Sequence;
            PinLocation03 location1 = AJackStatus.Config.Location1;

            switch (device)
            {
                case PinDefaultDevice.HPOut:
                    // A headphone-output pin is further split by its custom jack type, so the same
                    // device value can show as headphone, iPhone or phone.
                    switch ((uint)AJackStatus.ConfigExCustomJack)
                    {
                        case (uint)MalcolmUtil.CustomJackType.Headphone:
                            if (location1 == PinLocation03.Front)
                            {
                                if (AOneLocation)
                                    return CTJackButton.CTJackConnect.CTJackHp;

                                return CTJackButton.CTJackConnect.CTJackFrontPanelHp;
                            }
                            else if (location1 == PinLocation03.Rear)
                            {
                                return CTJackButton.CTJackConnect.CTJackRearPanelHp;
                            }
                            else
                                return CTJackButton.CTJackConnect.CTJackHp;

                        case (uint)MalcolmUtil.CustomJackType.iPhone:
                            return CTJackButton.CTJackConnect.CTJackiPhone;

                        case (uint)MalcolmUtil.CustomJackType.Phone:
                            return CTJackButton.CTJackConnect.CTJackPhone;

                        default:
                            return CTJackButton.CTJackConnect.CTJackNone;
                    }

                case PinDefaultDevice.LineIn:
                    if (location1 == PinLocation03.Front)
                    {
                        if (AOneLocation)
                            return CTJackButton.CTJackConnect.CTJackLineIn;

                        return CTJackButton.CTJackConnect.CTJackFrontPanelLineIn;
                    }
                    else
                        return CTJackButton.CTJackConnect.CTJackLineIn;

                case PinDefaultDevice.LineOut:
                    // Only the front-speaker sequence depends on AMultiChanel. In multichannel
                    // mode it shows as front speakers, otherwise as a plain speaker. The other
                    // sequences map directly.
                    if (sequence == PinSequence.FrontSpk)
                    {
                        if (AMultiChanel)
                            return CTJackButton.CTJackConnect.CTJackFrontSpk;
                        else
                            return CTJackButton.CTJackConnect.CTJackSpeaker;
                    }
                    else if (sequence == PinSequence.CenterSub)
                        return CTJackButton.CTJackConnect.CTJackCenterSub;
                    else if (sequence == PinSequence.RearSpk)
                        return CTJackButton.CTJackConnect.CTJackRearSpk;
                    else if (sequence == PinSequence.SideSpk)
                        return CTJackButton.CTJackConnect.CTJackSideSpk;
                    else
                        return CTJackButton.CTJackConnect.CTJackNone;

                case PinDefaultDevice.MicIn:
                    if (location1 == PinLocation03.Front)
                    {
                        if (AOneLocation)
                            return CTJackButton.CTJackConnect.CTJackMic;

                        // When both of the two lowest bits of ConfigExDupLocation are set, the
                        // front mic is shown as a combined front-and-rear panel mic.
                        if ((AJackStatus.ConfigExDupLocation & 3) == 3)
                            return CTJackButton.CTJackConnect.CTJackFrontRearPanelMic;
                        else
                            return CTJackButton.CTJackConnect.CTJackFrontPanelMic;
                    }
                    else
                        return CTJackButton.CTJackConnect.CTJackMic;

                case PinDefaultDevice.Speaker:
                    return CTJackButton.CTJackConnect.CTJackSpeaker;
                
                default:
                    return CTJackButton.CTJackConnect.CTJackNone;
            }
        }

        /// <summary>
        /// Keeps each location's list sorted by ConfigExOrder using insertion. The new jack goes
        /// before the first entry with a strictly larger order, so equal orders stay in arrival
        /// order. For example, inserting order 3 into [1, 3, 5] gives [1, 3, 3(new), 5].
        /// </summary>
        private void AddJackStatusIntoList(JackStatus ANewJackStatus, List<JackStatus> AJackStatusList)
        {
            int iNewIndex = -1;

            for (int i = 0; i < AJackStatusList.Count; i++)
            {
                if (ANewJackStatus.ConfigExOrder < AJackStatusList[i].ConfigExOrder)
                {
                    iNewIndex = i;
                    break;
                }
            }

            if (iNewIndex < 0)
                AJackStatusList.Add(ANewJackStatus);
            else
                AJackStatusList.Insert(iNewIndex, ANewJackStatus);
        }

        /// <summary>
        /// Gives a fixed display rank to each location so columns are ordered left, front, right,
        /// rear, top, bottom, rear panel, drive bay, then ATAPI. Any other location ranks last at
        /// 10.
        /// </summary>
        private int GetLocationOrder(PinLocation03 ALocation)
        {
            switch (ALocation)
            {
                case PinLocation03.Left:
                    return 1;
                case PinLocation03.Front:
                    return 2;
                case PinLocation03.Right:
                    return 3;
                case PinLocation03.Rear:
                    return 4;
                case PinLocation03.Top:
                    return 5;
                case PinLocation03.Bottom:
                    return 6;
                case PinLocation03.RearPanel:
                    return 7;
                case PinLocation03.DriveBay:
                    return 8;
                case PinLocation03.ATAPI:
                    return 9;
                default:
                    return 10;
            }
        }

        /// <summary>
        /// Inserts a new location column before the first non-empty column whose location ranks
        /// higher. For example, a Front column (rank 2) goes ahead of an existing Rear column (rank
        /// 4). Empty columns are skipped when comparing.
        /// </summary>
        private void AddNewJackStatusListIntoColumnList(List<List<JackStatus>> AColumnList, List<JackStatus> ASubList, PinLocation03 ASubListLocation)
        {
            int iNewIndex = -1;

            for (int i = 0; i < AColumnList.Count; i++)
            {
                // A new column is still empty when it is inserted, so only columns that already
                // hold a jack can be compared by their first jack's location.
                if (AColumnList[i].Count > 0)
                {
                    if (GetLocationOrder(AColumnList[i][0].Config.Location1) > GetLocationOrder(ASubListLocation))
                    {
                        iNewIndex = i;
                        break;
                    }
                }
            }

            if (iNewIndex < 0)
                AColumnList.Add(ASubList);
            else
                AColumnList.Insert(iNewIndex, ASubList);
        }

        private void UpdateJackStatus()
        {
            // Both columns are cleared first so each rebuild starts from an empty panel rather
            // than adding to old buttons.
            spnlJackCtrlCol1.Children.Clear();
            spnlJackCtrlCol2.Children.Clear();

            List<JackStatus> aJackStatusList = new List<JackStatus>();

            if (MalCtrl.GetJackInfoList(aJackStatusList))
            {
                List<List<JackStatus>> aJackColumnList = new List<List<JackStatus>>();
                List<JackStatus> aSublist;

                for (int i = 0; i < aJackStatusList.Count; i++)
                {
                    // Fixed integrated pins are left out, so only user-visible jacks become
                    // buttons.
                    if (aJackStatusList[i].Config.Connectivity == PinConnectivity.FixedIntegrated)
                        continue;

                    aSublist = null;

                    // Finds the existing column for this jack's location by looking at each
                    // column's first jack, since every jack in a column shares Location1.
                    for (int j = 0; j < aJackColumnList.Count; j++)
                    {
                        if (aJackColumnList[j].Count > 0)
                        {
                            if (aJackColumnList[j][0].Config.Location1 == aJackStatusList[i].Config.Location1)
                            {
                                aSublist = aJackColumnList[j];
                                break;
                            }
                        }
                    }

                    // The new empty list is placed in the column list before the jack is added, so
                    // it keeps its location-ordered position, and the jack is then added to it by
                    // reference.
                    if (aSublist == null)
                    {
                        aSublist = new List<JackStatus>();
                        AddNewJackStatusListIntoColumnList(aJackColumnList, aSublist, aJackStatusList[i].Config.Location1);
                    }

                    AddJackStatusIntoList(aJackStatusList[i], aSublist);              
                }

                uint uiSpkConfig;
                MalcolmUtil.SpeakerConfig eSpkConfig;

                // If the speaker configuration cannot be read, Unknown is passed on.
                // GetJackConnect receives it either way.
                if (MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out uiSpkConfig))
                    eSpkConfig = MalcolmUtil.GetSpeakerConfig(uiSpkConfig);
                else
                    eSpkConfig = MalcolmUtil.SpeakerConfig.Unknown;

                uint bLineOutConfig;
                // Line-out is treated as multichannel unless the JackLineOutConfig value is read
                // and equals SevenPointOne. A failed read keeps the default of true.
                bool bMultiChannelLineOut = true;

                if (MalCtrl.GetParamInt(MalcolmControlID.JackLineOutConfig, out bLineOutConfig))
                    bMultiChannelLineOut = !(bLineOutConfig == (uint)MalcolmUtil.LineOutConfig.SevenPointOne);

                // This value is computed after grouping, so one location means every shown jack
                // sits in the single first column and front-panel labels are simplified.
                bool bOneLocation = (aJackColumnList.Count == 1);
                spnlJackCtrlCol1.Visibility = aJackColumnList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                
                CTJackButton aButton;
                
                if (spnlJackCtrlCol1.Visibility == Visibility.Visible)
                {
                    // Only the first two location columns are shown. Jacks in any third or later
                    // column get no button.
                    aSublist = aJackColumnList[0];
                    
                    for (int i = 0; i < aSublist.Count; i++)
                    {
                        aButton = new CTJackButton();
                        UpdateJackButton(aButton, GetJackConnect(aSublist[i], eSpkConfig, bMultiChannelLineOut, bOneLocation), aSublist[i]);
                        spnlJackCtrlCol1.Children.Add(aButton);
                    }
                }

                spnlJackCtrlCol2.Visibility = aJackColumnList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;

                if (spnlJackCtrlCol2.Visibility == Visibility.Visible)
                {
                    aSublist = aJackColumnList[1];
                    
                    for (int i = 0; i < aSublist.Count; i++)
                    {
                        aButton = new CTJackButton();
                        UpdateJackButton(aButton, GetJackConnect(aSublist[i], eSpkConfig, bMultiChannelLineOut, bOneLocation), aSublist[i]);
                        spnlJackCtrlCol2.Children.Add(aButton);
                    }

                    // When HasPseudo71 is set, the second column gets one extra button with ID
                    // 101. It is a connected grey side-speaker when the speaker configuration is
                    // SpkConfig71EX, and an unconnected black blank button otherwise.
                    if (HasPseudo71)
                    {
                        if (eSpkConfig == MalcolmUtil.SpeakerConfig.SpkConfig71EX)
                        {
                            aButton = new CTJackButton();
                            aButton.IsAvailable = true;
                            aButton.JackConnect = CTJackButton.CTJackConnect.CTJackSideSpk;
                            aButton.IsConnected = true;
                            aButton.JackID = 101;
                            aButton.JackColor = CTJackButton.CTJackColor.CTJackGrey;
                            spnlJackCtrlCol2.Children.Add(aButton);
                        }
                        else
                        {
                            aButton = new CTJackButton();
                            aButton.IsAvailable = true;
                            aButton.JackConnect = CTJackButton.CTJackConnect.CTJackNone;
                            aButton.IsConnected = false;
                            aButton.JackID = 101;
                            aButton.JackColor = CTJackButton.CTJackColor.CTJackBlack;
                            spnlJackCtrlCol2.Children.Add(aButton);
                        }
                    }
                }

            }
            else if (MalcolmUtil.IsInternalTest())
            {
                // These sample buttons appear only when reading the jack list fails and the
                // internal test check passes.
                AddJackStatusDummyItems();
            }
        }
        
        private void AddJackStatusDummyItems()
        {
            spnlJackCtrlCol1.Children.Add(CreateDummyJackButton(CTJackButton.CTJackConnect.CTJackFrontPanelHp, CTJackButton.CTJackColor.CTJackGold, false));
            spnlJackCtrlCol1.Children.Add(CreateDummyJackButton(CTJackButton.CTJackConnect.CTJackFrontPanelMic, CTJackButton.CTJackColor.CTJackPink, true));
        }

        private CTJackButton CreateDummyJackButton(CTJackButton.CTJackConnect AJackConnect, CTJackButton.CTJackColor AJackColor, bool AConnected)
        {
            // Sample buttons all share JackID 101 and are marked available.
            return new CTJackButton() { IsAvailable = true, JackConnect = AJackConnect, IsConnected = AConnected, JackID = 101, JackColor = AJackColor };
        }

        /// <summary>
        /// The raw configuration value is stored in the item's Tag so selection and matching can
        /// read it back as a uint.
        /// </summary>
        private void AddJackGroupComboBoxItem(ComboBox AComboBox, uint ASpkConfig, string AContent)
        {
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = AContent;
            newItem.Tag = ASpkConfig;
            AComboBox.Items.Add(newItem);
        }

        private void InitializeJackGroup()
        {
            // The flag is reset before enumeration so it reflects only the list just read.
            HasPseudo71 = false;
            cboxJackGroup.SelectedIndex = -1;
            cboxJackGroup.Items.Clear();

            string szDeviceConfig;

            if (MalCtrl.GetJackDeviceConfigList(MalcolmControlID.JackEnumDeviceConfig, mDeviceConfigList))
            {
                for (int i = 0; i < mDeviceConfigList.Count; i++)
                {
                    szDeviceConfig = MalcolmUtil.GetDeviceConfigStr(mDeviceConfigList[i].jackUsageConfig);

                    // Configurations with an empty display string are not added to the combo box,
                    // but they stay in mDeviceConfigList and still count toward the pseudo check.
                    if (szDeviceConfig != "")
                        AddJackGroupComboBoxItem(cboxJackGroup, mDeviceConfigList[i].jackUsageConfig, szDeviceConfig);

                    if (mDeviceConfigList[i].jackUsageConfig == 104796160u)
                        HasPseudo71 = true;
                }

            }
            else if (MalcolmUtil.IsInternalTest())
            {
                AddJackGroupDummyItems();
            }
            
            uint uiJackDeviceConfig;

            // Selects the item whose Tag equals the device's current configuration. If no item
            // matches, or the read fails, the selection stays at -1.
            if (MalCtrl.GetParamInt(MalcolmControlID.JackDeviceConfig, out uiJackDeviceConfig))
            {
                for (int i = 0; i < cboxJackGroup.Items.Count; i++)
                {
                    // Every item is built by AddJackGroupComboBoxItem with a uint Tag, so the cast
                    // and unboxing hold.
                    if ((uint)(cboxJackGroup.Items[i] as ComboBoxItem).Tag == uiJackDeviceConfig)
                    {
                        cboxJackGroup.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the combo box with a fixed set of sample configurations and resource-string labels
        /// for internal testing when the device list cannot be read.
        /// </summary>
        private void AddJackGroupDummyItems()
        {
            AddJackGroupComboBoxItem(cboxJackGroup, 104796160u, MalcolmUtil.GetResourceString("resStr71EXSurround"));
            AddJackGroupComboBoxItem(cboxJackGroup, 4128768u, MalcolmUtil.GetResourceString("resStr51Surround"));
            AddJackGroupComboBoxItem(cboxJackGroup, 3342336u, MalcolmUtil.GetResourceString("resStrQuadraphonic"));
            AddJackGroupComboBoxItem(cboxJackGroup, 4128769u, MalcolmUtil.GetResourceString("resStr51SurroundLineIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 4128770u, MalcolmUtil.GetResourceString("resStr51SurroundMic"));
            AddJackGroupComboBoxItem(cboxJackGroup, 196609u, MalcolmUtil.GetResourceString("resStrStereoAndLineIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 196610u, MalcolmUtil.GetResourceString("resStrStereoAndMic"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147483649u, MalcolmUtil.GetResourceString("resStrHpAndLineIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147483650u, MalcolmUtil.GetResourceString("resStrHpAndMic"));
            AddJackGroupComboBoxItem(cboxJackGroup, 229380u, MalcolmUtil.GetResourceString("resStrStereoAndMicIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147516420u, MalcolmUtil.GetResourceString("resStrHpAndMicIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147524611u, MalcolmUtil.GetResourceString("resStriPhoneAndLineIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147524612u, MalcolmUtil.GetResourceString("resStriPhoneAndMicIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147532803u, MalcolmUtil.GetResourceString("resStrPhoneAndLineIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147532804u, MalcolmUtil.GetResourceString("resStrPhoneAndMicIn"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147516416u, MalcolmUtil.GetResourceString("resStrHpAndHp"));
            AddJackGroupComboBoxItem(cboxJackGroup, 2147532800u, MalcolmUtil.GetResourceString("resStrPhoneAndHp"));
        }

        #region UI Callbacks
        private void cboxJackGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes caused by the page's own repopulation, so only user
            // choices reach the device.
            if (bUpdateUI)
                return;

            int iSelIndex = cboxJackGroup.SelectedIndex;

            if (iSelIndex >= 0 && iSelIndex < mDeviceConfigList.Count)
            {
                // Sends the selected item's stored configuration value to the device as the new
                // JackDeviceConfig.
                MalCtrl.SetParamInt(MalcolmControlID.JackDeviceConfig, (uint)(cboxJackGroup.Items[iSelIndex] as ComboBoxItem).Tag);
            }
        }

        private void ckboxJackShowDlg_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box saves the setting and opens the jack setup dialog straight away.
            // Unchecking only saves the setting. Both paths then refresh the popup dialog state.
            if (ckboxJackShowDlg.IsChecked == true)
            {
                MalcolmUtil.SetShowJackConfigDlg(true);
                MalcolmUtil.RunJackSetupDialog();
            }
            else
                MalcolmUtil.SetShowJackConfigDlg(false);

            MalcolmUtil.UpdateJackConfigPopUpDlg();
        }

        /// <summary>
        /// Lets other code bring the checkbox back in line with the stored setting after it changes
        /// somewhere else.
        /// </summary>
        public void UpdateShowJackConfigDlg()
        {
            ckboxJackShowDlg.IsChecked = MalcolmUtil.GetShowJackConfigDlgFromReg();
        }
        #endregion
    }
}
