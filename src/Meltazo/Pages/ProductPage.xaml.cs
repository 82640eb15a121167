/*
 * A page that shows the picture of the connected device, looked up from the audio library's
 * current hardware ID. Like the other pages, it loads the picture on its first Loaded event, or at
 * once when ResetPage(true) is called.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using CTSoundCore;

namespace Meltazo
{
	/// <summary>
	/// ProductPage shows the image of the connected product device
	/// </summary>
	public partial class ProductPage : MalcolmPage
	{
		private CTAudioLibrary AudioLibrary;
		
		private bool bFirstLaunch = true;
		public ProductPage(CTAudioLibrary AudioLib)
		{
			InitializeComponent();
			
			AudioLibrary = AudioLib;
		}

		public override void ResetPage(bool AUpdateNow)
		{
			if (AUpdateNow)
			{
				bFirstLaunch = false;
				InitializePage();
			}
			else bFirstLaunch = true;
		}

		private void InitializePage()
		{
			InitializeControls();
		}

		private void InitializeControls()
		{
			// HardwareID is read again on each set-up, so resetting the page picks up a device
			// change.
			InitializeProductImage(AudioLibrary.HardwareID);
		}
		
		private void ProductPg_Loaded(object sender, RoutedEventArgs e)
		{
			if (bFirstLaunch)
			{
				bFirstLaunch = false;
				InitializePage();
			}
		}

		
		private void InitializeProductImage(string AHardwareID)
		{
			// The image for the ID comes entirely from ProductInfo; this page only assigns it.
			imgProductDevice.Source = ProductInfo.GetDeviceImageSource(AHardwareID);
		}
	}

}
