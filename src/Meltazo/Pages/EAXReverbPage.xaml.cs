/*
 * Shows the EAX reverb settings (an on/off checkbox, an effect-level slider and a set of preset
 * radio buttons) and keeps them in step with the values held by MalcolmControl. The controls are
 * built and filled either on the first Loaded event or straight away when ResetPage asks for it;
 * after that, UpdateFeature refreshes only the part named by the incoming control ID. User actions
 * go back through the callbacks to MalcolmControl's setters. The bUpdateUI flag is raised while
 * code writes to the controls, so the slider's change handler does not send those values back.
 */
using System.Windows;
using System.Windows.Controls;

using System.Collections.Generic;
using Meltazo;

namespace Meltazo
{   
    /// <summary>
    /// Interaction logic for EAXReverbPage.xaml
    /// </summary>
    public partial class EAXReverbPage : MalcolmPage
    {
        /// <summary>
        /// Source of every value read and target of every value written; it is set once by the
        /// constructor and used by all the update and callback methods.
        /// </summary>
        private MalcolmControl MalCtrl;

        public EAXReverbPage(MalcolmControl ACtrl)
        {
            InitializeComponent();

            this.MalCtrl = ACtrl;
        }

        /// <summary>
        /// With AUpdateNow true the page is rebuilt at once; otherwise bFirstLaunch is raised so
        /// that the next Loaded event does a full rebuild.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow)
            {
                this.bFirstLaunch = false;
                this.InitializePage();
            }
            else
                this.bFirstLaunch = true;
        }

        /// <summary>
        /// Reacts only to the EAXReverb group. The enable and level IDs refresh the checkbox and
        /// slider, the active-preset ID only moves the radio selection, and the preset-list ID
        /// rebuilds the buttons. Other IDs in the group change nothing.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.EAXReverb)
                return;

            // The page has not been built yet; the pending Loaded event will read every value, so
            // a partial refresh here would be wasted.
            if (this.bFirstLaunch)
            {
                Util.PrintDebug("EAXReverbPage: Do not need to update");
                return;
            }

            // Held for the whole switch so that setting the slider value is not written back to
            // MalcolmControl.
            this.bUpdateUI = true;

            switch (AID)
            {
                case MalcolmControlID.EAXEnvEnable:
                case MalcolmControlID.EAXEnvValue:
                    this.InitializeEAXEnviron();
                    this.UpdateEAXEnviron();
                    break;

                case MalcolmControlID.EAX3ActivePreset:
                    this.GetCurrentEAXPreset();
                    break;

                case MalcolmControlID.EAX3EnumPreset:
                    this.InitializeEAX3();
                    this.UpdateEAX3();
                    break;
            }

            this.bUpdateUI = false;
        }


        /// <summary>
        /// True while code is writing to the controls; sldrEAXEffects_ValueChanged checks it to
        /// tell code-driven changes from user changes.
        /// </summary>
        private bool bUpdateUI  = false;
        /// <summary>
        /// True until the page has been filled once, and set again by ResetPage(false) to force a
        /// rebuild on the next load.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Does the first build on load. Later loads with bFirstLaunch false leave the controls as
        /// they are.
        /// </summary>
        private void EAXReverbPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.bFirstLaunch)
            {
                this.bFirstLaunch = false;
                this.InitializePage();
            }
        }

        /// <summary>
        /// Builds the controls first and then reads their current values, because the update step
        /// depends on the visibility the build step leaves behind.
        /// </summary>
        private void InitializePage()
        {
            this.InitializeControls();
            this.UpdateControls();
        }
        #region Functions
        private void InitializeControls()
        {
            this.bUpdateUI = true;

            this.InitializeEAXEnviron();
            this.InitializeEAX3();
            
            this.bUpdateUI = false;
        }

        private void UpdateControls()
        {
            this.bUpdateUI = true;
            // When the EAX grid is not visible, neither the checkbox and slider nor the presets
            // are read.
            if (this.gridEAXControls.Visibility == Visibility.Visible)
            {
                this.UpdateEAXEnviron();
                this.UpdateEAX3();
            }
            this.bUpdateUI = false;
        }
        #endregion
        #region Initialize
        /// <summary>
        /// The visibility test after the ValidateControl call decides whether the slider gets set
        /// up.
        /// </summary>
        private void InitializeEAXEnviron()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.EAXEnvEnable, gridEAXControls);

            if (this.gridEAXControls.Visibility == Visibility.Visible)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.EAXEnvValue, this.sldrEAXEffects);
            }
        }

        private void InitializeEAX3()
        {
            // Clearing both columns first lets this run again on an EAX3EnumPreset notification
            // without adding duplicate buttons.
            this.spnlEAXPresetsCol1.Children.Clear();
            this.spnlEAXPresetsCol2.Children.Clear();

            List<stEnumPresetData> PresetData = new List<stEnumPresetData>();

            if (this.MalCtrl.GetPresetList(MalcolmControlID.EAX3EnumPreset, PresetData))
            {
                // The first half goes into column 1, rounding up: for 5 presets, (5 + 1) / 2 = 3,
                // so indexes 0 to 2 go left and 3 to 4 go right. The split uses positions in the
                // full list, so skipped entries still count.
                int nFirstColumnCount = (PresetData.Count + 1)/2;

                for (int ii = 0; ii < PresetData.Count; ii++)
                {
                    // Only standard presets get a button. A standard preset whose ID has no known
                    // name is dropped later by AddStandardEAXRadioButton.
                    if (PresetData[ii].presetInfo.presetType == etPresetType.ePresetType_Standard)
                        this.AddStandardEAXRadioButton((ii < nFirstColumnCount), PresetData[ii].presetInfo.presetId);

                }
            }
            else if (MalcolmUtil.IsInternalTest())
            {
                // With no preset list, internal-test mode shows placeholder buttons; otherwise the
                // preset grid is collapsed, and GetCurrentEAXPreset then does nothing.
                this.AddDummyEAXRadioButton();
            }
            else this.gridEAXPresets.Visibility = Visibility.Collapsed;

            // enumpreset does not provide user preset

            this.GetCurrentEAXPreset();
        }

        /// <summary>
        /// Checks the radio button whose Tag matches the active preset index reported by
        /// MalcolmControl, searching column 1 first and then column 2.
        /// </summary>
        private void GetCurrentEAXPreset()
        {
            if (this.gridEAXPresets.Visibility == Visibility.Visible)
            {
                uint uIndex = 0;

                if (this.MalCtrl.GetActivePreset(MalcolmControlID.EAX3ActivePreset, out uIndex))
                {
                    // An index of 0 leaves the current radio selection unchanged.
                    if (uIndex != 0)
                    {
                        bool bFound = this.SelectEAXPresets(this.spnlEAXPresetsCol1, uIndex);
                        if (!bFound)
                            this.SelectEAXPresets(this.spnlEAXPresetsCol2, uIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true after checking the first RadioButton child whose Tag equals AIndex. Tags
        /// must hold boxed ints, as set by AddEAXRadioButton, or the unboxing cast throws.
        /// </summary>
        private bool SelectEAXPresets(StackPanel AStackPanel, uint AIndex)
        {
            for (int ii = 0; ii < AStackPanel.Children.Count; ii++)
            {
                if (AStackPanel.Children[ii] is RadioButton)
                {
                    if ((int)((RadioButton)(AStackPanel.Children[ii])).Tag == AIndex)
                    {
                        ((System.Windows.Controls.RadioButton)(AStackPanel.Children[ii])).IsChecked = true;
                        return true;
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Maps a preset ID to its localized display name. IDs outside the eight listed presets get
        /// an empty name and no button.
        /// </summary>
        private void AddStandardEAXRadioButton(bool AFirstColumn, int APresetID)
        {
            string strContent = "";
            switch (APresetID)
            {
                case (int)etPresetEAX3.ePresetEAX3_Amphitheater:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetAmphitheater");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_JazzClub:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetJazzClub");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_OperaHall:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetOperaHall");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_OrchestraPit:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetOrchestraPit");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_RecitalHall:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetRecitalHall");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_RoyalHall:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetRoyalHall");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_StoneHall:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetStoneHall");
                    break;

                case (int)etPresetEAX3.ePresetEAX3_Theater:
                    strContent = MalcolmUtil.GetResourceString("resStrPresetTheater");
                    break;

                default:
                    strContent = "";
                    break;
            }

            if (strContent != "")
            {
                this.AddEAXRadioButton(AFirstColumn, APresetID, strContent);
            }
        }

        /// <summary>
        /// Creates one preset button and places it in the chosen column. The button is not selected
        /// here; GetCurrentEAXPreset does that.
        /// </summary>
        private void AddEAXRadioButton(bool AFirstColumn, int APresetID, string AContent)
        {
            RadioButton rdoButton = new RadioButton();
            rdoButton.Style = MalcolmUtil.GetResourceStyle("PageRadioButtonStyle");
            rdoButton.Height = 45;
            // A shared GroupName makes the buttons mutually exclusive even though they sit in two
            // different StackPanels.
            rdoButton.GroupName = "EAX";
            rdoButton.Click += new RoutedEventHandler(this.rbtnEAXPreset_Click);

            rdoButton.Content = AContent;
            // The preset ID is stored as a boxed int; SelectEAXPresets and rbtnEAXPreset_Click
            // both unbox it with (int).
            rdoButton.Tag = APresetID;

            if (AFirstColumn)
                this.spnlEAXPresetsCol1.Children.Add(rdoButton);
            else
                this.spnlEAXPresetsCol2.Children.Add(rdoButton);
        }

        private void AddCustomEAXRadioButton(bool AFirstColumn, int APresetID, string AContent)
        {
            AddEAXRadioButton(AFirstColumn, APresetID, AContent);
        }

        /// <summary>
        /// Feeds IDs 1 to 8 through the normal naming path, with IDs 1 to 4 in column 1; any ID
        /// that matches no known preset is dropped.
        /// </summary>
        private void AddDummyEAXRadioButton() // for test 
        {
            int nFirstColumnCount = 4;

            for (int ii = 1; ii <= 8; ii++)
            {
                this.AddStandardEAXRadioButton((ii <= nFirstColumnCount), ii);
            }
        }
        #endregion Initialize

        #region Update
        /// <summary>
        /// Refreshes the checkbox through MalcolmUtil and then, only when the checkbox ends up
        /// enabled, the slider value.
        /// </summary>
        private void UpdateEAXEnviron()
        {
            MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.EAXEnvEnable, this.ckboxEAXEffects);

            if (this.ckboxEAXEffects.IsEnabled)
            {
                double dbValue;

                // If the level cannot be read, the slider is set to 0 instead of keeping a stale
                // value.
                if (this.MalCtrl.GetParamDouble(MalcolmControlID.EAXEnvValue, out dbValue))
                    this.sldrEAXEffects.Value = dbValue;
                else
                    this.sldrEAXEffects.Value = 0;
            }
        }

        private void UpdateEAX3()
        {
        }
        #endregion Update

        #region Callback
        private void ckboxEAXEffects_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked (indeterminate) is sent as false.
            this.MalCtrl.SetParamBool( MalcolmControlID.EAXEnvEnable, this.ckboxEAXEffects.IsChecked == true );
        }

        private void sldrEAXEffects_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only user moves are written; programmatic sets during updates are filtered out by
            // bUpdateUI.
            if (!this.bUpdateUI)
                this.MalCtrl.SetParamDouble(MalcolmControlID.EAXEnvValue, this.sldrEAXEffects.Value);
        }

        private void rbtnEAXPreset_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                try
                {
                    // The Tag is cast from int to uint. If the Tag is missing or not an int, the
                    // exception is swallowed and no preset is set.
                    int n = (int)((RadioButton)sender).Tag;

                    this.MalCtrl.SetActivePreset(MalcolmControlID.EAX3ActivePreset, (uint)n);
                }
                catch
                {
                }
            }
        }

        #endregion Callback
    }
}
