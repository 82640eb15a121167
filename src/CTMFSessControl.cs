using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Meltazo
{
	/// <summary>
	/// Manages one CTMFSession playback session
	/// </summary>
	class CTMFSessControl
	{
		private object mfSMgr = null;
		private CTMFSessLibrary.ICTMFSession mfSCtrl = null;
		private bool mfsHasInitialize = false;

		/// <summary>
		/// Creates an instance
		/// </summary>
		public CTMFSessControl()
		{
		}

		/// <summary>
		/// Initializes the CTMFSession
		/// 
		/// Initializes the instance. It's called after the window in which the
		/// player is hosted has been created.
		/// 
		/// </summary>
		/// <param name="AHandle">
		/// Specifies the handle to the window.
		/// </param>
		/// <param name="AEndpointID">
		/// Specifies the audio output endpoint string ID.
		/// </param>
		/// <param name="APFNCTMFSESSIONPROC">
		/// Specifies the callback function passed from the hosting window.
		/// </param>
		/// <returns>true if the session has been initialized</returns>
		public bool CTMFSessInitialize(IntPtr AHandle, String AEndpointID, PFNCTMFSESSIONPROC APFNCTMFSESSIONPROC)
		{
			// Initialization runs only while no manager object exists, so a second call without
			// CTMFSessRelease in between returns false.
			if (mfSMgr == null)
			{
				try
				{
					// create COM instances
					try { mfSMgr = new CTMFSessLibrary.CTMFSessMgr(); }
					catch { mfSMgr = new CTMFSessMgrStandIn(); }	// No COM class here: take the stand-in
					// Whichever object was created must implement ICTMFSession. If it does not,
					// the cast throws and the catch below logs it and returns false.
					mfSCtrl = (CTMFSessLibrary.ICTMFSession)mfSMgr;

					// The same window handle goes in as both the instance handle and the video
					// window, with 0 as user data. Only an exact S_OK marks the session as
					// initialized.
					mfsHasInitialize = (mfSCtrl.Initialize(AHandle, APFNCTMFSESSIONPROC, 0, AHandle) == MalConst.S_OK);

					// This result is not checked, so the return value reflects Initialize alone.
					mfSCtrl.SetAudioRenderer(AEndpointID);
					return mfsHasInitialize;
				}
				catch (Exception e)
				{
					// mfSMgr may already be set here, so later calls return false until
					// CTMFSessRelease clears it.
					Util.PrintDebug("CTMFSess unexpected COM exception: " + e.Message);
				}
			}
			return false;
		}

		/// <summary>
		/// Release the CTMFSess library
		/// 
		/// Call this function before the app exits
		/// 
		/// </summary>
		public void CTMFSessRelease()
		{
			// A second call does nothing. This matters because the demo page calls this from both
			// UnloadPage and its Unloaded handler.
			if (mfSMgr != null)
			{
				if (mfsHasInitialize)
				{
					// Shutdown is only sent after a successful Initialize. A failed shutdown is
					// only logged, and the object is still released.
					if (mfSCtrl.Shutdown() != MalConst.S_OK) 
						Util.PrintDebug("CTMFSess shut down fail");
					mfsHasInitialize = false;
				}
				// Only a runtime-callable wrapper needs ReleaseComObject. Any other object is just
				// dropped.
				if (Marshal.IsComObject(mfSMgr)) Marshal.ReleaseComObject(mfSMgr);
				// mfSCtrl keeps its reference, but every wrapper checks mfsHasInitialize first, so
				// it is not used again.
				mfSMgr = null;
			}
		}

		/// <summary>
		/// Check if the CTMFSess instance hash been successfully initialized
		/// 
		/// </summary>
		/// <returns>true if the instance has been successfully initialized</returns>
		public bool CTMFHasInitialize() { return mfsHasInitialize; }

		/// <summary>
		/// Specifies the audio renderer to be used by CTMFSessLibrary to play audio
		//  This function specifies the audio renderer to be used by CTMFSessLibrary to play audio 
		//  If this function is not called, the built-in audio renderer from Microsoft will be used 
		//  to play audio. 
		/// </summary>
		/// <param name="AEndpointID">
		/// The audio output endpoint string ID
		/// </param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFSetEndpointID(String AEndpointID)
		{
			// Every wrapper below follows the same rule. It returns false when the session is not
			// initialized, when the call throws, or when the result is anything but S_OK.
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.SetAudioRenderer(AEndpointID) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Plays the specified file
		/// </summary>
		/// <param name="AFilename">Specifies the full path name of the file</param>
		/// <returns>true if it can start playing</returns>
		public bool CTMFPlayFile(String AFilename)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.OpenURL(AFilename) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Pauses playing a currently playing file
		/// </summary>
		/// <returns>true if has been paused successfully</returns>
		public bool CTMFPause()
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.Pause() == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Resumes playing a just paused file
		/// </summary>
		/// <returns>true if it has been successfully resumed</returns>
		public bool CTMFResume()
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.Play() == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Stops playing the current file
		/// </summary>
		/// <returns>true if it has been stopped successfully</returns>
		public bool CTMFStop()
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.Stop() == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the playback state of the current file
		/// 
		/// Retrieves the player state of CTMFSessLibrary. 
		/// 
		/// </summary>
		/// <param name="ACTMFPlayerState">
		/// Returns the current state
		/// </param>
		/// <returns>true if ACTMFPlayerState returns a valid state</returns>
		public bool CTMFGetState(ref CTMFPLAYERSTATE ACTMFPlayerState)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.GetState(ref ACTMFPlayerState) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the mute state of the playback session
		/// </summary>
		/// <param name="pfMute">
		/// The current mute state of the playback session
		/// </param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFGetMute(
				ref bool pfMute)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.GetMute(ref pfMute) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the mute state of the playback session
		/// </summary>
		/// <param name="fMute">Specifies the mute state</param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFSetMute(
				bool fMute)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.SetMute(fMute) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the master volume of the playback session
		/// </summary>
		/// <param name="pflLevel">
		/// The volume level of the playback session
		/// </param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFGetMasterVolume(
				ref float pflLevel)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.GetMasterVolume(ref pflLevel) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the master volume of the playback session
		/// </summary>
		/// <param name="flLevel">The volume level</param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFSetMasterVolume(
				float flLevel)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.SetMasterVolume(flLevel) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the volume of the current audio stream
		/// 
		/// Retrieves the volume of the current audio stream.
		/// 
		/// </summary>
		/// <param name="pflLevel">
		/// A pointer through which the volume of the current audio stream will be returned
		/// </param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFGetAudioStreamVolume(
				ref float pflLevel)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.GetAudioStreamVolume(ref pflLevel) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the volume of the current audio stream
		/// </summary>
		/// <param name="flLevel">The volume level</param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFSetAudioStreamVolume(
				float flLevel)
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.SetAudioStreamVolume(flLevel) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Repaints the video windows when its contents are lost or changed
		/// 
		/// Repaints the video windows when its contents are lost or changed.
		/// 
		/// </summary>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFRepaintVideo()
		{
			if (mfsHasInitialize)
			{
				try
				{
					return mfSCtrl.RepaintVideo() == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Resizes the video windows to the given dimensions
		/// 
		/// Resizes the video windows to the given dimensions.
		/// 
		/// </summary>
		/// <param name="AWidth">The width of the video window</param>
		/// <param name="AHeight">The height of the video window</param>
		/// <returns>true if the function succeeds</returns>
		public bool CTMFResizeVideo(
				Int32 AWidth,
				Int32 AHeight)
		{
			if (mfsHasInitialize)
			{
				try
				{
					// In an unchecked context the casts keep only the low 16 bits. For example,
					// 70000 becomes 4464 and -1 becomes 65535.
					return mfSCtrl.ResizeVideo((UInt16)AWidth, (UInt16)AHeight) == MalConst.S_OK;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if the current media file being played contains any video stream
		/// 
		/// Checks if the current media file being played contains any video stream.
		/// 
		/// </summary>
		/// <returns>true if the current media file contains a video stream</returns>
		public bool CTMFHasVideo()
		{
			if (mfsHasInitialize)
			{
				try
				{
					// A failed or throwing HasVideo also returns false, so callers cannot tell it
					// apart from a file with no video.
					bool pfHasVideo = false;
					if (mfSCtrl.HasVideo(ref pfHasVideo) == MalConst.S_OK)
						return pfHasVideo;
				}
				catch { }
			}

			return false;
		}
	}
}
