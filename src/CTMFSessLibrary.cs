using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Meltazo
{
	/// <summary>
	/// CTMFSessLibrary class is a wrapper around several COM interfaces 
	/// for using the CTMFSessLibrary.
	/// 
	/// CTMFSessLibrary provides some simple functions to manage audio playback.
	/// </summary>
	class CTMFSessLibrary
	{
		/// <summary>
		/// API result codes
		/// </summary>
		public enum CTINTRFCRESULT:System.UInt32
		{
			/// <summary>
			/// The function succeeded.
			/// </summary>
			CTINTRFCRESULT_Success = 0,
			/// <summary>
			/// The library could not be loaded. The associated DLL file is likely missing or mis-named.
			/// </summary>
			CTINTRFCRESULT_CannotLoadLibrary = 1,
			/// <summary>
			/// The specified library is not in the object library.
			/// </summary>
			CTINTRFCRESULT_UnrecognizedLibrary = 2,
			/// <summary>
			/// The library was loaded but the specified component was not found inside.
			/// </summary>
			CTINTRFCRESULT_CannotCreateComponent = 3  ,
			/// <summary>
			/// The specified interface is not in the object library.
			/// </summary>
			CTINTRFCRESULT_CannotCreateInterface = 4 ,
			/// <summary>
			/// A library for the component was found but the component was not actually enumerated in its InitInstance() call.
			/// </summary>
			CTINTRFCRESULT_ComponentNotRegistered = 5 ,
			/// <summary>
			/// The specified CLSID is no good.
			/// </summary>
			CTINTRFCRESULT_InvalidCLSID = 6 ,
			/// <summary>
			/// The specified CLSID in string form is no good.
			/// </summary>
			CTINTRFCRESULT_InvalidCLSIDString = 7 ,
			/// <summary>
			/// The specified object ID is no good.
			/// </summary>
			CTINTRFCRESULT_InvalidObjectID = 8,
			/// <summary>
			/// The specified object ID string is no good.
			/// </summary>
			CTINTRFCRESULT_InvalidObjectIDString = 9 ,
			/// <summary>
			/// The specified buffer is too small.
			/// </summary>
			CTINTRFCRESULT_BufferTooSmall = 10 ,
			/// <summary>
			/// The specified function failed internally.
			/// </summary>
			CTINTRFCRESULT_OperationFailed = 11 ,
			/// <summary>
			/// Invalid parameter was passed to the specified function.
			/// </summary>
			CTINTRFCRESULT_BadParam = 12,
			/// <summary>
			/// Cannot register or de-register components.
			/// </summary>
			CTINTRFCRESULT_CannotPerformRegistryOperations = 13 ,
			/// <summary>
			/// Access was denied.
			/// </summary>
			CTINTRFCRESULT_AccessDenied = 14 ,
			/// <summary>
			/// Some Ini file operations have failed.
			/// </summary>
			CTINTRFCRESULT_CannotPerformIniFileOperations = 15 ,
			/// <summary>
			/// Not licensed.
			/// </summary>
			CTINTRFCRESULT_NotLicensed = 16 ,

			/// <summary>
			/// No description available.
			/// </summary>
			CTINTRFCRESULT_UnknownError = 0xffffffff
		};

		/// <summary>
		/// The COM interface defined in CTMFSessLibrary_i.c
		/// </summary>
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
		Guid("EE391CA9-5FF4-4f24-8C95-4A189F038F57")]
		public interface ICTMFSession
		{
			/// <summary>
			/// Initializes CTMFSessLibrary
			/// 
			/// This function must be called once first before using CTMFSessLibrary to
			/// start the MMCSS according to MF SDK. You can call the ShutDown function to
			/// shut the MMCSS down or you can simply release it by calling Release.
			/// 
			/// </summary>
			/// <param name="hInstance">The handle of the hosting application or DLL</param>
			/// <param name="pfnCTMFSessionProc">A pointer to the callback function</param>
			/// <param name="lparamUserData">The user data</param>
			/// <param name="hwndVideo">The handle of the video window</param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int Initialize(
					[In]IntPtr hInstance,
					[In, MarshalAs(UnmanagedType.FunctionPtr)] PFNCTMFSESSIONPROC pfnCTMFSessionProc,
					[In] Int32 lparamUserData,
					[In]IntPtr hwndVideo);
			/// <summary>
			/// Specifies the audio renderer to be used by CTMFSessLibrary to play audio
			//  This function specifies the audio renderer to be used by CTMFSessLibrary to play audio 
			//  If this function is not called, the built-in audio renderer from Microsoft will be used 
			//  to play audio. 
			/// </summary>
			/// <param name="lpcwszAudioOutputEndpointID">
			/// The audio output endpoint string ID
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int SetAudioRenderer(
					[In,MarshalAs(UnmanagedType.BStr)] String lpcwszAudioOutputEndpointID);
			/// <summary>
			/// Retrieves the player state of CTMFSessLibrary
			/// 
			/// This function retrieves the player state of CTMFSessLibrary. 
			/// 
			/// </summary>
			/// <param name="pCTMFPlayerState">
			/// A pointer through which the player state will be returned
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int GetState(
					[In, Out] ref CTMFPLAYERSTATE pCTMFPlayerState);
			/// <summary>
			/// Opens a media file for playback
			/// 
			/// This function opens a media file for playback.
			/// 
			/// </summary>
			/// <param name="lpcszURL">
			/// The full string path of the media file to be opened.
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int OpenURL(
					[In, MarshalAs(UnmanagedType.BStr)] String lpcszURL);
			/// <summary>
			/// Instructs CTMFSessLibrary to play a open media file
			/// </summary>
			/// <returns>>=0 for success, <0 for failure </returns>
			int Play();
			/// <summary>
			/// Instructs CTMFSessLibrary to pause a playing media file
			/// </summary>
			/// <returns>>=0 for success, <0 for failure </returns>
			int Pause();
			/// <summary>
			/// Instructs CTMFSessLibrary to stop a playing or paused media file
			/// </summary>
			/// <returns>>=0 for success, <0 for failure </returns>
			int Stop();
			/// <summary>
			/// Shuts down CTMFSessLibrary to release all the decoders
			/// </summary>
			/// <returns>>=0 for success, <0 for failure </returns>
			int Shutdown();
			/// <summary>
			/// Retrieves the mute state of the playback session
			/// </summary>
			/// <param name="pfMute">
			/// The current mute state of the playback session
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int GetMute(
					ref bool pfMute);
			/// <summary>
			/// Sets the mute state of the playback session
			/// </summary>
			/// <param name="fMute">Specifies the mute state</param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int SetMute(
					bool fMute);
			/// <summary>
			/// Retrieves the master volume of the playback session
			/// </summary>
			/// <param name="pflLevel">
			/// The volume level of the playback session
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int GetMasterVolume(
					ref float pflLevel);
			/// <summary>
			/// Sets the master volume of the playback session
			/// </summary>
			/// <param name="flLevel">The volume level</param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int SetMasterVolume(
					float flLevel);
			/// <summary>
			/// Retrieves the volume of the current audio stream
			/// 
			/// Retrieves the volume of the current audio stream.
			/// 
			/// </summary>
			/// <param name="pflLevel">
			/// A pointer through which the volume of the current audio stream will be returned
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int GetAudioStreamVolume(
					ref float pflLevel);
			/// <summary>
			/// Sets the volume of the current audio stream
			/// </summary>
			/// <param name="flLevel">The volume level</param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int SetAudioStreamVolume(
					float flLevel);
			/// <summary>
			/// Repaints the video windows when its contents are lost or changed
			/// 
			/// Repaints the video windows when its contents are lost or changed.
			/// 
			/// </summary>
			/// <returns>>=0 for success, <0 for failure </returns>
			int RepaintVideo();
			/// <summary>
			/// Resizes the video windows to the given dimensions
			/// 
			/// Resizes the video windows to the given dimensions.
			/// 
			/// </summary>
			/// <param name="wWidth">The width of the video window</param>
			/// <param name="wHeight">The height of the video window</param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int ResizeVideo(
					UInt16 wWidth,
					UInt16 wHeight);
			/// <summary>
			/// Checks if the current media file being played contains any video stream
			/// 
			/// Checks if the current media file being played contains any video stream.
			/// 
			/// </summary>
			/// <param name="pfHasVideo">
			/// A pointer through which the result of this function will be returned.
			/// </param>
			/// <returns>>=0 for success, <0 for failure </returns>
			int HasVideo(
					ref bool pfHasVideo);
		};

		/// <summary>
		/// The COM class that implements ICTMFSession.
		/// Its real CLSID is not known: this GUID is our own.
		/// </summary>
		[ComImport, Guid("D3CC607C-C9A5-47AC-B926-E02D63E2332E")]
		public class CTMFSessMgr
		{
		}
	}
}
