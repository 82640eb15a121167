using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for MiniviewProfilePage.xaml
	/// </summary>
	public partial class MiniviewProfilePage : System.Windows.Controls.Page
	{
		/// <summary>
		/// The profile manager. The constructor subscribes to its status event, so the manager
		/// holds a reference to this page through that handler.
		/// </summary>
		private MalcolmProfile MalProfileMgr;
		private Boolean bUpdateUI = false;
		private Boolean bFirstLaunch = true;

		/// <summary>
		/// Registered with a default of false. The static accessors below read and write it on any
		/// DependencyObject.
		/// </summary>
		public static DependencyProperty ProfileActiveProperty = DependencyProperty.Register("ProfileActive", typeof(Boolean), typeof(MiniviewProfilePage), new PropertyMetadata(false));

		public MiniviewProfilePage(MalcolmProfile profileMng)
		{
			this.InitializeComponent();
			MalProfileMgr = profileMng;
			MalProfileMgr.MalcolmProfileStatusChanged += new MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID>(OnMeltazoProfileStatusChanged);
		}

		//******************************************************************************
		//** Procedure: SetProfileActiveProperty
		//** Created: 11/13/09
		//** Modified: 11/13/09
		//** 
		//** Description: Sets the ProfileActive dependency property for the label which
		//** displays the active profile text.
		//** 
		//** Parameters: d				- Target dependency property object.
		//**				use			- True if the profile is active, false otherwise.					
		//** 
		//** Returns: Nothing
		//** 
		//******************************************************************************
		public static void SetProfileActiveProperty(DependencyObject d, Boolean use)
		{
			d.SetValue(ProfileActiveProperty, use);
		}
		//******************************************************************************
		//** Procedure: GetProfileActiveProperty
		//** Created: 11/13/09
		//** Modified: 11/13/09
		//** 
		//** Description: Gets the ProfileActive dependency property for the label which
		//** displays the active profile text.
		//** 
		//** Parameters: d				- Target dependency property object.
		//** 
		//** Returns: True if the profile is active, false otherwise.
		//** 
		//******************************************************************************
		public static Boolean GetProfileActiveProperty(DependencyObject d)
		{
			return (Boolean)d.GetValue(ProfileActiveProperty);
		}
		//******************************************************************************
		//** Procedure: ResetPage
		//** 
		//** Description: Resets the page. Either initializes it right away or marks it
		//** to be initialized the next time it is loaded.
		//** 
		//** Parameters: AUpdateNow	- True to initialize the page now.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		public void ResetPage(Boolean AUpdateNow)
		{
			// bFirstLaunch is left unchanged on the immediate path, so if it is still true the
			// next Loaded event initializes the page again.
			if (AUpdateNow)
				InitializePage();
			else
				bFirstLaunch = true;
		}

		#region Event Handling
		//******************************************************************************
		//** Procedure: OnMeltazoProfileStatusChanged
		//** Created: 1/27/10
		//** Modified: 1/27/10
		//** 
		//** Description: Called when the Meltazo Profile token status changes and allows
		//** the page to update to the correct status. This can be token value changed, 
		//** a new profile has been saved or an existing one deleted.
		//** 
		//** Parameters: AID	- Status ID of the profile status change.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void OnMeltazoProfileStatusChanged(MalcolmProfileStatusID AID)
		{
			// Keeps the SelectionChanged event, raised by setting SelectedIndex, from calling
			// SetProfileIndex back into the manager.
			bUpdateUI = true;
			switch (AID)
			{
				case MalcolmProfileStatusID.ProfileChanged:
					// The manager's profile index is 1-based and the combo box index is 0-based.
					// For example, manager index 3 selects item 2, and index 0 gives -1 (no
					// selection).
					this.CmbBxProfileList.SelectedIndex = MalProfileMgr.GetProfileIndex()-1;
					// The text is set explicitly so that the profile name still shows when the
					// index maps to no list item.
					this.CmbBxProfileList.Text  = MalProfileMgr.GetProfileDisplayName();
					break;
				case MalcolmProfileStatusID.ProfileListChanged:
					this.InitializeProfileList();
					break;
			}
			bUpdateUI = false; 
		}
		//******************************************************************************
		//** Procedure: InitializeProfileList
		//** Created: 1/27/10
		//** Modified: 1/27/10
		//** 
		//** Description: Updates the profile list using the MalcolmProfile manager.
		//** Called by the MalcolmProfile object when the profile tokens change and the
		//** profile list needs updating. It should only be called when bUpdateUI is true.
		//** 
		//** Parameters: None.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void InitializeProfileList()
		{
			int cnt;

			// Text and selection are cleared before Items.Clear so that no stale name remains.
			// Delete stays disabled until a custom profile is selected.
			this.CmbBxProfileList.Text = "";
			this.CmbBxProfileList.SelectedIndex = -1;
			this.CmbBxProfileList.Items.Clear();
			this.BtnProfileDelete.IsEnabled = false;
			List<NorvoniaProfileInfo> MalProfileList = MalProfileMgr.GetProfileList();

			for (cnt = 0; cnt < MalProfileList.Count; cnt++)
			{
				ComboBoxItem cbitem = new ComboBoxItem();
				cbitem.Content = MalProfileList[cnt].DisplayName;

				// The foreground brush also records the profile type. SelectionChanged compares it
				// with the custom colour to decide whether Delete is allowed.
				if (MalProfileList[cnt].ProfileType == NorvoniaProfileType.ProfileTypeStandard)
					cbitem.Foreground = MalcolmUtil.GetStandardPresetTextColor();
				else
					cbitem.Foreground = MalcolmUtil.GetCustomPresetTextColor();

				this.CmbBxProfileList.Items.Add(cbitem);
			}
			this.CmbBxProfileList.SelectedIndex = MalProfileMgr.GetProfileIndex()-1;
			// Save As is enabled only when no listed profile is selected (index -1).
			this.BtnProfileSave.IsEnabled = this.CmbBxProfileList.SelectedIndex == -1;
		}
		//******************************************************************************
		//** Procedure: BtnProfileDelete_Click
		//** Created: 11/13/09
		//** Modified: 11/13/09
		//** 
		//** Description: Called when user selects the "Delete" button for the current
		//** profile. Deletes the profile.
		//** 
		//** Parameters: sender	- Object that sent this event.
		//**				e		- Events arguments of this event.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void BtnProfileDelete_Click(object sender, RoutedEventArgs e)
		{
			// The resource string is a format string that receives the profile name as its first
			// argument.
			if (MessageBox.Show(String.Format(MalcolmUtil.GetResourceString("resStrAreYouSure"), this.CmbBxProfileList.Text), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				// Converts back to the manager's 1-based index.
				MalProfileMgr.DeleteProfileIndex(this.CmbBxProfileList.SelectedIndex + 1);
			}
		}
		//******************************************************************************
		//** Procedure: BtnProfileSave_Click
		//** Created: 11/13/09
		//** Modified: 11/13/09
		//** 
		//** Description: Called when user selects the "Save As" button for this profile.
		//** Saves the Meltazo state to a profile with the name the user entered.
		//** 
		//** Parameters: sender	- Object that sent this event.
		//**				e		- Events arguments of this event.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void BtnProfileSave_Click(object sender, RoutedEventArgs e)
		{
			String tempName = "";
			Double xPos = 0;
			// Offsets the dialog by half the difference between the page height and 150; for
			// example, a height of 450 gives 150.
			Double yPos = (MalcolmUtil.GetResourceDouble("MiniPageHeight") - 150) / 2;

			// PointToScreen needs the page to be connected to a presentation source, and WPF
			// throws if it is not.
			System.Windows.Point pt = this.PointToScreen(new System.Windows.Point(xPos, yPos));
			// The profile is saved only when the dialog returns true. The entered name comes back
			// through tempName.
			if (MalcolmUtil.GetPresetSaveName(pt.X, pt.Y, 0, MalcolmUtil.InvalidNameChars, ref tempName))
			{
				MalProfileMgr.SaveAsProfile(tempName);
			}
		}
		//******************************************************************************
		//** Procedure: CmbBxProfileList_SelectionChanged
		//** Created: 11/13/09
		//** Modified: 11/13/09
		//** 
		//** Description: Called when the profile combo box item is changed, applys the 
		//** associated profile.
		//** 
		//** Parameters: sender	- Object that sent this event.
		//**				e		- Events arguments of this event.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void CmbBxProfileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.CmbBxProfileList.SelectedIndex >= 0 && this.CmbBxProfileList.SelectedItem is ComboBoxItem)
			{
				// Brush == compares references, so this test holds only when
				// GetCustomPresetTextColor returns the same instance used in
				// InitializeProfileList.
				this.BtnProfileDelete.IsEnabled = (this.CmbBxProfileList.SelectedItem as ComboBoxItem).Foreground == MalcolmUtil.GetCustomPresetTextColor();
			}
			else
				this.BtnProfileDelete.IsEnabled = false;

			// Button states are updated even during programmatic changes. Only the write-back
			// below is suppressed.
			this.BtnProfileSave.IsEnabled = this.CmbBxProfileList.SelectedIndex == -1;

			if (bUpdateUI) return;
			// A cleared selection (-1) is passed on as profile index 0.
			MalProfileMgr.SetProfileIndex(this.CmbBxProfileList.SelectedIndex + 1);
		}

		//******************************************************************************
		//** Procedure: MiniviewProfile_Loaded
		//** Created: 9/5/09
		//** Modified: 9/5/09
		//** 
		//** Description: Event that is called when the mini profile view page has been
		//** loaded.
		//** 
		//** Parameters: sender	- Object that sent this event.
		//**				e		- Events arguments of this event.
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void MiniviewProfile_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded fires each time the page is shown. The page is built only the first time or
			// after ResetPage(false).
			if (bFirstLaunch)
			{
				bFirstLaunch = false;
				InitializePage();
			}
		}
		#endregion

		#region Setup and Update Controls
		//******************************************************************************
		//** Procedure: InitializePage
		//** Created: 9/7/09
		//** Modified: 9/7/09
		//** 
		//** Description: Initializes the page by making calls to initialize and update
		//** the controls.
		//** 
		//** Parameters: None
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void InitializePage()
		{
			this.InitializeControls();
			this.UpdateControls();
		}
		//******************************************************************************
		//** Procedure: InitializeControls
		//** Created: 1/6/10
		//** Modified: 1/7/10
		//** 
		//** Description: Initializes the UI and controls for this page. Must be called
		//** before UpdateControls().
		//** 
		//** Parameters: None
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void InitializeControls()
		{
			// Guards the list rebuild so that SelectionChanged does not apply a profile.
			bUpdateUI = true;
			this.InitializeProfileList();
			bUpdateUI = false;
		}
		//******************************************************************************
		//** Procedure: UpdateControls
		//** Created: 1/6/10
		//** Modified: 1/7/10
		//** 
		//** Description: Called when the page is to be refreshed while the app is idle
		//** on the page.
		//** 
		//** Parameters: None
		//** 
		//** Returns: Nothing.
		//** 
		//******************************************************************************
		private void UpdateControls()
		{
		}
		#endregion
	}
}
