/*
 * Keeps at most one media player window in a static field. Creation is skipped while a window
 * exists, and the window's Closed event clears the field so a later call can build a new one. The
 * other calls do nothing when no window exists.
 */
using System;
using System.Windows;

namespace Meltazo
{
	/// <summary>
	/// Owns the single media player window of the application
	/// </summary>
	static class CTSingleMediaPlayerMgr
	{
		private static CTMediaPlayerWindow MediaPlayerWindow = null;

		public static void CreateCTMediaPlayerWindow(Window AOwner)
		{
			if (MediaPlayerWindow != null)
				return;
			MediaPlayerWindow = new CTMediaPlayerWindow(AOwner);
			MediaPlayerWindow.Closed += delegate(object sender, EventArgs e) { MediaPlayerWindow = null; };
		}

		public static CTMediaPlayerWindow GetCTMediaPlayerWindow()
		{
			return MediaPlayerWindow;
		}

		public static void PauseAllCTMediaPlayers()
		{
			if (MediaPlayerWindow != null)
				MediaPlayerWindow.Pause();
		}

		public static void StopAllCTMediaPlayers()
		{
			if (MediaPlayerWindow != null)
				MediaPlayerWindow.Stop();
		}

		public static void CloseCTMediaPlayerWindow()
		{
			if (MediaPlayerWindow != null)
				MediaPlayerWindow.Close();
		}
	}
}
