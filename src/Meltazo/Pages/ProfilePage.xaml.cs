/*
 * Shows the saved sound profiles from MalcolmProfile in a list box and lets the user switch, save,
 * delete, import, export, pick an avatar and create a desktop shortcut for the active profile.
 * Each profile becomes a ProfileInfo item holding its name, avatar image and text colors. The
 * manager's profile index is one-based and the list box index is zero-based, so every call between
 * them adds or subtracts one, and index 0 (list box -1) means no listed profile is active. Status
 * events from the manager either move the selection or rebuild the list. The bUpdateUI flag marks
 * those code-driven selection changes so they are not sent back to the manager as user choices.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Meltazo
{   
    public partial class ProfilePage : MalcolmPage
    {
        /// <summary>
        /// One list box entry. Its text colors are always decided by IsFactoryPreset.
        /// </summary>
        public class ProfileInfo
        {
            public string AvtFilename;

            private string         _ProfileName;
            private Image             _AvtImage;
            private Brush          _TextColor;
            private Brush         _SelectedTextColor;
            public string ProfileName
            {
                get { return this._ProfileName;  }
                set { this._ProfileName = value; }
            }
            public Image AvtImage
            {
                get { return this._AvtImage; }
                set { this._AvtImage = value; }
            }
            public Brush TextColor
            {
                get { return this._TextColor; }
                set { this._TextColor = value; }
            }
            public Brush SelectedTextColor
            {
                get { return this._SelectedTextColor; }
                set { this._SelectedTextColor = value; }
            }

            /// <summary>
            /// Set to true for factory presets
            /// </summary>
            private bool _IsFactoryPreset = false;

            /// <summary>
            /// Setting this overwrites both text colors, so any colors assigned earlier are lost;
            /// set it after the other properties.
            /// </summary>
            public bool IsFactoryPreset
            {
                get
                {
                    return this._IsFactoryPreset;
                }
                set
                {
                    this._IsFactoryPreset = value;
                    if (this._IsFactoryPreset)
                    {
                        this._TextColor = MalcolmUtil.GetStandardPresetTextColor();
                        this._SelectedTextColor = MalcolmUtil.GetStandardSelectedPresetTextColor();
                    }
                    else
                    {
                        this._TextColor = MalcolmUtil.GetCustomPresetTextColor();
                        this._SelectedTextColor = MalcolmUtil.GetCustomSelectedPresetTextColor();
                    }
                }
            }

            /// <summary>
            /// Every entry starts with an empty 100 by 100 avatar image and an empty name. The
            /// colors stay null until IsFactoryPreset is set.
            /// </summary>
            public ProfileInfo()
            {
                this._AvtImage = new Image();
                this._AvtImage.Width = 100.0;
                this._AvtImage.Height = 100.0;

                this._ProfileName = "";
            }
        }

        private MalcolmProfile MalProfileMgr;

        public ProfilePage(MalcolmProfile AProfileMgr)
        {
            InitializeComponent();

            this.MalProfileMgr = AProfileMgr;
            // The page listens for manager status changes from the start, including before it is
            // first loaded.
            this.MalProfileMgr.MalcolmProfileStatusChanged += new MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID>(this.OnMeltazoProfileStatusChanged);

            // Under this product setting the list heading is replaced with a different resource
            // string.
            if(ProductInfo.SaveTHXProfileOnly())
                this.lblProfileName.Content = MalcolmUtil.GetResourceString("resStrTHXTruStudioProProfiles");
        }

        /// <summary>
        /// With AUpdateNow true the list is rebuilt at once; otherwise bFirstLaunch defers the
        /// rebuild to the next Loaded event.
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
        /// Runs with bUpdateUI raised, so the selection changes made here enable and disable
        /// buttons but do not call SetProfileIndex again.
        /// </summary>
        private void OnMeltazoProfileStatusChanged(MalcolmProfileStatusID AID)
        {
            this.bUpdateUI = true;

            switch (AID)
            {
                case MalcolmProfileStatusID.ProfileChanged:
                    // Manager index 3 selects the third item (list index 2). Manager index 0 gives
                    // -1, which clears the selection.
                    this.lbProfiles.SelectedIndex = this.MalProfileMgr.GetProfileIndex() - 1;
                    if (this.lbProfiles.SelectedIndex < 0)
                    {
                        // With no listed profile selected, the name comes from the manager instead
                        // of the list.
                        this.lblCurrentProfileName.Content  = this.MalProfileMgr.GetProfileDisplayName();
                    }
                    else
                    {
                        this.lblCurrentProfileName.Content  = (this.lbProfiles.SelectedItem as ProfileInfo).ProfileName;
                    }
                    this.RefreshAvatarImage();
                    break;

                case MalcolmProfileStatusID.ProfileListChanged:
                    this.InitializeProfileList();
                    break;
            }

            this.bUpdateUI = false;
        }

        private bool bUpdateUI  = false;
        private bool bFirstLaunch = true;

        private void ProfilePg_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.bFirstLaunch)
            {
                this.bFirstLaunch = false;
                this.InitializePage();
            }
        }

        private void InitializePage()
        {
            this.InitializeControls();
            this.UpdateControls();
        }
        #region Functions
        private void InitializeControls()
        {
            this.bUpdateUI = true;

            this.InitializeProfileList();

            if (ProductInfo.AllowImportExportProfile())
            {
                this.gridProfileShare.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.gridProfileShare.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (ProductInfo.SupportDesktopShortcut())
            {
                this.gridCreateDesktopShortcut.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.gridCreateDesktopShortcut.Visibility = System.Windows.Visibility.Collapsed;
            }

            this.bUpdateUI = false;
        }

        private void UpdateControls()
        {
        }

        #endregion

        private void InitializeProfileList()
        {
            // The selection is cleared before the items, so the selection handler runs on an empty
            // selection and not on an item that is being removed.
            this.lbProfiles.SelectedIndex = -1;

            this.lbProfiles.Items.Clear();

            // Both buttons stay disabled until the selection handler finds a suitable item.
            this.btnProfileDelete.IsEnabled = false;
            this.btnCreateDesktopShortcut.IsEnabled = false;
    
            List<NorvoniaProfileInfo> ProfileData = this.MalProfileMgr.GetProfileList();
            for (int ii = 0; ii < ProfileData.Count; ii++)
            {
                string imgFile = ProfileData[ii].AvatarFileName;

                ProfileInfo AvatarName = new ProfileInfo();
                AvatarName.ProfileName = ProfileData[ii].DisplayName;

                if (imgFile != null && imgFile != "")
                {
                    try
                    {
                        // BitmapCacheOption.OnLoad reads the whole image while loading, so the
                        // file is not kept open. A path that cannot be read falls back to the
                        // default background image.
                        AvatarName.AvtImage.Source = BitmapFrame.Create(new Uri(imgFile), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                    catch
                    {
                        AvatarName.AvtImage.Source = MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd");
                    }
                }
                else
                {
                    AvatarName.AvtImage.Source = MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd");
                }

                // Standard profile types count as factory presets, which gives them the standard
                // colors and blocks deletion in lbProfiles_SelectionChanged.
                if (ProfileData[ii].ProfileType == NorvoniaProfileType.ProfileTypeStandard)
                {
                    AvatarName.IsFactoryPreset = true;
                }
                else
                {
                    AvatarName.IsFactoryPreset = false;
                }

                this.lbProfiles.Items.Add(AvatarName);
            }

            // The current profile is selected while bUpdateUI is raised by the callers, so this
            // does not switch profiles.
            this.lbProfiles.SelectedIndex = this.MalProfileMgr.GetProfileIndex() - 1;
            if (this.lbProfiles.SelectedIndex < 0)
            {
                this.lblCurrentProfileName.Content = this.MalProfileMgr.GetProfileDisplayName();
            }
            else
            {
                this.lblCurrentProfileName.Content = (this.lbProfiles.SelectedItem as ProfileInfo).ProfileName;
            }

            this.RefreshAvatarImage();

            // Save is enabled only while no listed profile is selected.
            this.btnProfileSave.IsEnabled = this.lbProfiles.SelectedIndex == -1;
        }

        /// <summary>
        /// Loads the manager's avatar path into the large avatar image. An empty path shows the
        /// default image; a path that fails to load leaves the previous image in place.
        /// </summary>
        private void RefreshAvatarImage()
        {
            if (this.MalProfileMgr.Avatar != "")
            {
                try
                {
                    this.imgProfileAvatar.Source = BitmapFrame.Create(new Uri(this.MalProfileMgr.Avatar), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                catch 
                {
                }
            }
            else
                this.imgProfileAvatar.Source = MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd"); 
        }

        /// <summary>
        /// Asks for a name in a dialog placed over the center of the main page area and saves the
        /// current settings under that name when the dialog returns true.
        /// </summary>
        private void btnProfileSave_Click(object sender, RoutedEventArgs e)
        {
            string    sFilename = "";

            // calculate the center of the main window and pass it to the pop up dialog
            double dbDlgLeft= (MalcolmUtil.GetResourceDouble("MainPageWidth") - MalcolmUtil.GetResourceDouble("SavePresetDialogWidth"))/2;
            // Example: a 800 wide page and a 400 wide dialog give a left offset of (800 - 400) / 2
            // = 200.
            double dbDlgtop = (MalcolmUtil.GetResourceDouble("MainPageHeight")- MalcolmUtil.GetResourceDouble("SavePresetDialogHeight"))/2;

            // pop-up
            double dMainWindowLeft  = this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow).X;
                   // Screen position is built by hand: this page's offset inside the main window,
                   // plus the window's Left, plus the centering offset. The top edge is built the
                   // same way below.
                   dMainWindowLeft += Application.Current.MainWindow.Left;
                   dMainWindowLeft += dbDlgLeft;

            double dMainWindowTop  = this.TranslatePoint(new Point(0, 0), Application.Current.MainWindow).Y;
                   dMainWindowTop += Application.Current.MainWindow.Top;
                   dMainWindowTop += dbDlgtop;

            if (MalcolmUtil.GetPresetSaveName(dMainWindowLeft, dMainWindowTop, 0, MalcolmUtil.InvalidNameChars, ref sFilename))
            {
                this.MalProfileMgr.SaveAsProfile(sFilename);
            }
        }

        private void btnProfileDelete_Click(object sender, RoutedEventArgs e)
        {
            // The current profile name is placed into the localized confirmation text. Nothing is
            // deleted unless the user answers Yes.
            if (MessageBox.Show(string.Format(MalcolmUtil.GetResourceString("resStrAreYouSure"), this.lblCurrentProfileName.Content),
                                      App.AppTitle,
                                      MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Converts the zero-based list index to the manager's one-based index; the button
                // is only enabled for a selected non-factory item.
                this.MalProfileMgr.DeleteProfileIndex(this.lbProfiles.SelectedIndex + 1);
            }
        }

        /// <summary>
        /// A chosen file becomes the avatar. If the dialog is cancelled and the stored avatar file
        /// no longer exists, the avatar is cleared so the default image shows.
        /// </summary>
        private void btnProfileAvatar_Click(object sender, RoutedEventArgs e)
        {
            string ANewName = "";

            // show avatar selection dialog
            if (this.GetAvatarFilename(ref ANewName))
            {
                this.MalProfileMgr.Avatar = ANewName;

                this.RefreshAvatarImage();
            }
            else
            {
                if(!System.IO.File.Exists(this.MalProfileMgr.Avatar))
                {
                    this.MalProfileMgr.Avatar = "";
                    this.RefreshAvatarImage();

                }
            }
        }

        /// <summary>
        /// Centers the avatar dialog over the page and returns whatever the dialog reports; any
        /// exception while placing or showing it returns false, and ANewName may be unchanged.
        /// </summary>
        public bool GetAvatarFilename(ref string ANewName)
        {
            bool  bRtn = false;
            AvatarDialog AvatarDlg = new AvatarDialog();

            try
            {
                // calculate the center of the main window and pass it to the pop up dialog
                double dbDlgLeft= (MalcolmUtil.GetResourceDouble("MainPageWidth") - AvatarDlg.Width)/2;
                double dbDlgtop = (MalcolmUtil.GetResourceDouble("MainPageHeight")- AvatarDlg.Height)/2;

                // PointToScreen turns the page-relative centered point into screen coordinates,
                // unlike the manual sum used for the save dialog.
                Point DlgPoint  = this.PointToScreen(new Point(dbDlgLeft,dbDlgtop));

                AvatarDlg.Owner   = Application.Current.MainWindow;
                AvatarDlg.Left    = DlgPoint.X;
                AvatarDlg.Top     = DlgPoint.Y;

                bRtn = AvatarDlg.GetAvatarFilename(ref ANewName);
            }
            catch
            {
            }

            return bRtn;
        }

        #region Import/Export
        private void btnProfileImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Title      = MalcolmUtil.GetResourceString("resStrImport");
            dlg.Filter     = "XML File (.xml)|*.xml";

            // ShowDialog returns a nullable bool, so comparing with true also treats null as
            // cancel. Import and export both go through the manager with the chosen path.
            if (dlg.ShowDialog() == true)
            {
                this.MalProfileMgr.ImportProfile(dlg.FileName);
            }

        }

        private void btnProfileExport_Click(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Title  =  MalcolmUtil.GetResourceString("resStrExport");
            dlg.Filter = "XML File (.xml)|*.xml";

            if (dlg.ShowDialog() == true)
            {
                this.MalProfileMgr.ExportProfile(dlg.FileName);
            }
        }
        #endregion

        #region DesktopShortcut

        /// <summary>
        /// Builds a desktop shortcut for the profile the manager reports as active, not for the
        /// list box selection. Nothing happens when no listed profile is active (index below 0).
        /// </summary>
        private void btnCreateDesktopShortcut_Click( object sender, RoutedEventArgs e )
        {
            Environment.SpecialFolder LinkPath = Environment.SpecialFolder.Desktop;
            string LinkFileName;
            List<NorvoniaProfileInfo> ProfileData;
            int nProfileIndex = this.MalProfileMgr.GetProfileIndex() - 1;
            if( nProfileIndex >= 0 )
            {
                ProfileData = this.MalProfileMgr.GetProfileList();
                string strProfileName = ProfileData[nProfileIndex].DisplayName;
                // Profile name could contain invalid chars for file name, so check it first
                char[] InvalidChars = System.IO.Path.GetInvalidFileNameChars();
                // Each character not allowed in file names becomes '_', e.g. "Movie: Night"
                // becomes "Movie_ Night.LNK".
                foreach( char ch in InvalidChars )
                {
                    strProfileName = strProfileName.Replace( ch, '_' );
                }
                strProfileName += ".LNK";
                LinkFileName = System.IO.Path.Combine( Environment.GetFolderPath( LinkPath ), strProfileName );

                // Create an empty .lnk file for CTSetPrf to fill in
                System.IO.File.Delete( LinkFileName );
                // Any existing file with that name is deleted and replaced with an empty
                // placeholder, which the helper executable then fills in.
                System.IO.File.WriteAllBytes( LinkFileName, new byte[0] );

                // Launch CTSetPrf to do shortcut creation
                string nProfileData = "\"/CreateDesktopShortcut=" + LinkFileName + "\" /ProductID=" + this.MalProfileMgr.GetCurrentHardwareID() + " \"" + ProfileData[nProfileIndex].ProfileFileName + "\"";
                // The helper executable is looked up in the application's base directory.
                string strProductInfoPath = AppDomain.CurrentDomain.BaseDirectory + "\\CTSetPrf.exe";

                //command line properties
                System.Diagnostics.ProcessStartInfo startInfo_CTSetPrf = new System.Diagnostics.ProcessStartInfo(strProductInfoPath);
                startInfo_CTSetPrf.Arguments = nProfileData;
                // UseShellExecute must be false for CreateNoWindow to apply. The process is
                // started without waiting or checking its result.
                startInfo_CTSetPrf.UseShellExecute = false;
                startInfo_CTSetPrf.CreateNoWindow = true;
                startInfo_CTSetPrf.RedirectStandardOutput = false;
                startInfo_CTSetPrf.RedirectStandardInput = false;
                startInfo_CTSetPrf.RedirectStandardError = false;
                startInfo_CTSetPrf.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                System.Diagnostics.Process procCTSetPrf = new System.Diagnostics.Process();
                procCTSetPrf.StartInfo = startInfo_CTSetPrf;
                procCTSetPrf.Start();
            }
        }

        private void btnCreateShortcutInfo_Click( object sender, RoutedEventArgs e )
        {
            InfoPopup ipDialog = new InfoPopup( MalcolmUtil.GetResourceString( "resStrCreateDesktopShortcutInfoTitle" ), MalcolmUtil.GetResourceString( "resStrCreateDesktopShortcutInfoText" ) );
            ipDialog.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Sets the button states from the new selection: Delete needs a non-factory item, Shortcut
        /// needs any item, and Save needs no selection. Then, for user changes only, switches the
        /// active profile.
        /// </summary>
        private void lbProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lbProfiles.SelectedIndex >= 0 && (this.lbProfiles.SelectedItem is ProfileInfo))
            {
                this.btnProfileDelete.IsEnabled = !(this.lbProfiles.SelectedItem as ProfileInfo).IsFactoryPreset;
            }
            else
            {
                this.btnProfileDelete.IsEnabled = false;
            }
            this.btnCreateDesktopShortcut.IsEnabled = ( this.lbProfiles.SelectedItem is ProfileInfo );
            this.btnProfileSave.IsEnabled = this.lbProfiles.SelectedIndex == -1;

            if (!this.bUpdateUI)
            {
                // The profile switch is queued on the dispatcher at Render priority instead of run
                // inline, so this handler returns first. ProfileSelected reads SelectedIndex when
                // it runs, so a later change is the one applied.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, (DispatcherOperationCallback)delegate(object o)
                {
                    this.ProfileSelected(sender, e);
                    return null;
                }, null);

            }
        }

        private void ProfileSelected( object sender, RoutedEventArgs e )
        {
            // List index 2 becomes manager index 3; a cleared selection (-1) sends 0.
            this.MalProfileMgr.SetProfileIndex( this.lbProfiles.SelectedIndex + 1 );
        }

        public void OnProfileChange()
        {
            this.MalProfileMgr.ReloadProfile();
        }
    }
}
