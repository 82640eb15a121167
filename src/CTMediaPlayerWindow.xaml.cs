/*
 * Plays one media source in a window placed over its owner. OpenURL moves the state from Closed to
 * Opened, Play and Pause switch between Playing and Paused, and Stop returns to Opened and hides
 * the window. Each successful transition raises an event to every registered callback, and a media
 * failure goes through Stop. Position and size are kept as owner-relative values and applied by
 * UpdatePosition, which callers run again when the owner moves or minimizes.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Meltazo
{
	/// <summary>
	/// A window owned by the main window that plays a media file over a page
	/// </summary>
	public partial class CTMediaPlayerWindow : Window
	{
		private enum PlayerState { Closed, Opened, Playing, Paused }

		private PlayerState State = PlayerState.Closed;
		private MalCTMediaPlayerEventDelegate PlayerCallback = null;
		private string EndpointID = null;
		private Point PlayerRelativePoint = new Point(0, 0);
		private Size PlayerSize = new Size(0, 0);
		private bool SizeIsZero = false;

		public CTMediaPlayerWindow(Window AOwner)
		{
			InitializeComponent();
			Owner = AOwner;
		}

		public bool IsPlayerActive
		{
			get { return (State == PlayerState.Playing) || (State == PlayerState.Paused); }
		}

		public void RegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallback)
		{
			// Delegates combine, so registering the same callback twice makes it fire twice; each
			// removal drops one registration.
			PlayerCallback += ACallback;
		}

		public void UnRegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallback)
		{
			PlayerCallback -= ACallback;
		}

		private void NotifyCallback(MalCTMediaPlayerEventType AEventType)
		{
			if (PlayerCallback != null)
				PlayerCallback(AEventType);
		}

		// The audio session of an open media ends when the playback endpoint changes
		public void SetEndpointID(string AEndpointID)
		{
			// The first ID set never counts as a change. Example: ID "A" while playing, then "B",
			// reports AudioSessionDeviceRemoved; setting "A" again, or changing the ID while only
			// Opened, reports nothing.
			bool changed = (EndpointID != null) && (EndpointID != AEndpointID);
			EndpointID = AEndpointID;
			if (changed && IsPlayerActive)
				NotifyCallback(MalCTMediaPlayerEventType.AudioSessionDeviceRemoved);
		}

		public void OpenURL(string AURL)
		{
			mediaPlayer.Source = new Uri(AURL, UriKind.RelativeOrAbsolute);
			State = PlayerState.Opened;
		}

		// Point relative to the owner window
		public void SetPlayerRelativePoint(double AX, double AY)
		{
			PlayerRelativePoint = new Point(AX, AY);
		}

		public void SetPlayerSize(double AWidth, double AHeight)
		{
			PlayerSize = new Size(AWidth, AHeight);
		}

		// false shrinks the window to nothing (owner minimizing), true gives it back the player size
		public void SetWindowSizeToZero(bool ARestore)
		{
			SizeIsZero = !ARestore;
			UpdatePosition();
		}

		public void UpdatePosition()
		{
			try
			{
				PresentationSource source = PresentationSource.FromVisual(Owner);
				if (source == null)
					return;
				// PointToScreen gives device pixels, while Left and Top are device-independent
				// units, so the point goes through TransformFromDevice; with no presentation
				// source, because the owner is not shown, nothing moves.
				Point pt = source.CompositionTarget.TransformFromDevice.Transform(Owner.PointToScreen(PlayerRelativePoint));
				Left = pt.X;
				Top = pt.Y;
				Width = SizeIsZero ? 0 : PlayerSize.Width;
				Height = SizeIsZero ? 0 : PlayerSize.Height;
			}
			catch
			{
				Util.PrintDebug("Failed to set CTMediaPlayerWindow position");
			}
		}

		public void Play()
		{
			// Closed means no source has been opened yet; from Opened or Paused this starts
			// playback.
			if (State == PlayerState.Closed)
				return;
			mediaPlayer.Play();
			State = PlayerState.Playing;
			NotifyCallback(MalCTMediaPlayerEventType.PlaybackStarted);
		}

		public void Pause()
		{
			if (State != PlayerState.Playing)
				return;
			mediaPlayer.Pause();
			State = PlayerState.Paused;
			NotifyCallback(MalCTMediaPlayerEventType.PlaybackPaused);
		}

		public void Stop()
		{
			if (!IsPlayerActive)
				return;
			mediaPlayer.Stop();
			State = PlayerState.Opened;
			Hide();
			NotifyCallback(MalCTMediaPlayerEventType.PlaybackStopped);
		}

		private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
		{
			// The state stays Playing, so IsPlayerActive stays true until a Stop.
			NotifyCallback(MalCTMediaPlayerEventType.PlaybackCompleted);
		}

		private void mediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			Util.PrintDebug("CTMediaPlayerWindow: " + e.ErrorException.Message);
			// Stop does nothing when the failure comes before Play, so the state then stays
			// Opened.
			Stop();
		}

		protected override void OnClosed(EventArgs e)
		{
			mediaPlayer.Close();
			base.OnClosed(e);
		}
	}
}
