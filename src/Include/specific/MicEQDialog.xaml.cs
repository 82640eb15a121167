/*
 * Shows a modal window for editing the eight equalizer bands and the presets of one of two
 * microphones through a MalcolmControl. ShowDialogWith stores the control and the microphone,
 * subscribes to the caller's change delegate, fills the sliders and the preset combo box from the
 * control's current values, then blocks in ShowDialog and unsubscribes when the window closes.
 * User edits flow the other way: slider moves, preset selection, save and delete each pick the
 * Mic1 or Mic2 control ID from MicID and call into MalCtrl. The bUpdateUI flag is raised around
 * programmatic refreshes so the UI handlers do not write refreshed values back to the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MicEQDialog.xaml
    /// </summary>
    public partial class MicEQDialog : Window
    {
        /// <summary>
        /// Raised while the code itself sets slider values or repopulates the combo box;
        /// cboxMicEQ_SelectionChanged and sldrMicEQ_ValueChanged return early while it is true, so
        /// a refresh is not echoed back to MalCtrl as a user edit.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Null until ShowDialogWith assigns it, so the window must be shown through ShowDialogWith
        /// rather than plain ShowDialog, or the handlers and refresh methods would dereference
        /// null.
        /// </summary>
        private MalcolmControl MalCtrl;
        /// <summary>
        /// Selects which set of control IDs the shared sliders and combo box are bound to; a value
        /// other than Mic1 or Mic2 makes every branch below do nothing.
        /// </summary>
        private MicrophoneID MicID;

        public MicEQDialog()
        {
            InitializeComponent();
        }

        // Call instead of ShowDialog on this Window (MicEQDlg)
        public bool ShowDialogWith(MalcolmControl AMalCtrl, MicrophoneID AMicID,
                                   ref MalcolmControlValueChangedNotify OnMeltazoControlValueChanged)
        {
            // The delegate is taken by ref so that += and -= change the caller's own delegate
            // variable rather than a local copy.
            MalCtrl = AMalCtrl;
            MicID = AMicID;

            // Register for MalcolmControl changes
            OnMeltazoControlValueChanged +=
                new MalcolmControlValueChangedNotify(HandleMeltazoControlValueChanged);

            // Set dialog title based on mic
            if (MicID == MicrophoneID.Mic1)
            {
                // If MicID is neither Mic1 nor Mic2 the title keeps whatever the XAML set.
                Title = MalcolmUtil.GetResourceString("resStrMic1");
            }
            else if (MicID == MicrophoneID.Mic2)
            {
                Title = MalcolmUtil.GetResourceString("resStrMic2");
            }

            // Set-up runs before the values are loaded so each slider is prepared for its control
            // ID before UpdateMicEQ assigns a position to it.
            InitializeMicEQ();
            UpdateMicEQ();

            // Wait until MicEQDlg is finished and then return
            ShowDialog();

            // Unregister for MalcolmControl changes
            OnMeltazoControlValueChanged -=
                new MalcolmControlValueChangedNotify(HandleMeltazoControlValueChanged);

            // The result is true on every path; callers cannot learn from it how the window was
            // closed.
            return true;
        }

        // Notification of MalcolmControl changes
        private void HandleMeltazoControlValueChanged(MalcolmControlID AID)
        {
            // Any change notification, whatever its ID, refreshes the whole combo box and all
            // eight sliders through UpdateFeature.
            UpdateFeature(AID);
        }

        // Called to update individual MalcolmControl changes (see HandleMeltazoControlValueChanged)
        public void UpdateFeature(MalcolmControlID AID)
        {
            // The AID argument is not read; the flag brackets a full refresh identical to
            // UpdateMicEQ.
            bUpdateUI = true;
            UpdateMicEQComboBox();
            UpdateMicEQBands();
            bUpdateUI = false;
        }

        // Set initial values for Mic EQ
        private void InitializeMicEQ()
        {
            // Guarded like the updates, since initializing a slider may move its value and raise
            // ValueChanged.
            bUpdateUI = true;
            InitializeMicEQComboBox();
            InitializeMicEQBands();
            bUpdateUI = false;
        }

        // Master update of Mic EQ
        private void UpdateMicEQ()
        {
            bUpdateUI = true;
            UpdateMicEQComboBox();
            UpdateMicEQBands();
            bUpdateUI = false;
        }

        // Initialize, but don't update Mic EQ combobox
        // Stub here. Preset names are updated only in UpdateMicEQComboBox()
        private void InitializeMicEQComboBox()
        {
        }

        // Initialize, but don't update Mic EQ bands
        private void InitializeMicEQBands()
        {
            // Macpro
            if (MicID == MicrophoneID.Mic1)
            {
                // The same eight slider controls serve both microphones; only the control IDs
                // differ between the Mic1 and Mic2 branches.
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand1, sldrMicEQ1);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand2, sldrMicEQ2);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand3, sldrMicEQ3);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand4, sldrMicEQ4);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand5, sldrMicEQ5);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand6, sldrMicEQ6);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand7, sldrMicEQ7);
                MalcolmUtil.InitializeSlider(MalcolmControlID.MicEQBand8, sldrMicEQ8);
            }

            // Mac2
            if (MicID == MicrophoneID.Mic2)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand1, sldrMicEQ1);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand2, sldrMicEQ2);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand3, sldrMicEQ3);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand4, sldrMicEQ4);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand5, sldrMicEQ5);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand6, sldrMicEQ6);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand7, sldrMicEQ7);
                MalcolmUtil.InitializeSlider(MalcolmControlID.Mic2EQBand8, sldrMicEQ8);
            }
        }

        // Update Mic EQ combobox
        private void UpdateMicEQComboBox()
        {
            // Macpro (mic 1)
            if (MicID == MicrophoneID.Mic1)
            {
                // The active preset is only looked up after the preset list has been filled
                // successfully; on failure the combo box is left as the helper leaves it.
                if (MalcolmUtil.InitializeMicEQPresetComboBox(cboxMicEQ,
                                                              MalcolmControlID.MicEQEnumPreset))
                {
                    MalcolmUtil.GetCurrentMicEQPreset(cboxMicEQ,
                                                      MalcolmControlID.MicEQActivePreset);
                }
            }
            // Mac2 (mic 2)
            else if (MicID == MicrophoneID.Mic2)
            {
                if (MalcolmUtil.InitializeMicEQPresetComboBox(cboxMicEQ,
                                                              MalcolmControlID.Mic2EQEnumPreset))
                {
                    MalcolmUtil.GetCurrentMicEQPreset(cboxMicEQ,
                                                      MalcolmControlID.Mic2EQActivePreset);
                }
            }
        }

        // Update UI (slider positions) for EQ bands
        private void UpdateMicEQBands()
        {
            double temp;

            // Macpro
            if (MicID == MicrophoneID.Mic1)
            {
                // GetParamDouble reports success through its return value; when it fails, the
                // slider keeps its previous position instead of taking the default in temp.
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand1, out temp))
                    sldrMicEQ1.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand2, out temp))
                    sldrMicEQ2.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand3, out temp))
                    sldrMicEQ3.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand4, out temp))
                    sldrMicEQ4.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand5, out temp))
                    sldrMicEQ5.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand6, out temp))
                    sldrMicEQ6.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand7, out temp))
                    sldrMicEQ7.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.MicEQBand8, out temp))
                    sldrMicEQ8.Value = temp;
            }

            // Mac2
            else if (MicID == MicrophoneID.Mic2)
            {
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand1, out temp))
                    sldrMicEQ1.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand2, out temp))
                    sldrMicEQ2.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand3, out temp))
                    sldrMicEQ3.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand4, out temp))
                    sldrMicEQ4.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand5, out temp))
                    sldrMicEQ5.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand6, out temp))
                    sldrMicEQ6.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand7, out temp))
                    sldrMicEQ7.Value = temp;
                if (MalCtrl.GetParamDouble(MalcolmControlID.Mic2EQBand8, out temp))
                    sldrMicEQ8.Value = temp;
            }
        }

        // Preset selection changed by user
        private void cboxMicEQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that the code causes while refreshing the list.
            if (bUpdateUI)
            {
                return;
            }

            MalcolmControlID MalID;

            // Macpro (mic 1)
            if (MicID == MicrophoneID.Mic1)
            {
                MalID = MalcolmControlID.MicEQActivePreset;
            }
            // Mac2 (mic 2)
            else if (MicID == MicrophoneID.Mic2)
            {
                MalID = MalcolmControlID.Mic2EQActivePreset;
            }
            // Else error
            else
            {
                return;
            }

            // Any failure here is swallowed by the catch: a sender that is not a ComboBox, a null
            // SelectedItem after the list is cleared, or a Tag that is not a boxed int each throw
            // inside the try and leave the active preset unchanged.
            ComboBox comboBox = sender as ComboBox;
            try
            {
                ComboBoxItem comboBoxItem = (ComboBoxItem)comboBox.SelectedItem;
                // The preset index comes from the item's Tag, not from SelectedIndex, so list
                // order need not match the control's preset numbering.
                int nPresetIndex = (int)comboBoxItem.Tag;

                MalCtrl.SetActivePreset(MalID, (uint)nPresetIndex);
            }
            catch
            {
            }
        }

        // Delete selected preset
        private void btnMicEQDelete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so there is no preset to delete.
            if (cboxMicEQ.SelectedIndex < 0)
            {
                return;
            }

            try
            {
                ComboBoxItem comboBoxItem =
                    (ComboBoxItem)cboxMicEQ.SelectedItem;
                // Content and Tag are cast directly; an item whose Content is not a string or
                // whose Tag is not an int throws and is absorbed by the empty catch, so nothing is
                // deleted.
                string sPresetName = (string)comboBoxItem.Content;
                int nPresetIndex = (int)comboBoxItem.Tag;

                // The confirmation text is produced by formatting the resource string with the
                // preset name; only a Yes answer continues to the removal.
                if (MessageBox.Show(
                        string.Format(MalcolmUtil.GetResourceString("resStrAreYouSure"),
                                      sPresetName), App.AppTitle, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    // The combo box is repopulated only when RemovePreset reports success. This
                    // refresh runs without the bUpdateUI guard, so any SelectionChanged it raises
                    // is handled as a user choice.
                    if (DeleteMicEQPresetIndex(nPresetIndex))
                    {
                        UpdateMicEQComboBox();
                    }
                }
            }
            catch
            {
            }
        }

        // Delete microphone EQ preset
        private bool DeleteMicEQPresetIndex(int AIndex)
        {
            // Maps MicID to that microphone's remove-preset control ID; any other MicID yields
            // false without calling MalCtrl.
            MalcolmControlID MalID;

            // Macpro (mic 1)
            if (MicID == MicrophoneID.Mic1)
            {
                MalID = MalcolmControlID.MicEQRemovePreset;
            }
            // Mac2 (mic 2)
            else if (MicID == MicrophoneID.Mic2)
            {
                MalID = MalcolmControlID.Mic2EQRemovePreset;
            }
            // Else error
            else
            {
                return false;
            }

            return MalCtrl.RemovePreset(MalID, AIndex);
        }

        // Save Microphone EQ preset
        private void btnMicEQSave_Click(object sender, RoutedEventArgs e)
        {
            MalcolmControlID MalID;

            // Macpro (mic 1)
            if (MicID == MicrophoneID.Mic1)
            {
                MalID = MalcolmControlID.MicEQSavePreset;
            }
            // Mac2 (mic 2)
            else if (MicID == MicrophoneID.Mic2)
            {
                MalID = MalcolmControlID.Mic2EQSavePreset;
            }
            // Else error
            else
            {
                return;
            }

            // Starts empty and is passed by ref, so it holds the entered name only after
            // GetPresetSaveName returns.
            string sPresetName = "";
            // Gets the top-left corner of the band grid in the main window's coordinates, as the
            // starting point for placing the save dialog.
            Point Point = gridMicEQBars.TranslatePoint(new Point(0.0, 0.0),
                                                       Application.Current.MainWindow);

            // Adds the window position to get screen coordinates, then centres the dialog over the
            // grid. Example: grid at X 40 in a window whose Left is 200, grid width 500, dialog
            // width 300 gives 40 + 200 + (500 - 300) / 2 = 340.
            Point.X = Point.X + Application.Current.MainWindow.Left +
                      (gridMicEQBars.ActualWidth -
                       MalcolmUtil.GetResourceDouble("SavePresetDialogWidth")) / 2.0;
            // Same centring vertically: grid at Y 100, window Top 50, grid height 200, dialog
            // height 120 gives 100 + 50 + (200 - 120) / 2 = 190.
            Point.Y = Point.Y + Application.Current.MainWindow.Top +
                      (gridMicEQBars.ActualHeight -
                       MalcolmUtil.GetResourceDouble("SavePresetDialogHeight")) / 2.0;

            // The name is limited to MaxPresetChars and checked against InvalidNameChars by the
            // helper; the preset is saved only when it returns true. The combo box is not
            // repopulated here.
            if (MalcolmUtil.GetPresetSaveName(Point.X, Point.Y,
                                              MalcolmControl.MaxPresetChars,
                                              MalcolmUtil.InvalidNameChars, ref sPresetName))
            {
                MalCtrl.SavePreset(MalID, sPresetName);
            }
        }

        // Microphone EQ slider value changed by user
        private void sldrMicEQ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Programmatic slider moves during a refresh must not be written back, or each refresh
            // would resend every band value to MalCtrl.
            if (bUpdateUI)
            {
                return;
            }

            // Macpro (mic 1)
            if (MicID == MicrophoneID.Mic1)
            {
                // The band is identified by comparing sender with each slider by reference; a
                // sender matching none of the eight sliders sends nothing.
                if (sender == sldrMicEQ1)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand1, sldrMicEQ1.Value);
                else if (sender == sldrMicEQ2)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand2, sldrMicEQ2.Value);
                else if (sender == sldrMicEQ3)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand3, sldrMicEQ3.Value);
                else if (sender == sldrMicEQ4)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand4, sldrMicEQ4.Value);
                else if (sender == sldrMicEQ5)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand5, sldrMicEQ5.Value);
                else if (sender == sldrMicEQ6)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand6, sldrMicEQ6.Value);
                else if (sender == sldrMicEQ7)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand7, sldrMicEQ7.Value);
                else if (sender == sldrMicEQ8)
                    MalCtrl.SetParamDouble(MalcolmControlID.MicEQBand8, sldrMicEQ8.Value);
            }

            // Mac2 (mic 2)
            else if (MicID == MicrophoneID.Mic2)
            {
                // Same mapping as the Mic1 branch, but writing the Mic2 band IDs, so the dialog's
                // MicID decides which microphone a slider edits.
                if (sender == sldrMicEQ1)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand1, sldrMicEQ1.Value);
                else if (sender == sldrMicEQ2)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand2, sldrMicEQ2.Value);
                else if (sender == sldrMicEQ3)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand3, sldrMicEQ3.Value);
                else if (sender == sldrMicEQ4)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand4, sldrMicEQ4.Value);
                else if (sender == sldrMicEQ5)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand5, sldrMicEQ5.Value);
                else if (sender == sldrMicEQ6)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand6, sldrMicEQ6.Value);
                else if (sender == sldrMicEQ7)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand7, sldrMicEQ7.Value);
                else if (sender == sldrMicEQ8)
                    MalCtrl.SetParamDouble(MalcolmControlID.Mic2EQBand8, sldrMicEQ8.Value);
            }
        }
    }
}
