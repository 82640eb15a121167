/*
 * Wraps an inner check box, a text label and an optional logo image in one control that exposes an
 * IsChecked dependency property. Values flow both ways: a change to IsChecked from code or a
 * binding is copied into the inner check box by the change callback. A user click copies the inner
 * state back into the property and then raises CheckBoxClick. The IsChecked getter reads the inner
 * check box, not the property store.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for CTGraphicCheckBox.xaml
	/// </summary>
	public partial class CTGraphicCheckBox : UserControl
	{
		#region Properties
		public String CheckBoxText
		{
			set { ContentLabel.Content = value; }
			get { return (String)ContentLabel.Content; }
		}

		public Boolean CheckBoxLogoIsVisible
		{
			// Passing false collapses the logo so it takes no layout space; a Hidden logo reads
			// back as false.
			set { LogoImage.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed; }
			get { return LogoImage.Visibility == Visibility.Visible; }
		}

		public ImageSource CheckBoxLogo
		{
			set { LogoImage.Source = value; }
			get { return LogoImage.Source; }
		}

		public double CheckBoxLogoWidth
		{
			set { LogoImage.Width = value; }
			get { return LogoImage.Width; }
		}

		public double CheckBoxLogoHeight
		{
			set { LogoImage.Height = value; }
			get { return LogoImage.Height; }
		}

		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(Boolean?), typeof(CTGraphicCheckBox), new PropertyMetadata(null, OnIsCheckedChanged));

		private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CTGraphicCheckBox control = (CTGraphicCheckBox)d;
			// The new value is only written when it differs, so the copy made by the click handler
			// does not assign the inner box again.
			if (control.MainCheckBox.IsChecked != (Boolean?)e.NewValue)
				control.MainCheckBox.IsChecked = (Boolean?)e.NewValue;
		}
		public Boolean? IsChecked
		{
			// Writes both the inner box and the dependency property, so readers of either see the
			// same tri-state value, including null.
			set { MainCheckBox.IsChecked = value; this.SetValue(CTGraphicCheckBox.IsCheckedProperty, value); }
			get { return MainCheckBox.IsChecked; }
		}
		#endregion

		#region Events
		public event RoutedEventHandler CheckBoxClick;
		#endregion

		public CTGraphicCheckBox()
		{
			this.InitializeComponent();
		}

		private void MainCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// SetCurrentValue changes the value without replacing any binding set on IsChecked, so
			// a two-way binding stays in place after a click.
			this.SetCurrentValue(CTGraphicCheckBox.IsCheckedProperty, MainCheckBox.IsChecked);
			if (CheckBoxClick != null)
				CheckBoxClick(this, e);
		}
	}
}
