/*
 * Plays three bundled CrystalVoice demo recordings from a Demo folder beside the executable
 * through one CTMFSessControl session. The session is initialized when the page loads, using the
 * main window handle and the audio library's playback endpoint, and is released on unload or
 * UnloadPage. Each demo has a Play and a Stop button; PlayCVDemo issues the session commands,
 * while the session callback tracks whether playback has started and resets the buttons when it
 * stops, pauses or ends. Playback counts as active only when both IsCVDemoPlaying and
 * CurCVDemoName are set.
 */
using System;
using System.Windows;

using System.Timers;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for CrystalVoice Demo page
	/// </summary>
	public partial class CrystalVoiceDemoPage : MalcolmPage
	{
		const string CVDemoFX = "CrystalVoice - FX enabled.wma";
		const string CVDemoSV = "CrystalVoice - SVM enabled.wma";
		const string CVDemoNR = "CrystalVoice - NR enabled.wma";
		String CVDemoFileFolder;

		private CTAudioLibrary AudioLibrary = null;
		private CTMFSessControl CTMFSessCtrl = null;
		/// <summary>
		/// Held in a field so the delegate handed to native code stays reachable while the session
		/// can still call it.
		/// </summary>
		private PFNCTMFSESSIONPROC CTMFSessionCallback = null;

		/// <summary>
		/// Set only by the session's started message, whereas CurCVDemoName is set as soon as a
		/// file opens, so both together mean a demo is really playing.
		/// </summary>
		private bool IsCVDemoPlaying = false;
		private String CurCVDemoName = "";

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public CrystalVoiceDemoPage(
				CTAudioLibrary AudioLib)
		{
			InitializeComponent();
			tboxCVDemoTitle.Text = tboxCVDemoTitle.Text.ToUpper();
			CVDemoFileFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Demo");

			AudioLibrary = AudioLib;
			CTMFSessCtrl = new CTMFSessControl();
			CTMFSessionCallback = new PFNCTMFSESSIONPROC(OnCTMFSessionCallback);
			RefreshControls();
		}

		public override void UnloadPage()
		{
			CTMFSessCtrl.CTMFSessRelease();
		}

		#region Event handlers
		private void CrystalVoiceDemoPg_Loaded(object sender, RoutedEventArgs e)
		{
			IntPtr HWnd = new System.Windows.Interop.WindowInteropHelper(
					System.Windows.Application.Current.MainWindow).Handle;
			// On failure the session stays uninitialized and every CTMFSessControl call returns
			// false, so the Play buttons then do nothing.
			if (!CTMFSessCtrl.CTMFSessInitialize(HWnd, AudioLibrary.PlaybackEndpointID, CTMFSessionCallback))
				Util.PrintDebug("CTMFSessLibrary initialization fail");
		}

		private void CrystalVoiceDemoPg_Unloaded(object sender, RoutedEventArgs e)
		{
			if (CVDemoPlaying())
			{
				CVDemoPlayCompleted();
			}

			CTMFSessCtrl.CTMFSessRelease();
		}

		private void btnCVDemoFXPlay_Click(object sender, RoutedEventArgs e)
		{
			if (PlayCVDemo(CVDemoFX, true))
			{
				btnCVDemoFXPlay.IsEnabled = false;
				btnCVDemoFXStop.IsEnabled = true;
			}
		}

		private void btnCVDemoFXStop_Click(object sender, RoutedEventArgs e)
		{
			// Stops only if this demo is the current one; the buttons are reset later by the
			// session's stopped message, not here.
			PlayCVDemo(CVDemoFX, false);
		}

		private void btnCVDemoSVPlay_Click(object sender, RoutedEventArgs e)
		{
			if (PlayCVDemo(CVDemoSV, true))
			{
				btnCVDemoSVPlay.IsEnabled = false;
				btnCVDemoSVStop.IsEnabled = true;
			}
		}

		private void btnCVDemoSVStop_Click(object sender, RoutedEventArgs e)
		{
			PlayCVDemo(CVDemoSV, false);
		}

		private void btnCVDemoNRPlay_Click(object sender, RoutedEventArgs e)
		{
			if (PlayCVDemo(CVDemoNR, true))
			{
				btnCVDemoNRPlay.IsEnabled = false;
				btnCVDemoNRStop.IsEnabled = true;
			}
		}

		private void btnCVDemoNRStop_Click(object sender, RoutedEventArgs e)
		{
			PlayCVDemo(CVDemoNR, false);
		}
		#endregion

		#region Private functions
		private bool PlayCVDemo(
				String ACVDemoName,
				bool APlay)
		{
			String CVDemoFile = System.IO.Path.Combine(CVDemoFileFolder, ACVDemoName);
			if (APlay)
			{
				// When switching demos, the running one is stopped and all buttons reset before
				// the new file opens, e.g. with FX playing, clicking SV Play stops FX first.
				if (CVDemoPlaying())
				{
					if (CTMFSessCtrl.CTMFStop())
						RefreshControls();
				}
				if (CTMFSessCtrl.CTMFPlayFile(CVDemoFile))
				{
					CurCVDemoName = ACVDemoName;
					return true;
				}
			}
			else
			{
				if (ACVDemoName == CurCVDemoName)
				{
					if (CTMFSessCtrl.CTMFStop())
						return true;
				}
			}
			return false;
		}
		private void CVDemoPlayCompleted()
		{
			IsCVDemoPlaying = false;
			CurCVDemoName = "";
			RefreshControls();
		}
		private bool CVDemoPlaying()
		{
			return (IsCVDemoPlaying && (CurCVDemoName != ""));
		}
		private Int32 OnCTMFSessionCallback(
				CTMFSESSIONPROCMSG msgCTMFSessionProc, 
				Int32 lParam, 
				Int32 lparamUserData)
		{
			switch (msgCTMFSessionProc)
			{
				case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted:
					IsCVDemoPlaying = true;
					break;

				case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded:
					if (CVDemoPlaying())
						CVDemoPlayCompleted();
					break;

				case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped:
				// Stop and pause both end the demo unconditionally, unlike Ended, which resets
				// only if a demo counts as playing.
				case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionPaused:
					CVDemoPlayCompleted();
					break;

				case CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionClosed:
					break;

			}
			return 0;
		}
		private void RefreshControls()
		{
			btnCVDemoFXPlay.IsEnabled = true;
			btnCVDemoFXStop.IsEnabled = false;
			btnCVDemoSVPlay.IsEnabled = true;
			btnCVDemoSVStop.IsEnabled = false;
			btnCVDemoNRPlay.IsEnabled = true;
			btnCVDemoNRStop.IsEnabled = false;
		}
		#endregion
	}
}
