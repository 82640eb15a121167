/*
 * Modal dialog for editing the two hotkeys, ScoutModeOn and ScoutModeOff, of one endpoint.
 * UpdateHotKey stores the endpoint ID and then calls RefreshHotKeyList, which loads the rows from
 * HotKeyMgr into HotKeyObjectList, the collection the list view binds to. Keystrokes in a row's
 * text box are written straight into that row's HotKeyObject. Each change raises a HotKeySequence
 * change so the binding redraws. Save hands the complete pairs back to HotKeyMgr and reports any
 * key that failed to register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for HotKeyDialog.xaml
    /// </summary>
    public partial class HotKeyDialog : Window
    {
        /// <summary>
        /// Holds one HotKeyObject per task row; each row's Index is its position here, and the text
        /// box handlers read that position from the box's Tag.
        /// </summary>
        ObservableCollection<HotKeyObject> HotKeyObjectList;
        /// <summary>
        /// Set by UpdateHotKey before the first refresh, because RefreshHotKeyList builds default
        /// rows from this field rather than from its parameter.
        /// </summary>
        string HotKeyEndpointID;
        public HotKeyDialog()
        {
            InitializeComponent();

            HotKeyObjectList = new ObservableCollection<HotKeyObject> ();
            // The list view binds to this one collection instance, so later refreshes clear and
            // refill it rather than replace it.
            lvHotKeyList.DataContext = HotKeyObjectList;

            tboxHotKeyNote2.Text = String.Format(MalcolmUtil.GetResourceString("resStrHotKeyNote2"), MalcolmUtil.GetMenuTextRunAtStartup());
        }

        #region Public methods
        /// <summary>
        /// Returns true only when the dialog closed with DialogResult true, which only a successful
        /// save sets; Cancel or closing the window gives false.
        /// </summary>
        public bool UpdateHotKey(string AEndpointID)
        {
            HotKeyEndpointID = AEndpointID;
            RefreshHotKeyList(AEndpointID);

            if (ShowDialog() == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Linear search for the first entry with the given task; -1 when absent.
        /// </summary>
        int GetHotKeyListIndex(HotKeyTask ATaskID, List<HotKeyInfo> AList)
        {
            for (int i = 0; i < AList.Count; i++)
            {
                if (AList[i].TaskID == ATaskID)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Always leaves exactly two rows, ScoutModeOn at index 0 and ScoutModeOff at index 1,
        /// whatever the manager returns.
        /// </summary>
        public void RefreshHotKeyList(string AEndpointID)
        {
            int i;

            HotKeyObjectList.Clear();

            List<HotKeyInfo> hkList = new List<HotKeyInfo>();
            HotKeyMgr.GetHotKeyList(AEndpointID, hkList);

            bool bListAMD = false;
            bool bListAAD = false;

            i = GetHotKeyListIndex(HotKeyTask.ScoutModeOn, hkList);
            if (i >= 0)
            {
                bListAMD = true;
                // Copies the manager's fields into a new HotKeyInfo, so edits in the dialog change
                // this copy and not the object in hkList.
                HotKeyObjectList.Add(new HotKeyObject(HotKeyObjectList.Count, new HotKeyInfo { TaskID = hkList[i].TaskID, IsEnabled = hkList[i].IsEnabled, ModifierKey = hkList[i].ModifierKey, InputKey = hkList[i].InputKey, IsRegistered = hkList[i].IsRegistered, EndpointID = hkList[i].EndpointID }));
            }
            else
                HotKeyObjectList.Add(new HotKeyObject(HotKeyObjectList.Count, new HotKeyInfo { TaskID = HotKeyTask.ScoutModeOn, IsEnabled = true, IsRegistered = (uint)MalcolmLegacy.S_FALSE, EndpointID = HotKeyEndpointID }));

            i = GetHotKeyListIndex(HotKeyTask.ScoutModeOff, hkList);
            if (i >= 0)
            {
                bListAAD = true;
                HotKeyObjectList.Add(new HotKeyObject(HotKeyObjectList.Count, new HotKeyInfo { TaskID = hkList[i].TaskID, IsEnabled = hkList[i].IsEnabled, ModifierKey = hkList[i].ModifierKey, InputKey = hkList[i].InputKey, IsRegistered = hkList[i].IsRegistered, EndpointID = hkList[i].EndpointID }));
            }
            else
                HotKeyObjectList.Add(new HotKeyObject(HotKeyObjectList.Count, new HotKeyInfo { TaskID = HotKeyTask.ScoutModeOff, IsEnabled = true, IsRegistered = (uint)MalcolmLegacy.S_FALSE, EndpointID = HotKeyEndpointID }));

            // The checkbox is ticked only if at least one task came from the manager and no row is
            // disabled. For example, if only ScoutModeOn is stored and enabled, the default
            // ScoutModeOff row is enabled too, so the box is ticked.
            bool b = bListAMD ? true : bListAAD;
            if (b)
            {
                for (i = 0; i < HotKeyObjectList.Count; i++)
                {
                    if (!HotKeyObjectList[i].HotKeyEnabled)
                    {
                        b = false;
                        break;
                    }
                }
            }
            ckboxHotKeyEnable.IsChecked = b;
        }

        /// <summary>
        /// Returns true when the hotkeys were applied without a registration failure. A false
        /// result makes the Save handler reload the rows.
        /// </summary>
        bool CheckHotKeyList()
        {
            // Make list
            List<HotKeyInfo> hkList = new List<HotKeyInfo>();
            for (int i = 0; i < HotKeyObjectList.Count; i++)
            {
                // Only complete pairs are sent. A row with a zero modifier or zero key is left
                // out, and the checkbox state sets IsEnabled for every entry sent.
                if ((HotKeyObjectList[i].HotKeyModifierKey != 0) && (HotKeyObjectList[i].HotKeyInputKey != 0))
                    hkList.Add(new HotKeyInfo { EndpointID = HotKeyEndpointID, IsEnabled = (ckboxHotKeyEnable.IsChecked == true) ? true : false, ModifierKey = HotKeyObjectList[i].HotKeyModifierKey, InputKey = HotKeyObjectList[i].HotKeyInputKey, TaskID = HotKeyObjectList[i].HotKeyTastID });
            }
            if (hkList.Count > 0)
            {
                if (HotKeyMgr.SetHotKeyList(HotKeyEndpointID, hkList))
                {
                    int failNum = 0;
                    string failstr = "";
                    // After SetHotKeyList succeeds, each entry's IsRegistered is read back; any
                    // value other than S_OK or S_FALSE counts as a failure.
                    for (int i = 0; i < hkList.Count; i++)
                        if ((hkList[i].IsRegistered != MalConst.S_OK) && (hkList[i].IsRegistered != MalConst.S_FALSE))
                        {
                            failNum++;
                            failstr = failstr + hkList[i].KeySequence + ", ";
                        }
                    if (failNum > 0)
                    {
                        if (failNum == 1)
                        {
                            // Strips the trailing ", " left by the loop; failures A and B give "A,
                            // B, ", which becomes "A, B".
                            failstr = failstr.Remove(failstr.Length - 2);
                            MessageBox.Show(String.Format(MalcolmUtil.GetResourceString("resStrErrHotKeyFailed"), failstr), App.AppTitle);
                        }
                        else
                        {
                            failstr = failstr.Remove(failstr.Length - 2);
                            MessageBox.Show(String.Format(MalcolmUtil.GetResourceString("resStrErrMoreHotKeyFailed"), failstr), App.AppTitle);
                        }
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            else
                return HotKeyMgr.UnbindAllHotKey(HotKeyEndpointID);
        }

        #endregion


        #region Event handlers


        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks are skipped; only a single press starts the drag, while the left
            // button is still down as DragMove needs.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
        }



        void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnHotKeySave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // On failure the rows are reloaded from the manager, dropping the unsaved edits, and
            // the dialog stays open.
            if (CheckHotKeyList())
                this.DialogResult = true;
            else
                RefreshHotKeyList(HotKeyEndpointID);
        }

        private void btnHotKeyCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Records the pressed combination instead of typing it: every key except a plain Tab is
        /// marked handled, so Tab still moves focus.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            if ((Keyboard.Modifiers == 0) && (e.Key == Key.Tab))
                return;

            e.Handled = true;
            // With Alt held, WPF reports Key.System and the real key is in SystemKey.
            Key rKey = (e.Key == Key.System ? e.SystemKey : e.Key);
            // Modifier bits: Control is 2, Shift 4 and Alt 1, so Ctrl+Shift gives 6. The Windows
            // key adds no bit.
            uint m = 0;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                m |= 2u;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                m |= 4u;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
            {
                m |= 1u;
            }

            try
            {
                // The Tag must hold the row index as an int. Any other Tag makes the cast throw,
                // and the empty catch ignores the key press.
                int i = (int)(sender as TextBox).Tag;
                if ((i >= 0) && (i < HotKeyObjectList.Count))
                {
                    HotKeyObjectList[i].HotKeyModifierKey = m;
                    // A lone modifier key stores input key 0, so while only Ctrl is held the row
                    // has a modifier but no key until a real key follows.
                    if (!((rKey == Key.LeftShift) || (rKey == Key.RightShift) || (rKey == Key.LeftCtrl) || (rKey == Key.RightCtrl) || (rKey == Key.LeftAlt) || (rKey == Key.RightAlt) || (rKey == Key.LWin) || (rKey == Key.RWin)))
                        HotKeyObjectList[i].HotKeyInputKey = (uint)rKey;
                    else
                        HotKeyObjectList[i].HotKeyInputKey = 0;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// On key release the row is normalised, so a combination left incomplete when the keys
        /// come up is cleared.
        /// </summary>
        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            e.Handled = true;

            try
            {
                int i = (int)(sender as TextBox).Tag;
                UpdateHotKeyObject(i);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaving the box also normalises the row, catching a combination that was never released
        /// inside it.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            try
            {
                int i = (int)(sender as TextBox).Tag;
                UpdateHotKeyObject(i);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the pair all or nothing: a key without a modifier (F5 alone) clears the key, and a
        /// modifier without a key clears the modifier. Either way both end as zero.
        /// </summary>
        private void UpdateHotKeyObject(int AIndex)
        {
            if ((AIndex >= 0) && (AIndex < HotKeyObjectList.Count))
            {
                if (HotKeyObjectList[AIndex].HotKeyModifierKey == 0)
                    HotKeyObjectList[AIndex].HotKeyInputKey = 0;

                if (HotKeyObjectList[AIndex].HotKeyInputKey == 0)
                    HotKeyObjectList[AIndex].HotKeyModifierKey = 0;
            }
        }

        private void btnHotKeyUnbindAll_Click(object sender, RoutedEventArgs e)
        {
            // Unbinding takes effect at once, before Save, and its result is ignored; the reload
            // then shows default rows for the removed tasks.
            if (MessageBox.Show(MalcolmUtil.GetResourceString("resStrConfirmClearHotKeys"), App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                HotKeyMgr.UnbindAllHotKey(HotKeyEndpointID);
                RefreshHotKeyList(HotKeyEndpointID);
            }
        }
    }

    /// <summary>
    /// Bindable row wrapping one HotKeyInfo; every displayed value is read live from that object.
    /// </summary>
    public class HotKeyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Set from the collection count when the row is added, so it equals the row's position in
        /// HotKeyObjectList.
        /// </summary>
        int _Index;
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        HotKeyInfo hkInfo;
        
        public HotKeyObject(int AIndex, HotKeyInfo AHotKeyInfo)
        {
            this.Index = AIndex;
            this.hkInfo = AHotKeyInfo;
        }

        public HotKeyTask HotKeyTastID
        {
            get
            {
                return hkInfo.TaskID;
            }
        }

        public bool HotKeyEnabled
        {
            get
            {
                return hkInfo.IsEnabled;
            }
        }

        public string HotKeyTaskName
        {
            get
            {
                return hkInfo.TaskName;
            }
        }

        public string HotKeySequence
        {
            get
            {
                return hkInfo.KeySequence;
            }
            set
            {
            }
        }

        public uint HotKeyModifierKey
        {
            get
            {
                return hkInfo.ModifierKey;
            }
            set
            {
                hkInfo.ModifierKey = value;
                // HotKeySequence is derived from the key fields, so changing either one raises a
                // change for HotKeySequence to make the bound text refresh.
                OnPropertyChanged("HotKeySequence");
            }
        }

        public uint HotKeyInputKey
        {
            get
            {
                return hkInfo.InputKey;
            }
            set
            {
                hkInfo.InputKey = value;
                OnPropertyChanged("HotKeySequence");
            }
        }

        /// <summary>
        /// Black for S_OK or S_FALSE; any other registration result is drawn in the alert colour,
        /// marking a hotkey that failed to register.
        /// </summary>
        public SolidColorBrush HotKeyFontBrush
        {
            get
            {
                if ((hkInfo.IsRegistered == MalConst.S_OK) || (hkInfo.IsRegistered == MalConst.S_FALSE))
                return System.Windows.Media.Brushes.Black;
            else
                return MalcolmUtil.GetAlertTextColor();

            }
        }

    }
}
