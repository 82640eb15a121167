/*
 * A modal dialog that shows one profile's image, title and text, and closes on the close button or
 * on a mouse press on the window. Presses inside the inner grid are marked handled, so they do not
 * close it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace Meltazo
{
	/// <summary>
	/// HWProfileInfoDialog is encapusated to control HWProfileInfoDialog for Malcolm term.
	/// </summary>
	public partial class HWProfileInfoDialog : Window
	{
		/// <summary>
		/// Init member
		/// </summary>
		public HWProfileInfoDialog()
		{
			InitializeComponent();
		}

		public void ShowDialogWithInfo(ImageSource AImageSource, String ATitle, String AText)
		{
			ProfileImage.Source = AImageSource;
			ProfileName.Content = ATitle;
			ProfileText.Text = AText;
			// ShowDialog blocks until one of the close handlers runs, so the caller resumes only
			// after the dialog is dismissed.
			this.ShowDialog();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void HWProfileInfoWindow_MouseDown(object sender, MouseButtonEventArgs e)
		{
			this.Close();
		}

		private void gridHWProfileInfo_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Marking the press handled stops it bubbling further, so it does not reach the
			// window-level handler that closes the dialog.
			e.Handled = true;
		}

		private void HWProfileInfoWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs after layout, when the grid's ActualHeight is known; the divider is kept 4
			// units shorter than the grid.
			imgDivider.Height = this.gridHWProfileInfo.ActualHeight - 4;
		}


	}
}
