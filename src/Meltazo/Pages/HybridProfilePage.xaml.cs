/*
 * A page that lists the hybrid profiles held by a MalcolmHybridProfile manager and mirrors the
 * first three in a top line of names and avatars, with the active one on a red background. The
 * manager's status events either move the list selection and highlight, or rebuild the whole list.
 * The bUpdateUI flag is raised around every programmatic change, so selection changes made by the
 * page are not sent back to the manager as user choices. Set-up runs once, either on the first
 * Loaded event or at once through ResetPage(true).
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Meltazo
{
	/// <summary>
    /// HybridProfilePage is encapsulated to control Profile Page for Malcolm Control Panel V3.0
	/// </summary>
	public partial class HybridProfilePage : MalcolmPage
	{
		#region PRIVATE Control members
        /// <summary>
        /// True while the page itself is changing lbProfiles, so lbProfiles_SelectionChanged
        /// ignores those changes.
        /// </summary>
        private bool bUpdateUI = false;
		private MalcolmHybridProfile MalHybridProfileMgr;
		
		/// <summary>
		/// While true, the next Loaded event builds the page; ResetPage(false) sets it again so the
		/// page is rebuilt the next time it loads.
		/// </summary>
		private bool bFirstLaunch = true;
		#endregion	// PRIVATE members

		#region	PUBLIC Control methods
		/// <summary>
		/// Constructor
		/// </summary>
		public HybridProfilePage(MalcolmHybridProfile AHybridProfileMgr)
		{
			InitializeComponent();

			//	Register event handling functions
			MalHybridProfileMgr = AHybridProfileMgr;
			// Profile changes made anywhere, including by this page's own clicks, reach the UI
			// only through this handler.
			MalHybridProfileMgr.MalcolmHybridProfileStatusChanged += new MalcolmHybridProfileStatusChangedEventHandler(OnMalcolmHybridProfileStatusChanged);
			
		}

		/// <summary>
		/// With true, the page is rebuilt at once and the Loaded handler will not rebuild it again;
		/// with false, the rebuild waits for the next load.
		/// </summary>
		public override void ResetPage(bool AUpdateNow)
		{
			if (AUpdateNow)
			{
				bFirstLaunch = false;
				InitializePage();
			}
			else bFirstLaunch = true;
		}
		#endregion // PUBLIC methods 

		#region PRIVATE Control methods
		/// <summary>
		/// Page event handling function
		/// </summary>
		private void OnMalcolmHybridProfileStatusChanged(object Sender, MalcolmHybridProfileStatusID AID, bool AUpdateProfileDetailNow)
		{
			bUpdateUI = true;
			switch (AID)
			{
				case MalcolmHybridProfileStatusID.ProfileSelectedChanged:
					// The manager's active index drives the list selection; with bUpdateUI set,
					// this does not trigger a new select request.
					lbProfiles.SelectedIndex = MalHybridProfileMgr.GetEnumIndexOfCurrentActiveProfile();
					RefreshTopLineUI();
					break;
				
				case MalcolmHybridProfileStatusID.ProfileInfoChanged:
					// A full rebuild also restores the selection, avatars and highlight, so no
					// separate refresh is needed here.
					InitializeProfileList();
					break;
			}
			bUpdateUI = false;
		}
		private void ProfilePg_Loaded(object sender, RoutedEventArgs e)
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
			InitializeProfileList();
			bUpdateUI = false;
		}

		private void UpdateControls()
		{


		}
		private void InitializeProfileList()
		{
			lblProfileName.Visibility = Visibility.Visible;
			lbProfiles.Visibility = Visibility.Visible;
			// Clearing the selection first keeps the items from being removed while one of them is
			// still selected.
			lbProfiles.SelectedIndex = -1;
			lbProfiles.Items.Clear();
			List<HybridProfileObject> AProfileList = MalHybridProfileMgr.GetHybridProfileList();
			for (int Index = 0; Index < AProfileList.Count; Index++)
			{
				ProfileInfo AProfileInfo = new ProfileInfo();
				AProfileInfo.ProfileName = MalHybridProfileMgr.GetProfileNameByMainSubIndex(AProfileList[Index].MainIndex, AProfileList[Index].SubIndex);

				// The avatar is looked up by the list position, so the manager's enum order must
				// match the order of the profile list.
				String AvatarImage = MalHybridProfileMgr.GetProfileAvatarByEnumIndex(Index).ToString();
				// An empty avatar path falls back to the default avatar resource.
				if ((AvatarImage != null) && (AvatarImage != ""))
				{
					// BitmapCacheOption.OnLoad reads the whole image into memory when it is
					// created, so the file is not held open afterwards.
					AProfileInfo.AvtImage.Source = BitmapFrame.Create(new Uri(AvatarImage), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				}
				else
				{
					AProfileInfo.AvtImage.Source = MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd");
				}
				AProfileInfo.IsFactoryPreset = AProfileList[Index].IsFactoryDefault;
				lbProfiles.Items.Add(AProfileInfo);

				// Only positions 0 to 2 have top-line labels; a fourth or later profile appears in
				// the list only.
				if (Index == 0)
				{
					lblToplineProfile0Name.Content = AProfileInfo.ProfileName;
				}
				else if (Index == 1)
				{
					lblToplineProfile1Name.Content = AProfileInfo.ProfileName;
				}
				else if (Index == 2)
				{
					lblToplineProfile2Name.Content = AProfileInfo.ProfileName;
				}
			}
			// The selection is set after all items are added, because an index past the current
			// item count would not select anything.
			lbProfiles.SelectedIndex = MalHybridProfileMgr.GetEnumIndexOfCurrentActiveProfile();
			RefreshAvatarImage();
			RefreshTopLineUI();
		}

		private void RefreshAvatarImage()
		{
			try
			{
				// Any failure, such as a path that cannot form a Uri, is swallowed. The avatars
				// set before it keep their new images and the later ones keep their old ones; for
				// example, a failure at index 1 updates only avatar 0.
				imgToplineProfile0Avatar.Source = BitmapFrame.Create(new Uri(MalHybridProfileMgr.GetProfileAvatarByEnumIndex(0).ToString()), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				imgToplineProfile1Avatar.Source = BitmapFrame.Create(new Uri(MalHybridProfileMgr.GetProfileAvatarByEnumIndex(1).ToString()), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				imgToplineProfile2Avatar.Source = BitmapFrame.Create(new Uri(MalHybridProfileMgr.GetProfileAvatarByEnumIndex(2).ToString()), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
			}
			catch
			{
			}
		}

		private void RefreshTopLineUI()
		{
			// Any index other than 0, 1 or 2, including -1 for no active profile, leaves all three
			// labels transparent.
			int ActiveProfileIndex = MalHybridProfileMgr.GetEnumIndexOfCurrentActiveProfile();
			if (ActiveProfileIndex == 0)
			{
				lblToplineProfile0Name.Background = Brushes.Red;
				lblToplineProfile1Name.Background = Brushes.Transparent;
				lblToplineProfile2Name.Background = Brushes.Transparent;
			}
			else if (ActiveProfileIndex == 1)
			{
				lblToplineProfile0Name.Background = Brushes.Transparent;
				lblToplineProfile1Name.Background = Brushes.Red;
				lblToplineProfile2Name.Background = Brushes.Transparent;
			}
			else if (ActiveProfileIndex == 2)
			{
				lblToplineProfile0Name.Background = Brushes.Transparent;
				lblToplineProfile1Name.Background = Brushes.Transparent;
				lblToplineProfile2Name.Background = Brushes.Red;
			}
			else
			{
				lblToplineProfile0Name.Background = Brushes.Transparent;
				lblToplineProfile1Name.Background = Brushes.Transparent;
				lblToplineProfile2Name.Background = Brushes.Transparent;
			}
		}

		private void btnToplineProfile0Avatar_Click(object sender, RoutedEventArgs e)
		{
			// The highlight and list selection are not changed here; they follow when the manager
			// raises its status event.
			MalHybridProfileMgr.SelectHybridProfile(0);
		}

		private void btnToplineProfile1Avatar_Click(object sender, RoutedEventArgs e)
		{
			MalHybridProfileMgr.SelectHybridProfile(1);
		}

		private void btnToplineProfile2Avatar_Click(object sender, RoutedEventArgs e)
		{
			MalHybridProfileMgr.SelectHybridProfile(2);
		}

		/// <summary>
		/// Returns whatever the avatar dialog returns, or false if positioning or the dialog
		/// throws. The dialog is centred in the page area; for example, a page width of 800 and a
		/// dialog width of 400 give left = 200, which is then converted to screen coordinates.
		/// </summary>
		public bool GetAvatarFilename(ref string ANewName)
		{
			bool res = false;
			AvatarDialog SelectAvtDialog = new AvatarDialog();
			
			try
			{
				double left = (MalcolmUtil.GetResourceDouble("MainPageWidth") - SelectAvtDialog.Width) / 2;
				double top = (MalcolmUtil.GetResourceDouble("MainPageHeight") - SelectAvtDialog.Height) / 2;

				Point pt = this.PointToScreen(new Point(left, top));

				SelectAvtDialog.Owner = Application.Current.MainWindow;
				SelectAvtDialog.Left = pt.X;
				SelectAvtDialog.Top = pt.Y;
				
				res = SelectAvtDialog.GetAvatarFilename(ref ANewName);
			}
			catch
			{
			}
			return res;
		}


		private void lbProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (bUpdateUI)
				return;
			
			// Deferring the call to Render priority lets the list finish its selection change
			// first. ProfileSelected then reads lbProfiles.SelectedIndex at that later moment, not
			// from the event arguments.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new RoutedEventHandler(ProfileSelected), sender, e);
		}
		private void ProfileSelected(object sender, RoutedEventArgs e)
		{
			MalHybridProfileMgr.SelectHybridProfile(lbProfiles.SelectedIndex);
		}

		#endregion

		#region	PUBLIC encapsulated class
		/// <summary>
		/// The item type bound to each lbProfiles row: the name, a 100 by 100 avatar Image, and
		/// text colours that depend on whether the profile is a factory preset.
		/// </summary>
		public class ProfileInfo
		{
			public String AvtFilename = "";
			private String _ProfileName = "";
			public String ProfileName
			{
				get
				{
					return _ProfileName;
				}
				set
				{
					_ProfileName = value;
				}
			}

			private Image _AvtImage;
			public Image AvtImage
			{
				get
				{
					return _AvtImage;
				}
				set
				{
					_AvtImage = value;
				}
			}

			private Brush _TextColor;
			public Brush TextColor
			{
				get
				{
					return _TextColor;
				}
				set
				{
					_TextColor = value;
				}
			}

			private Brush _SelectedTextColor;
			public Brush SelectedTextColor
			{
				get
				{
					return _SelectedTextColor;
				}
				set
				{
					_SelectedTextColor = value;
				}
			}

			private bool _IsFactoryPreset = false;
			public bool IsFactoryPreset
			{
				get
				{
					return _IsFactoryPreset;
				}
				// Setting this property overwrites both text colours, so any TextColor or
				// SelectedTextColor set earlier is lost.
				set
				{
					_IsFactoryPreset = value;
					if (_IsFactoryPreset)
					{
						_TextColor = MalcolmUtil.GetStandardPresetTextColor();
						_SelectedTextColor = MalcolmUtil.GetStandardSelectedPresetTextColor();
					}
					else
					{
						_TextColor = MalcolmUtil.GetCustomPresetTextColor();
						_SelectedTextColor = MalcolmUtil.GetCustomSelectedPresetTextColor();
					}
				}
			}

			public ProfileInfo()
			{
				_AvtImage = new Image();
				_AvtImage.Width = 100;
				_AvtImage.Height = 100;
				_ProfileName = "";
			}

		}
		#endregion
	}
}
