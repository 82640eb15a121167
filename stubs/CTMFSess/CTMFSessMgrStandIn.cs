// Stand-in for the driver's media-session COM server (the CTMFSessLibrary.CTMFSessMgr coclass): a player that decodes nothing.
// It keeps the session's renderer endpoint, opened file, player state, master volume, mute and stream volume; it opens only
// a file that exists and starts it; having no decoder, it finds no length in any file, so a file ends as soon as it starts.
// Compiled into SBE, beside the declarations it implements; CTMFSessControl takes it where the COM class cannot be created.
using System;
using System.IO;

namespace Meltazo
{
	class CTMFSessMgrStandIn : CTMFSessLibrary.ICTMFSession
	{
		const int E_FAIL = unchecked((int)0x80004005);

		PFNCTMFSESSIONPROC Callback;
		Int32 UserData;
		String EndpointID;
		String URL;
		CTMFPLAYERSTATE State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Closed;
		bool Mute;
		float MasterVolume = 1, StreamVolume = 1;

		void Report(CTMFSESSIONPROCMSG AMsg)
		{
			if (Callback != null)
				Callback(AMsg, 0, UserData);
		}

		public int Initialize(IntPtr hInstance, PFNCTMFSESSIONPROC pfnCTMFSessionProc, Int32 lparamUserData, IntPtr hwndVideo)
		{
			Callback = pfnCTMFSessionProc;
			UserData = lparamUserData;
			State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Ready;
			return MalConst.S_OK;
		}

		public int SetAudioRenderer(String lpcwszAudioOutputEndpointID)
		{
			EndpointID = lpcwszAudioOutputEndpointID;
			return MalConst.S_OK;
		}

		public int GetState(ref CTMFPLAYERSTATE pCTMFPlayerState)
		{
			pCTMFPlayerState = State;
			return MalConst.S_OK;
		}

		public int OpenURL(String lpcszURL)
		{
			if (!File.Exists(lpcszURL))
				return E_FAIL;
			URL = lpcszURL;
			return Play();
		}

		public int Play()
		{
			if (URL == null)
				return E_FAIL;
			Util.PrintDebug("CTMFSess stand-in plays " + URL + " on " + EndpointID);
			State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Started;
			Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted);
			if (State == CTMFPLAYERSTATE.CTMFPLAYERSTATE_Started)
			{
				State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Stopped;
				Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded);
			}
			return MalConst.S_OK;
		}

		public int Pause()
		{
			if (State != CTMFPLAYERSTATE.CTMFPLAYERSTATE_Started)
				return E_FAIL;
			State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Paused;
			Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionPaused);
			return MalConst.S_OK;
		}

		public int Stop()
		{
			if (URL == null)
				return E_FAIL;
			State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Stopped;
			Report(CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStopped);
			return MalConst.S_OK;
		}

		public int Shutdown()
		{
			URL = null;
			State = CTMFPLAYERSTATE.CTMFPLAYERSTATE_Closed;
			return MalConst.S_OK;
		}

		public int GetMute(ref bool pfMute) { pfMute = Mute; return MalConst.S_OK; }
		public int SetMute(bool fMute) { Mute = fMute; return MalConst.S_OK; }
		public int GetMasterVolume(ref float pflLevel) { pflLevel = MasterVolume; return MalConst.S_OK; }
		public int SetMasterVolume(float flLevel) { MasterVolume = flLevel; return MalConst.S_OK; }
		public int GetAudioStreamVolume(ref float pflLevel) { pflLevel = StreamVolume; return MalConst.S_OK; }
		public int SetAudioStreamVolume(float flLevel) { StreamVolume = flLevel; return MalConst.S_OK; }

		// No video window: nothing to paint or size
		public int RepaintVideo() { return MalConst.S_OK; }
		public int ResizeVideo(UInt16 wWidth, UInt16 wHeight) { return MalConst.S_OK; }
		public int HasVideo(ref bool pfHasVideo) { pfHasVideo = false; return MalConst.S_OK; }
	}
}
