/*
 * Shows the scout mode toggle and the scout hot keys for the current playback endpoint. Setup
 * waits until the page's Loaded handler runs or ResetPage(true) is called, and bFirstLaunch
 * records which has happened. Until then, UpdateFeature drops refresh requests. Once set up, the
 * toggle writes its state to the MalcolmControl, and outside requests re-read that value into the
 * checkbox. A hot key status event re-reads the hot key list, but only when it names the current
 * playback endpoint.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ScoutModePage.xaml
    /// </summary>
    public partial class ScoutModePage : MalcolmPage
    {
        private MalcolmControl MalCtrl;
        /// <summary>
        /// True while the page still needs setup. It is cleared just before InitializePage runs,
        /// and while it is true UpdateFeature only logs.
        /// </summary>
        bool bFirstLaunch = true;

        public ScoutModePage(MalcolmControl ACtrl)
        {
            InitializeComponent();
            MalCtrl = ACtrl;
           
            // The callback checks the endpoint, so events raised for other devices cause no
            // relabeling.
            HotKeyMgr.HotKeyStatusChanged += new HotKeyStatusChangedEventHandle(OnHotKeytatusChangeCallback);
            tboxScoutTitle.Text = tboxScoutTitle.Text.ToUpper();
        }

        /// <summary>
        /// Passing false re-arms bFirstLaunch, so setup runs again on the next Loaded event.
        /// Passing true sets the page up at once.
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
            // ScoutModeOnOff is the only control this page reacts to; every other ID returns here.
            if (AID != MalcolmControlID.ScoutModeOnOff)
                return;

            if (bFirstLaunch)
            {
               Util.PrintDebug("ScoutModePage: Do not need to update");
            }
            else
            {
                switch(AID)
                {
                    case MalcolmControlID.ScoutModeOnOff:
                        UpdateScoutMode();
                        break;
                }
            }
}

        /// <summary>
        /// Validation runs before the values are read into the controls; UpdateControls then
        /// refreshes both the toggle and the hot key labels.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
        }

        private void InitializeControls()
        {
            InitializeScoutMode();
        }

        private void UpdateControls()
        {
            UpdateScoutMode();
            UpdateScoutHotKey();
        }

        private void ScoutModePg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        private void InitializeScoutMode()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.ScoutModeOnOff, gridScoutCtrls);
        }

        private void UpdateScoutMode()
        {
            // Leaves the checkbox untouched while the control grid is not visible.
            if (gridScoutCtrls.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateToggleButtonValue(MalcolmControlID.ScoutModeOnOff, ckboxScoutMode);
            }
        }

        /// <summary>
        /// Returns whether the dialog reports a change. Any exception while setting up or showing
        /// the dialog is swallowed and yields false. The click handler ignores the result and
        /// relies on the status-change event to refresh the labels.
        /// </summary>
        private bool ConfigureScoutHotKey()
        {
            bool bConfigured = false;

            HotKeyDialog dialog = new HotKeyDialog();
            try
            {
                dialog.Owner = Application.Current.MainWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                bConfigured = dialog.UpdateHotKey(MalCtrl.GetCurrentPlaybackEndpointID());
            }
            catch
            {
                // Do nothing
            }

            return bConfigured;
        }

        /// <summary>
        /// Maps a registration result to a brush: S_OK gives the normal font brush, S_FALSE gives
        /// the disabled font brush, and any other code gives the alert color.
        /// </summary>
        public static SolidColorBrush GetHotKeyTextColor(uint ARegistered)
        {
            if (ARegistered == MalConst.S_OK)
                return MalcolmUtil.GetResourceSolidColorBrush("MainFontBrush");
            else if(ARegistered == MalConst.S_FALSE)
                return MalcolmUtil.GetResourceSolidColorBrush("MainFontDisableBrush");
            else
                return MalcolmUtil.GetAlertTextColor();
        }

        private void UpdateScoutHotKey()
        {
            // Clears both labels first so keys that are no longer listed disappear. If the list
            // call fails, both stay empty.
            lblScoutEnableKey.Content = "";
            lblScoutDisableKey.Content = "";

            List<HotKeyInfo> aHotKeyList = new List<HotKeyInfo>();
            if(HotKeyMgr.GetHotKeyList(MalCtrl.GetCurrentPlaybackEndpointID(), aHotKeyList))
            {
                // If several entries share a task, the last one wins the label and its color.
                for (int i = 0; i < aHotKeyList.Count; i++)
                {
                    if (aHotKeyList[i].TaskID == HotKeyTask.ScoutModeOn)
                    {
                        lblScoutEnableKey.Content = aHotKeyList[i].KeySequence;
                        lblScoutEnableKey.Foreground = GetHotKeyTextColor(aHotKeyList[i].IsRegistered);
                    }
                    else if (aHotKeyList[i].TaskID == HotKeyTask.ScoutModeOff)
                    {
                        lblScoutDisableKey.Content = aHotKeyList[i].KeySequence;
                        lblScoutDisableKey.Foreground = GetHotKeyTextColor(aHotKeyList[i].IsRegistered);
                    }
                }

            }

            // The hot key area is collapsed only when neither an enable key nor a disable key was
            // found.
            if ((string)lblScoutEnableKey.Content == "" && (string)lblScoutDisableKey.Content == "")
            {
                gridHotKeyList.Visibility = Visibility.Collapsed;
            }
            else
                gridHotKeyList.Visibility = Visibility.Visible;
        }


        private void ckboxScoutMode_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as off.
            MalCtrl.SetParamBool(MalcolmControlID.ScoutModeOnOff, ckboxScoutMode.IsChecked == true);
        }

        private void btnScoutChangeHotKey_Click(object sender, RoutedEventArgs e)
        {
            ConfigureScoutHotKey();
        }

        private void OnHotKeytatusChangeCallback(string AEndpointID)
        {
            if (AEndpointID == MalCtrl.GetCurrentPlaybackEndpointID())
                UpdateScoutHotKey();
        }
    }
}
