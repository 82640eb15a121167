/*
 * Shows one audio jack as a styled toggle button with a text caption. The caption comes from two
 * inputs, the connection kind and the colour. JackColor picks the button style, and JackConnect
 * sets whether the button is enabled and its text brush. Both setters end by rebuilding the
 * caption through SetJackText, so either can be set first. The control starts collapsed and shows
 * only once IsAvailable is set to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for CTJackButton.xaml
	/// </summary>
	public partial class CTJackButton : UserControl
	{
		/// <summary>
		/// Each colour maps to a named toggle-button style resource. Gold also adds a suffix to the
		/// caption.
		/// </summary>
		public enum CTJackColor
		{
			CTJackBlue = 0,
			CTJackBlack,
			CTJackGreen,
			CTJackOrange,
			CTJackPink,
			CTJackGrey,
			CTJackRed,
			CTJackYellow,
			CTJackPurple,
			CTJackWhite,
			CTJackGold
		}

		/// <summary>
		/// Selects the caption resource string. CTJackNone also disables the button.
		/// </summary>
		public enum CTJackConnect
		{
			CTJackNone = 0,			// Nothing, and the button will be disabled
			CTJackFrontPanelHp,		// Headphones (chat + music) on the front panel
			CTJackFrontPanelMic,	// MIcrophone on the front panel
			CTJackFrontPanelLineIn,	// Line-in on the front panel
			CTJackFrontSpk,			// Front speakers output
			CTJackCenterSub,		// Center/Sub speakers output
			CTJackSideSpk,			// Side speakers output
			CTJackRearSpk,			// Rear speakers output
			CTJackLineIn,			// Line-in
			CTJackMic,				// Microphone
			CTJackSpeaker,			// Different Speakers
			CTJackHp,				// Headphones on rear panel
			CTJackRearPanelHp,		// Headphones (chat + music) on the rear panel
			CTJackiPhone,			// iPhone Microphone/Headphones
			CTJackPhone,			// Bluetooth PSP Phone Link/Other Phone
			CTJackFrontRearPanelMic	// Microphone on the front and rear panel
		}

		public int JackID = -1;
		private CTJackColor _jackcolor = CTJackColor.CTJackGreen;
		public CTJackColor JackColor
		{
			get
			{
				return _jackcolor;
			}
			set
			{
				// The field is stored before the switch so that SetJackText, called at the end,
				// sees the new colour. A value cast from an int outside the enum falls to the
				// default branch and gets the green style.
				_jackcolor = value;
				switch (_jackcolor)
				{
					case CTJackColor.CTJackBlue:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonBlueStyle");
						break;

					case CTJackColor.CTJackBlack:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonBlackStyle");
						break;

					case CTJackColor.CTJackGreen:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonGreenStyle");
						break;

					case CTJackColor.CTJackOrange:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonOrangeStyle");
						break;

					case CTJackColor.CTJackPink:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonPinkStyle");
						break;

					case CTJackColor.CTJackGrey:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonGreyStyle");
						break;

					case CTJackColor.CTJackRed:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonRedStyle");
						break;

					case CTJackColor.CTJackYellow:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonYellowStyle");
						break;

					case CTJackColor.CTJackPurple:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonPurpleStyle");
						break;

					case CTJackColor.CTJackWhite:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonWhiteStyle");
						break;

					case CTJackColor.CTJackGold:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonGoldStyle");
						break;

					default:
						this.JackButton.Style = MalcolmUtil.GetResourceStyle("JackToggleButtonGreenStyle");
						break;
				}
				// Needed because the caption depends on the colour. Switching to or from Gold adds
				// or removes the suffix.
				SetJackText();
			}
		}

		private CTJackConnect _jackconnect = CTJackConnect.CTJackNone;
		public CTJackConnect JackConnect
		{
			get
			{
				return _jackconnect;
			}
			set
			{
				_jackconnect = value;
				// CTJackNone turns the button off and greys its text. Every other value enables it
				// and uses white text.
				this.JackButton.IsEnabled = (_jackconnect != CTJackConnect.CTJackNone);
				if (_jackconnect == CTJackConnect.CTJackNone)
					this.JackText.Foreground = Brushes.Gray;
				else
					this.JackText.Foreground = Brushes.White;
				// Rebuilds the caption for the new connection. The current colour still decides
				// whether the suffix is added.
				SetJackText();
			}
		}

		public Boolean IsConnected
		{
			set
			{
				this.JackButton.IsChecked = value;
			}
			get
			{
				// A null IsChecked, the indeterminate state, is reported as not connected.
				Boolean? retValue = JackButton.IsChecked;
				return (retValue.HasValue && retValue.Value == true);
			}
		}

		public Boolean IsAvailable
		{
			set
			{
				// False collapses the whole control, so it takes no layout space, rather than just
				// hiding it.
				this.Visibility = (value == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			}
			get
			{
				return this.Visibility == System.Windows.Visibility.Visible; ;
			}
		}

		/// <summary>
		/// Builds the caption from _jackconnect, then adds a suffix when the colour is Gold. For
		/// example, CTJackMic with CTJackGold gives the resStrMic text, a space, and the
		/// resStrHiFiDAC text. The text is always rebuilt from the resource first, so repeated
		/// calls never stack the suffix.
		/// </summary>
		private void SetJackText()
		{
			switch (_jackconnect)
			{
				case CTJackConnect.CTJackFrontPanelHp:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrFrontPanelHp");
					break;
				case CTJackConnect.CTJackFrontPanelMic:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrFrontPanelMic");
					break;
				case CTJackConnect.CTJackFrontPanelLineIn:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrFrontPanelLineIn");
					break;
				case CTJackConnect.CTJackFrontSpk:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrFrontSpks");
					break;
				case CTJackConnect.CTJackCenterSub:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrCenterSub");
					break;
				case CTJackConnect.CTJackSideSpk:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrSideSpks");
					break;
				case CTJackConnect.CTJackRearSpk:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrRearSpks");
					break;
				case CTJackConnect.CTJackLineIn:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrLineIn");
					break;
				case CTJackConnect.CTJackMic:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrMic");
					break;
				case CTJackConnect.CTJackSpeaker:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrSpeakers");
					break;
				case CTJackConnect.CTJackHp:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrHeadphones");
					break;
				case CTJackConnect.CTJackRearPanelHp:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrRearPanelHp");
					break;
				case CTJackConnect.CTJackiPhone:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStriPhone");
					break;
				case CTJackConnect.CTJackPhone:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrPhone");
					break;
				case CTJackConnect.CTJackFrontRearPanelMic:
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrFrontRearPanelMic");
					break;
				case CTJackConnect.CTJackNone:
				default:
					// CTJackNone and any value cast from an int outside the enum both show the
					// not-in-use caption.
					this.JackText.Text = MalcolmUtil.GetResourceString("resStrNotInUse");
					break;
			}
			// Reads the JackColor property, which returns _jackcolor, so the check sees the latest
			// colour set.
			if (JackColor == CTJackColor.CTJackGold)
				this.JackText.Text = JackText.Text + " " + MalcolmUtil.GetResourceString("resStrHiFiDAC");
		}

		public CTJackButton()
		{
			this.InitializeComponent();

			// Starts collapsed, so the jack stays invisible until IsAvailable is set to true. The
			// caption call then uses the field defaults, CTJackNone and green, which give the
			// plain not-in-use text.
			this.Visibility = System.Windows.Visibility.Collapsed;
		    SetJackText();
		}

		//******************************************************************************
		//** Procedure: JackButton_Click
		//** Created: 09/05/09
		//** Modified: 09/05/09
		//** 
		//** Description: Called when the jack button is clicked, refreshes the jack
		//** text.
		//** 
		//** Parameters: sender - Object that sent the click notification
		//**				e - Event that is called
		//**
		//******************************************************************************
		private void JackButton_Click(object sender, RoutedEventArgs e)
		{
			// Rebuilds the caption from the current connection and colour. The checked state is
			// not read here.
			SetJackText();
		}
	}
}
