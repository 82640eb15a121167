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
    public partial class EqualizerPage : MeltazoPage
    {
        private MeltazoControl MalCtrl;
        private bool bUpdateUI = false;
        private bool bFirstLaunch = true;

        public EqualizerPage(MeltazoControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
        }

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

        public override void UpdateFeature(MeltazoGroupID AGroupID, MeltazoControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MeltazoGroupID.Equalizer)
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
                case MeltazoControlID.EqualizerEnable:
                    MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.EqualizerEnable, ckboxEqualizer);
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                case MeltazoControlID.EqualizerActivePreset:
                    GetCurrentEqualizerPreset();
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                case MeltazoControlID.EqualizerEnumPreset:
                case MeltazoControlID.EqualizerSavePreset:
                case MeltazoControlID.EqualizerRemovePreset:
                    InitializeEqualizer();
                    EnableEQSaveButton();
                    EnableEQDeleteButton();
                    break;
                case MeltazoControlID.EqualizerPreamp:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerPreamp, out d))
                        sldrEqMaster.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand1:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand1, out d))
                        sldrEq1.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand2:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand2, out d))
                        sldrEq2.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand3:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand3, out d))
                        sldrEq3.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand4:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand4, out d))
                        sldrEq4.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand5:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand5, out d))
                        sldrEq5.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand6:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand6, out d))
                        sldrEq6.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand7:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand7, out d))
                        sldrEq7.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand8:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand8, out d))
                        sldrEq8.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand9:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand9, out d))
                        sldrEq9.Value = d;
                    break;
                case MeltazoControlID.EqualizerBand10:
                    if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand10, out d))
                        sldrEq10.Value = d;
                    break;
            }
            bUpdateUI = false;
        }

        private void EnableEQSaveButton()
        {
            btnEqSave.IsEnabled = (cboxEqualizer.SelectedIndex == -1) && (true == ckboxEqualizer.IsChecked);
        }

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

        private void EqualizerPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls()
        {
            bUpdateUI = true;
            MeltazoUtil.InitializeCheckbox(MeltazoControlID.EqualizerEnable, ckboxEqualizer);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerPreamp, sldrEqMaster);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand1, sldrEq1);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand2, sldrEq2);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand3, sldrEq3);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand4, sldrEq4);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand5, sldrEq5);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand6, sldrEq6);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand7, sldrEq7);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand8, sldrEq8);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand9, sldrEq9);
            MeltazoUtil.InitializeSlider(MeltazoControlID.EqualizerBand10, sldrEq10);

            lblEqDBLT.Content = sldrEq1.MaxValue.ToString() + "dB";

            double t = ((sldrEq1.ActualHeight - (lblEqDBLC.ActualHeight)) * sldrEq1.MaxValue) / (sldrEq1.MaxValue - sldrEq1.MinValue) - 12;
            lblEqDBLC.Margin = new Thickness(0, t, 0, 0);

            lblEqDBLB.Content = sldrEq1.MinValue.ToString() + "dB";

            lblEqDBRT.Content = sldrEqMaster.MaxValue.ToString() + "dB";
            lblEqDBRB.Content = sldrEqMaster.MinValue.ToString() + "dB";
            bUpdateUI = false;
        }

        private void UpdateControls()
        {
            bUpdateUI = true;
            if (ckboxEqualizer.Visibility == Visibility.Visible)
            {
                MeltazoUtil.UpdateCheckboxValue(MeltazoControlID.EqualizerEnable, ckboxEqualizer);
                if (ckboxEqualizer.IsEnabled)
                {
                    InitializeEqualizer();
                    UpdateEqualizerValue();
                    EnableEQSaveButton();
                }
            }
            bUpdateUI = false;
        }

        private void AddStandardEQComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID)
        {
            string sPresetName = MeltazoUtil.GetEqualizerFactoryPresetName(APresetID);
            if (sPresetName != "")
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = sPresetName;
                cbi.Tag = new CustomComboboxTag() { ID = APresetID, IsFactory = true };
                AComboBoxItemList.Add(cbi);
            }
        }

        private void AddCustomComboBoxItem(List<ComboBoxItem> AComboBoxItemList, int APresetID, string AContent)
        {
            ComboBoxItem cbi = new ComboBoxItem();
            cbi.Content = AContent;
            cbi.Tag = APresetID;
            cbi.Tag = new CustomComboboxTag() { ID = APresetID, IsFactory = false };
            AComboBoxItemList.Add(cbi);
        }

        private void InitializeEqualizer()
        {
            cboxEqualizer.Text = "";
            cboxEqualizer.SelectedIndex = -1;
            cboxEqualizer.Items.Clear();
            btnEqDelete.IsEnabled = false;
            List<ComboBoxItem> cbiList = new List<ComboBoxItem>();

            List<stEnumPresetData> lEqPreset = new List<stEnumPresetData>();
            if (MalCtrl.GetPresetList(MeltazoControlID.EqualizerEnumPreset, lEqPreset))
            {
                for (int ii = 0; ii < lEqPreset.Count; ++ii)
                {
                    if (lEqPreset[ii].presetInfo.presetType == etPresetType.ePresetType_Standard)
                        AddStandardEQComboBoxItem(cbiList, lEqPreset[ii].presetInfo.presetId);
                    else
                        AddCustomComboBoxItem(cbiList, lEqPreset[ii].presetInfo.presetId, Util.ConvertToUnicodeString(lEqPreset[ii].presetInfo.presetName));
                }
            }
            else if (MeltazoUtil.IsInternalTest())
            {
                GetEqualizerPresetDummy(cbiList);
            }

            if (cbiList.Count > 0)
            {
                cbiList.Sort(new Comparison<ComboBoxItem>(MeltazoUtil.PresetComboBoxComparisonFunction));

                for (int ii = 0; ii < cbiList.Count; ++ii)
                {
                    cboxEqualizer.Items.Add(cbiList[ii]);
                }

                // select the current active preset
                GetCurrentEqualizerPreset();
            }
        }

        private void GetCurrentEqualizerPreset()
        {
            if (MalCtrl.GetActivePreset(MeltazoControlID.EqualizerActivePreset, out uint AActivePresetId))
            {
                //select the current active preset
                if (AActivePresetId == 0)
                {
                    cboxEqualizer.Text = MeltazoUtil.GetCustomPresetName();
                }
                else
                {
                    for (int ii = 0; ii < cboxEqualizer.Items.Count; ++ii)
                    {
                        if (((CustomComboboxTag)(cboxEqualizer.Items[ii] as ComboBoxItem).Tag).ID == AActivePresetId)
                        {
                            cboxEqualizer.SelectedIndex = ii;
                            break;
                        }
                    }
                }
            }
        }

        private void GetEqualizerPresetDummy(List<ComboBoxItem> ACmbItemList)
        {
            for (int ii = 1; ii <= 10; ++ii)
            {
                AddStandardEQComboBoxItem(ACmbItemList, ii);
            }

            AddCustomComboBoxItem(ACmbItemList, 101, "Custom 1");
        }


        private void UpdateEqualizerValue()
        {
            bool tmpUpdate = bUpdateUI;
            bUpdateUI = true;
            double d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerPreamp, out d))
                sldrEqMaster.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand1, out d))
                sldrEq1.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand2, out d))
                sldrEq2.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand3, out d))
                sldrEq3.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand4, out d))
                sldrEq4.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand5, out d))
                sldrEq5.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand6, out d))
                sldrEq6.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand7, out d))
                sldrEq7.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand8, out d))
                sldrEq8.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand9, out d))
                sldrEq9.Value = d;
            if (MalCtrl.GetParamDouble(MeltazoControlID.EqualizerBand10, out d))
                sldrEq10.Value = d;
            bUpdateUI = tmpUpdate;
        }

        private void ckboxEqualizer_Click(object sender, RoutedEventArgs e)
        {
            MalCtrl.SetParamBool(MeltazoControlID.EqualizerEnable, ckboxEqualizer.IsChecked == true);
            EnableEQSaveButton();
            EnableEQDeleteButton();
        }

        private void sldrEq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (bUpdateUI)
                return;

            if (sender == sldrEq1)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand1, sldrEq1.Value);
            else if (sender == sldrEq2)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand2, sldrEq2.Value);
            else if (sender == sldrEq3)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand3, sldrEq3.Value);
            else if (sender == sldrEq4)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand4, sldrEq4.Value);
            else if (sender == sldrEq5)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand5, sldrEq5.Value);
            else if (sender == sldrEq6)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand6, sldrEq6.Value);
            else if (sender == sldrEq7)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand7, sldrEq7.Value);
            else if (sender == sldrEq8)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand8, sldrEq8.Value);
            else if (sender == sldrEq9)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand9, sldrEq9.Value);
            else if (sender == sldrEq10)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerBand10, sldrEq10.Value);
            else if (sender == sldrEqMaster)
                MalCtrl.SetParamDouble(MeltazoControlID.EqualizerPreamp, sldrEqMaster.Value);
        }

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
                        MalCtrl.SetActivePreset(MeltazoControlID.EqualizerActivePreset, (uint)nPresetIndex);
                        UpdateEqualizerValue();
                    }
                }
                catch
                {
                }
            }
        }

        private void btnEqDelete_Click(object sender, RoutedEventArgs e)
        {
            if (cboxEqualizer.SelectedIndex < 0)
                return;

            try
            {
                ComboBoxItem cbi = (ComboBoxItem)cboxEqualizer.SelectedItem;
                string sPreset = (string)cbi.Content;
                int nPresetIndex = ((CustomComboboxTag)cbi.Tag).ID;
                if (MessageBox.Show(String.Format(MeltazoUtil.GetResourceString("resStrAreYouSure"), sPreset),
                    App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (DeleteEQPresetIndex(nPresetIndex))
                    {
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
            return MalCtrl.RemovePreset(MeltazoControlID.EqualizerRemovePreset, AIndex);
        }

        private void btnEqSave_Click(object sender, RoutedEventArgs e)
        {
            string newPresetName = "";
            Point pt = gridEqBars.TranslatePoint(new Point(), Application.Current.MainWindow);
            pt.X += (Application.Current.MainWindow.Left + (gridEqBars.ActualWidth - MeltazoUtil.GetResourceDouble("SavePresetDialogWidth")) / 2);
            pt.Y += (Application.Current.MainWindow.Top + (gridEqBars.ActualHeight - MeltazoUtil.GetResourceDouble("SavePresetDialogHeight")) / 2);
            
            bool isOk = MeltazoUtil.GetPresetSaveName(pt.X,
                pt.Y, MeltazoControl.MaxPresetChars, MeltazoUtil.InvalidNameChars, ref newPresetName);
            if (isOk)
            {
                if (CheckDuplicatedEQPresetName(newPresetName))
                {
                    if (MalCtrl.SavePreset(MeltazoControlID.EqualizerSavePreset, newPresetName))
                    {
                    }
                }
            }
        }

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

            if (nIndex >= 0)
            {
                if (MessageBox.Show(MeltazoUtil.GetResourceString("resStrConfirmOverwritePreset"),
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
