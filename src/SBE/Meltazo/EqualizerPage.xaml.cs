/*
 * Keeps an equalizer page in step with a MalcolmControl. On first load, or on ResetPage(true), it
 * sets up the enable checkbox, the preamp slider and ten band sliders, fills the preset combo box
 * and reads the current values. UpdateFeature then copies changes reported for the Equalizer group
 * into the matching control. User actions (checkbox, sliders, preset choice, save, delete) are
 * written back through MalCtrl. The shared bUpdateUI flag is raised while code writes into
 * controls so the change handlers don't send those values back, and bFirstLaunch holds off all
 * work until the page has been initialized.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for EqualizerPage.xaml
    /// </summary>
    public partial class EqualizerPage : MalcolmPage
    {
        /// <summary>
        /// Object every parameter read and write goes through; set once in the constructor.
        /// </summary>
        private MalcolmControl MalCtrl;
        /// <summary>
        /// True while code writes into controls; sldrEq_ValueChanged and
        /// cboxEqualizer_SelectionChanged check it so programmatic changes are not sent to MalCtrl
        /// as user edits.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the page has been initialized; while true, UpdateFeature drops notifications
        /// because the controls hold no data yet.
        /// </summary>
        private bool bFirstLaunch = true;

        /// <summary>
        /// Only stores the control object; controls are filled later, on Loaded or by
        /// ResetPage(true).
        /// </summary>
        public EqualizerPage(MalcolmControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

        /// <summary>
        /// With AUpdateNow the page is rebuilt at once; otherwise bFirstLaunch is set again, so the
        /// next Loaded event rebuilds it and UpdateFeature ignores notifications until then.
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
        /// Refreshes only the control matching AID. bUpdateUI is held for the whole switch so
        /// slider writes here do not call SetParamDouble again. A slider keeps its old value when
        /// GetParamDouble returns false.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.Equalizer)
                return;
            if (bFirstLaunch)
            {
                Util.PrintDebug("EqualizerPage: Do not need to update");
                return;
            }

            bUpdateUI = true;
            double d;
            switch (AID)
            {
                case MalcolmControlID.EqualizerEnable:
                    MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.EqualizerEnable, ckboxEqualizer);
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                // Only the selection moves here; the item list is not rebuilt.
                case MalcolmControlID.EqualizerActivePreset:
                    GetCurrentEqualizerPreset();
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                // Enumerate, save and remove all change the set of presets, so the combo box is
                // rebuilt from scratch, which also reselects the active preset.
                case MalcolmControlID.EqualizerEnumPreset:
                case MalcolmControlID.EqualizerSavePreset:
                case MalcolmControlID.EqualizerRemovePreset:
                    InitializeEqualizer();
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                case MalcolmControlID.EqualizerPreamp:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerPreamp, out d))
                        sldrEqMaster.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand1:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand1, out d))
                        sldrEq1.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand2:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand2, out d))
                        sldrEq2.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand3:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand3, out d))
                        sldrEq3.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand4:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand4, out d))
                        sldrEq4.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand5:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand5, out d))
                        sldrEq5.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand6:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand6, out d))
                        sldrEq6.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand7:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand7, out d))
                        sldrEq7.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand8:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand8, out d))
                        sldrEq8.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand9:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand9, out d))
                        sldrEq9.Value = d;
                    break;
                case MalcolmControlID.EqualizerBand10:
                    if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand10, out d))
                        sldrEq10.Value = d;
                    break;
            }
            bUpdateUI = false;
        }

        /// <summary>
        /// Saving is offered only when the equalizer is checked and no list item is selected
        /// (SelectedIndex -1), as after InitializeEqualizer when the active ID is 0 or matches no
        /// item. Comparing with true treats an unset (null) IsChecked as false.
        /// </summary>
        private void EnableEQSaveButton()
        {
            btnEqSave.IsEnabled = (cboxEqualizer.SelectedIndex == -1) && (true == ckboxEqualizer.IsChecked);
        }

        /// <summary>
        /// Delete is enabled only for a selected custom item while the equalizer is checked. The
        /// cast relies on every item's Tag being a CustomComboboxTag, which both item builders set.
        /// </summary>
        private void EnableEQDeleteButton()
        {
            if (true == ckboxEqualizer.IsChecked)
            {
                if (cboxEqualizer.SelectedIndex >= 0 &&
                    cboxEqualizer.SelectedItem is ComboBoxItem)
                {
                    btnEqDelete.IsEnabled = !((CustomComboboxTag)(cboxEqualizer.SelectedItem as ComboBoxItem).Tag).IsFactory;
                }
                else
                    btnEqDelete.IsEnabled = false;
            }
            else
                btnEqDelete.IsEnabled = false;
        }

        /// <summary>
        /// Clearing bFirstLaunch here means a later Loaded event, such as when the page is shown
        /// again, does not rebuild the page a second time.
        /// </summary>
        private void EqualizerPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Controls are set up before values are read into them.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls()
        {
            bUpdateUI = true;
            MalcolmUtil.InitializeCheckbox(MalcolmControlID.EqualizerEnable, ckboxEqualizer);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerPreamp, sldrEqMaster);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand1, sldrEq1);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand2, sldrEq2);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand3, sldrEq3);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand4, sldrEq4);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand5, sldrEq5);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand6, sldrEq6);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand7, sldrEq7);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand8, sldrEq8);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand9, sldrEq9);
            MalcolmUtil.InitializeSlider(MalcolmControlID.EqualizerBand10, sldrEq10);

            // The band scale labels take band 1's range after InitializeSlider, so all band
            // sliders share one label set; the preamp slider has its own pair.
            lblEqDBLT.Content = sldrEq1.MaxValue.ToString() + "dB";

            // Places the middle label where value 0 sits on band 1's track: the share of the range
            // above zero, MaxValue/(MaxValue-MinValue), times the track height less the label
            // height, then moved up 12. Example: height 212, label 12, range -12..12 gives
            // (200*12)/24-12 = 88. ActualHeight is only meaningful once layout has run.
            double t = ((sldrEq1.ActualHeight - (lblEqDBLC.ActualHeight)) * sldrEq1.MaxValue) / (sldrEq1.MaxValue - sldrEq1.MinValue) - 12;
            lblEqDBLC.Margin = new Thickness(0, t, 0, 0);

            lblEqDBLB.Content = sldrEq1.MinValue.ToString() + "dB";

            lblEqDBRT.Content = sldrEqMaster.MaxValue.ToString() + "dB";
            lblEqDBRB.Content = sldrEqMaster.MinValue.ToString() + "dB";
            bUpdateUI = false;
        }

        /// <summary>
        /// Values are read only when the checkbox is visible and enabled; otherwise the preset list
        /// stays empty and sliders keep the state InitializeControls gave them.
        /// </summary>
        private void UpdateControls()
        {
            bUpdateUI = true;
            if (ckboxEqualizer.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.EqualizerEnable, ckboxEqualizer);
                if (ckboxEqualizer.IsEnabled)
                {
                    InitializeEqualizer();
                    UpdateEqualizerValue();
                    EnableEQSaveButton();
                }
            }
            bUpdateUI = false;
        }

        /// <summary>
        /// A factory item's display name comes from MalcolmUtil by ID; an empty name leaves that
        /// preset out of the list.
        /// </summary>
        private void AddStandardEQComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID)
        {
            string sPresetName = MalcolmUtil.GetEqualizerFactoryPresetName(APresetID);
            if (sPresetName != "")
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = sPresetName;
                cbi.Tag = new CustomComboboxTag() { ID = APresetID, IsFactory = true };
                AComboBoxItemList.Add(cbi);
            }
        }

        /// <summary>
        /// Custom items keep the caller's name and are flagged IsFactory false, which lets
        /// EnableEQDeleteButton allow deletion and CheckDuplicatedEQPresetName match them.
        /// </summary>
        private void AddCustomComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID, string AContent)
        {
            ComboBoxItem cbi = new ComboBoxItem();
            cbi.Content = AContent;
            cbi.Tag = APresetID;
            cbi.Tag = new CustomComboboxTag() { ID = APresetID, IsFactory = false };
            AComboBoxItemList.Add(cbi);
        }

        /// <summary>
        /// Rebuilds the preset list. Items are first collected in a temporary list so they can be
        /// sorted before being added. If GetPresetList fails, the list is filled with sample
        /// entries only in internal test mode; otherwise it stays empty and nothing is selected.
        /// </summary>
        private void InitializeEqualizer()
        {
            // Text, selection and items are reset before refilling, and delete is turned off until
            // a custom item is selected again.
            cboxEqualizer.Text = "";
            cboxEqualizer.SelectedIndex = -1;
            cboxEqualizer.Items.Clear();
            btnEqDelete.IsEnabled = false;
            List<ComboBoxItem> cbiList = new List<ComboBoxItem>();

            List<stEnumPresetData> lEqPreset = new List<stEnumPresetData>();
            if (MalCtrl.GetPresetList(MalcolmControlID.EqualizerEnumPreset, lEqPreset))
            {
                for (int ii = 0; ii < lEqPreset.Count; ++ii)
                {
                    // Standard presets become factory items named by ID; every other type is a
                    // custom item whose raw name goes through Util.ConvertToUnicodeString.
                    if (lEqPreset[ii].presetInfo.presetType == etPresetType.ePresetType_Standard)
                        AddStandardEQComboBoxItem(cbiList, lEqPreset[ii].presetInfo.presetId);
                    else
                        AddCustomComboBoxItem(cbiList, lEqPreset[ii].presetInfo.presetId, Util.ConvertToUnicodeString(lEqPreset[ii].presetInfo.presetName));
                }
            }
            else if (MalcolmUtil.IsInternalTest())
            {
                GetEqualizerPresetDummy(cbiList);
            }

            if (cbiList.Count > 0)
            {
                // The comparison only sets display order; IDs live in the item tags, so selecting
                // by ID is unaffected.
                cbiList.Sort(new Comparison<ComboBoxItem>(MalcolmUtil.PresetComboBoxComparisonFunction));

                for (int ii = 0; ii < cbiList.Count; ++ii)
                {
                    cboxEqualizer.Items.Add(cbiList[ii]);
                }

                // select the current active preset
                GetCurrentEqualizerPreset();
            }
        }

        /// <summary>
        /// Selects the item whose tag ID equals the active preset ID; nothing changes if
        /// GetActivePreset fails. For ID 0 no item is searched; the combo box text is set to
        /// GetCustomPresetName instead. If no item matches, the selection is left as it was.
        /// </summary>
        private void GetCurrentEqualizerPreset()
        {
            if (MalCtrl.GetActivePreset(MalcolmControlID.EqualizerActivePreset, out uint AActivePresetId))
            {
                //select the current active preset
                if (AActivePresetId == 0)
                {
                    cboxEqualizer.Text = MalcolmUtil.GetCustomPresetName();
                }
                else
                {
                    for (int ii = 0; ii < cboxEqualizer.Items.Count; ++ii)
                    {
                        // The int ID and uint active ID are both widened to long for this
                        // comparison, so a negative ID never matches.
                        if (((CustomComboboxTag)(cboxEqualizer.Items[ii] as ComboBoxItem).Tag).ID == AActivePresetId)
                        {
                            cboxEqualizer.SelectedIndex = ii;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixed list used only in internal test mode when GetPresetList fails: factory IDs 1 to 10
        /// (any with an empty name are skipped) and one custom entry with ID 101.
        /// </summary>
        private void GetEqualizerPresetDummy(List<ComboBoxItem> ACmbItemList)
        {
            for (int ii = 1; ii <= 10; ++ii)
            {
                AddStandardEQComboBoxItem(ACmbItemList, ii);
            }

            AddCustomComboBoxItem(ACmbItemList, 101, "Custom 1");
        }


        /// <summary>
        /// Saves and restores bUpdateUI rather than clearing it, so when called from UpdateControls
        /// the flag stays raised until that method finishes. A slider whose read fails keeps its
        /// value.
        /// </summary>
        private void UpdateEqualizerValue()
        {
            bool tmpUpdate = bUpdateUI;
            bUpdateUI = true;
            double d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerPreamp, out d))
                sldrEqMaster.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand1, out d))
                sldrEq1.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand2, out d))
                sldrEq2.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand3, out d))
                sldrEq3.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand4, out d))
                sldrEq4.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand5, out d))
                sldrEq5.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand6, out d))
                sldrEq6.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand7, out d))
                sldrEq7.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand8, out d))
                sldrEq8.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand9, out d))
                sldrEq9.Value = d;
            if (MalCtrl.GetParamDouble(MalcolmControlID.EqualizerBand10, out d))
                sldrEq10.Value = d;
            bUpdateUI = tmpUpdate;
        }

        /// <summary>
        /// Sends the new state straight to MalCtrl; an unset IsChecked counts as false. Both
        /// buttons are re-evaluated because each depends on the checkbox.
        /// </summary>
        private void ckboxEqualizer_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MalcolmControlID.EqualizerEnable, ckboxEqualizer.IsChecked == true);
            EnableEQSaveButton();
            EnableEQDeleteButton();
        }

        /// <summary>
        /// One handler for all eleven sliders; the sender decides the parameter ID. Skipped while
        /// bUpdateUI is raised, so only user moves are sent.
        /// </summary>
        private void sldrEq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (sender == sldrEq1)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand1, sldrEq1.Value);
            else if (sender == sldrEq2)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand2, sldrEq2.Value);
            else if (sender == sldrEq3)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand3, sldrEq3.Value);
            else if (sender == sldrEq4)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand4, sldrEq4.Value);
            else if (sender == sldrEq5)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand5, sldrEq5.Value);
            else if (sender == sldrEq6)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand6, sldrEq6.Value);
            else if (sender == sldrEq7)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand7, sldrEq7.Value);
            else if (sender == sldrEq8)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand8, sldrEq8.Value);
            else if (sender == sldrEq9)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand9, sldrEq9.Value);
            else if (sender == sldrEq10)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand10, sldrEq10.Value);
            else if (sender == sldrEqMaster)
                MalCtrl.SetParamDouble(MalcolmControlID.EqualizerPreamp, sldrEqMaster.Value);
        }

        /// <summary>
        /// Button states are refreshed before the bUpdateUI check so they follow programmatic
        /// selections too. Only a selection made while the flag is down activates a preset, after
        /// which the sliders are reloaded to show its values. Exceptions from the casts or calls
        /// are swallowed, leaving the page as it was.
        /// </summary>
        private void cboxEqualizer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnableEQDeleteButton();
            EnableEQSaveButton();

            if (bUpdateUI)
                return;

            if (cboxEqualizer.SelectedIndex >= 0)
            {
                try
                {
                    ComboBoxItem cbi = (ComboBoxItem)cboxEqualizer.SelectedItem;
                    if (cbi != null)
                    {
                        int nPresetIndex = ((CustomComboboxTag)cbi.Tag).ID;
                        MalCtrl.SetActivePreset(MalcolmControlID.EqualizerActivePreset, (uint)nPresetIndex);
                        UpdateEqualizerValue();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Asks for confirmation with the preset's name formatted into the resource string, removes
        /// the preset by its tag ID, and rebuilds the list only when removal reports success.
        /// </summary>
        private void btnEqDelete_Click(object sender, RoutedEventArgs e)
        {
            if (cboxEqualizer.SelectedIndex < 0)
                return;

            try
            {
                ComboBoxItem cbi = (ComboBoxItem)cboxEqualizer.SelectedItem;
                string sPreset = (string)cbi.Content;
                int nPresetIndex = ((CustomComboboxTag)cbi.Tag).ID;
                if (MessageBox.Show(String.Format(MalcolmUtil.GetResourceString("resStrAreYouSure"), sPreset),
                    App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (DeleteEQPresetIndex(nPresetIndex))
                    {
                        // bUpdateUI is not raised here, so the reselection made inside
                        // InitializeEqualizer passes through cboxEqualizer_SelectionChanged, which
                        // calls SetActivePreset with that item's ID.
                        InitializeEqualizer();
                    }
                }
            }
            catch
            {
            }
        }

        private bool DeleteEQPresetIndex(int AIndex)
        {
            return MalCtrl.RemovePreset(MalcolmControlID.EqualizerRemovePreset, AIndex);
        }

        /// <summary>
        /// Centers the name dialog over gridEqBars in screen terms: TranslatePoint gives the grid's
        /// offset in the main window, the window's Left/Top are added, then half the size
        /// difference. Example: grid at x 50, window Left 100, grid 400 wide, dialog 300 wide gives
        /// X = 50+100+50 = 200.
        /// </summary>
        private void btnEqSave_Click(object sender, RoutedEventArgs e)
        {
            string newPresetName = "";
            Point pt = gridEqBars.TranslatePoint(new Point(), Application.Current.MainWindow);
            pt.X += (Application.Current.MainWindow.Left + (gridEqBars.ActualWidth - MalcolmUtil.GetResourceDouble("SavePresetDialogWidth")) / 2);
            pt.Y += (Application.Current.MainWindow.Top + (gridEqBars.ActualHeight - MalcolmUtil.GetResourceDouble("SavePresetDialogHeight")) / 2);
            
            bool isOk = MalcolmUtil.GetPresetSaveName(pt.X,
                pt.Y, MalcolmControl.MaxPresetChars, MalcolmUtil.InvalidNameChars, ref newPresetName);
            if (isOk)
            {
                // Declining to overwrite an existing custom name cancels the save. The combo box
                // is not touched here; UpdateFeature rebuilds it when EqualizerSavePreset or
                // EqualizerRemovePreset is reported.
                if (CheckDuplicatedEQPresetName(newPresetName))
                {
                    if (MalCtrl.SavePreset(MalcolmControlID.EqualizerSavePreset, newPresetName))
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when saving may go ahead. Names are compared case-insensitively and only
        /// against custom items, so a name equal to a factory preset's passes. An item whose
        /// Content is not a string throws inside the try and is skipped.
        /// </summary>
        private bool CheckDuplicatedEQPresetName(string ANewName)
        {
            int nIndex = -1;
            for (int ii = 0; ii < cboxEqualizer.Items.Count; ++ii)
            {
                ComboBoxItem cbi = (ComboBoxItem)cboxEqualizer.Items[ii];
                try
                {
                    if ((cbi.Content as string).ToLower() == ANewName.ToLower() &&
                        ((CustomComboboxTag)cbi.Tag).IsFactory == false)
                    {
                        nIndex = ((CustomComboboxTag)cbi.Tag).ID;
                        break;
                    }
                }
                catch
                {
                }
            }

            // nIndex starts at -1, so only a match found above reaches the prompt. Overwriting
            // means deleting the old preset by ID before the caller saves under the same name; the
            // result of that delete is not checked.
            if (nIndex >= 0)
            {
                if (MessageBox.Show(MalcolmUtil.GetResourceString("resStrConfirmOverwritePreset"),
                    App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    DeleteEQPresetIndex(nIndex);
                    return true;
                }
                else
                    return false;
            }

            return true;
        }
    }
}
