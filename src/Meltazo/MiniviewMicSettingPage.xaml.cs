/*
 * Mirrors the microphone voice-effect, smart-volume and noise-reduction settings held by a
 * MalcolmControl into WPF controls, and writes user edits back to it. The first Loaded event and
 * every Refresh call run InitializePage, which sets up the controls through MalcolmUtil and then
 * reads current values into them. While this runs, boolUpdateUI is true, so the SelectionChanged
 * and ValueChanged handlers skip their write-back. The Click handlers need no such guard because
 * WPF raises Click only on user interaction, not when IsChecked is set in code.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Meltazo;


namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MiniviewMicSettingPage.xaml
    /// </summary>
    public partial class MiniviewMicSettingPage : Page
    {
        private MalcolmControl malCtr;
        /// <summary>
        /// True while the page is writing values into its own controls, so that change handlers do
        /// not echo those values back to malCtr.
        /// </summary>
        private bool boolUpdateUI = false;
        /// <summary>
        /// WPF can raise Loaded again when the page re-enters the visual tree, so this limits that
        /// path to a single initialization; later reloads go through Refresh.
        /// </summary>
        private bool boolFirstLaunch = true;

        public MiniviewMicSettingPage(MalcolmControl malCtl)
        {
            InitializeComponent();
            malCtr = malCtl;
        }

        private void MiniviewMicSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.boolFirstLaunch)
            {
                this.boolFirstLaunch = false;
                this.InitializePage();
            }
        }

        public void Refresh()
        {
            InitializePage();
        }

        private void InitializePage()
        {
            // Setup runs before update so the controls are configured before values are read into
            // them.
            this.InitializeControls();
            this.UpdateControls();
        }

        private void InitializeControls()
        {
            this.boolUpdateUI = true;

            this.InitializeVoiceFX();
            this.InitializeMicSmartVolume();
            this.InitializeNoiseReduction();

            this.boolUpdateUI = false;
        }

        private void UpdateControls()
        {
            this.boolUpdateUI = true;

            this.UpdateVoiceFX();
            this.UpdateMicSmartVolume();
            this.UpdateNoiseReduction();

            this.boolUpdateUI = false;
        }

        private void InitializeVoiceFX()
        {
            MalcolmUtil.InitializeCheckbox(MalcolmControlID.MicVoiceFXEnable, cboxMnMicVoiceFX);
        }

        private void InitializeMicSmartVolume()
        {
            MalcolmUtil.InitializeCheckbox(MalcolmControlID.MicSmrtVolEnable, ChkBxSmartVol);
            MalcolmUtil.InitializeSlider(MalcolmControlID.MicSmrtVolValue, CTSliderSmartVol);
        }

        private void InitializeNoiseReduction()
        {
            MalcolmUtil.InitializeCheckbox(MalcolmControlID.MicNoiseEnable, CHkBxNoiseReduction);
        }



        private void UpdateVoiceFX()
        {
            // Values are read only for visible controls, so hidden features are never queried.
            if (cboxMnMicVoiceFX.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicVoiceFXEnable, cboxMnMicVoiceFX);
                // The preset list is rebuilt only while the voice-effect checkbox is enabled.
                if (cboxMnMicVoiceFX.IsEnabled)
                    InitializeVoiceFXPreset();
            }
        }

        private void UpdateMicSmartVolume()
        {
            if (ChkBxSmartVol.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicSmrtVolEnable, ChkBxSmartVol);
                double fX;
                // If the read fails, the slider keeps its previous value.
                if (malCtr.GetParamDouble(MalcolmControlID.MicSmrtVolValue, out fX))
                    this.CTSliderSmartVol.Value = fX;
            }
        }

        private void UpdateNoiseReduction()
        {
            if (CHkBxNoiseReduction.Visibility == Visibility.Visible)
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.MicNoiseEnable, CHkBxNoiseReduction);
        }




        /// <summary>
        /// Called from UpdateControls while boolUpdateUI is true, so clearing and reselecting items
        /// here does not trigger SetActivePreset.
        /// </summary>
        private void InitializeVoiceFXPreset()
        {
            // The selection is cleared before the items are removed, so no stale index points past
            // the emptied list.
            this.CmbBxVoiceFX.SelectedIndex = -1;
            this.CmbBxVoiceFX.Items.Clear();

            List<stEnumPresetData> plstPresetData;
            plstPresetData = new List<stEnumPresetData>();
            if (malCtr.GetPresetList(MalcolmControlID.MicVoiceFXEnumPreset, plstPresetData))
            {
                for (int i = 0; i < plstPresetData.Count; i++)
                {
                    this.CmbBxVoiceFX.Items.Add(Util.ConvertToUnicodeString(plstPresetData[i].presetInfo.presetName));
                }
            }
            else
            {
                // Make it to be able to test Middle GUI
                if (MalcolmUtil.IsInternalTest())
                    this.CmbBxVoiceFX.Items.Add("Preset 1");
            }
            uint lID;
            // Preset IDs are one-based, so ID 3 selects index 2, and ID 0 gives -1, meaning no
            // selection.
            if (malCtr.GetActivePreset(MalcolmControlID.MicVoiceFXActivePreset, out lID))
                this.CmbBxVoiceFX.SelectedIndex = (int)lID - 1;
        }

        private void CmbBxVoiceFX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (boolUpdateUI)
                return;

            // This is the reverse of the one-based mapping: index 2 sends ID 3. An index of -1
            // wraps to 0 under C#'s default unchecked arithmetic.
            uint lID = (uint)this.CmbBxVoiceFX.SelectedIndex;
            malCtr.SetActivePreset(MalcolmControlID.MicVoiceFXActivePreset, lID + 1);
        }

        private void CHkBxNoiseReduction_Click(object sender, RoutedEventArgs e)
        {
            // Comparing with true turns an unchecked or indeterminate (null) state into false.
            this.malCtr.SetParamBool(MalcolmControlID.MicNoiseEnable, this.CHkBxNoiseReduction.IsChecked == true);
        }

        private void ChkBxSmartVol_Click(object sender, RoutedEventArgs e)
        {
            this.malCtr.SetParamBool(MalcolmControlID.MicSmrtVolEnable, this.ChkBxSmartVol.IsChecked == true);
        }

        /// <summary>
        /// ValueChanged also fires when UpdateMicSmartVolume sets Value in code, hence the guard.
        /// </summary>
        private void CTSliderSmartVol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (boolUpdateUI)
                return;
            this.malCtr.SetParamDouble(MalcolmControlID.MicSmrtVolValue, this.CTSliderSmartVol.Value);
        }

        private void ChkBxVoiceFX_Click(object sender, RoutedEventArgs e)
        {
            this.malCtr.SetParamBool(MalcolmControlID.MicVoiceFXEnable, this.cboxMnMicVoiceFX.IsChecked == true);
        }

    }
}   
