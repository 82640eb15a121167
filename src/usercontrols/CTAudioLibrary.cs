/*
 * Wraps the MalcolmLegacy native audio-endpoint calls for reading and setting master volume, mute,
 * mic boost and automatic gain control, and for monitoring one endpoint's input through another.
 * The constructor registers a device-notification callback, and ShutDown releases the callbacks
 * and stops any monitor session. The Windows default playback endpoint is cached in
 * WindowsPlaybackEndptID, and its native volume callback is registered once and moved by
 * UpdateWindowsPlaybackEndptID. Native callbacks marshal their data and forward it to C# events.
 * Mic boost and AGC work through handles that the Register methods open, the Get/Set methods use
 * and the Unregister methods close.
 */
using System;
using System.Runtime.InteropServices;

using System.Threading;

using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
////////////////////////////////// CTAudioLibrary ///////////////////////////////////////////
public class CTAudioLibrary 
{
  //Callback and Event Handling
  private MalcolmLegacy.PFNCTREGISTERVOLUMEPROC WindowsPlaybackVolumeCallbackProc;
    
  /// <summary>
  /// Raised by WindowsPlaybackVolumeCallbackProcedure only for notifications whose endpoint matches
  /// WindowsPlaybackEndptID; RegisterPlaybackMasterVolumeCallback adds its subscribers.
  /// </summary>
  private event AudioLibMasterVolumeCallbackHandle WindowsPlaybackVolumeCallback;

  /// <summary>
  /// The native side keeps a pointer to this delegate, so it is held in a field to stay reachable
  /// while the registration lives.
  /// </summary>
  private MalcolmLegacy.PFNCTREGISTERNOTIFYPROC DeviceNotifyProc;

  /// <summary>
  /// Raised by DeviceNotifyProcedure for every device notification, with no filtering.
  /// </summary>
  private event AudioLibDeviceNotifyCallbackHandle AudioLibDeviceNotifyCallback;

  public static int AUDIOLIB_MSG_CALLBACK = 1025;
  
  /// <summary>
  /// Passed as the context value to the mic boost and AGC set calls.
  /// </summary>
  public System.Guid CTAppGUID = new System.Guid("5151294E-8B76-4FD9-9136-A74E6693A8F1");
  /// <summary>
  /// Passed as the context value to every master volume and mute set call in this class.
  /// </summary>
  private System.Guid CTAppMasterVolGUID = new System.Guid("749c1284-ddc2-4100-affd-721d9ab1e8fe");

  //CodeTap Audio EndpointID for Windows Default Devices
  private string WindowsPlaybackEndptID = "";
  /// <summary>
  /// Non-zero once a native volume callback is registered for WindowsPlaybackEndptID;
  /// UpdateWindowsPlaybackEndptID unregisters it before switching endpoints.
  /// </summary>
  private IntPtr WindowsPlaybackVolHandle = IntPtr.Zero;

  /// <summary>
  /// Per-role recording default IDs: IsWindowsRecordingEndpointID fills the empty ones lazily, and
  /// UpdateWindowsRecordingEndptID replaces them.
  /// </summary>
  private string WinRecordingConsoleEndptID = "";
  private string WinRecordingMultimediaEndptID = "";
  private string WinRecordingCommunicationsEndptID = "";
  
  //CodeTap Device Notification Callback
  private IntPtr DeviceNotifyHandle = IntPtr.Zero;  //CodeTap Handle
  /// <summary>
  /// Records whether the constructor's registration succeeded, so UnregisterAllCallback only
  /// unregisters a registration that exists.
  /// </summary>
  private bool DeviceNotifyRegistered = false;
  
  //Current EndpointID
  private string CurrentPlaybackEndptID = "";
  private string CurrentActivePlaybackEndptID = "";
  private string CurrentRecordingEndptID = "";
  
  private string CurrentAdapterName = "";
  private string CurrentHardwareID = "";
  
  /// <summary>
  /// Zero means no monitor session is running; StartMonitorAudioInputEndpoint refuses to start
  /// while it is non-zero.
  /// </summary>
  private IntPtr MonitorHandle = IntPtr.Zero;

  public CTAudioLibrary()
  {
    DeviceNotifyProc = new MalcolmLegacy.PFNCTREGISTERNOTIFYPROC(DeviceNotifyProcedure);
    WindowsPlaybackVolumeCallbackProc = new MalcolmLegacy.PFNCTREGISTERVOLUMEPROC(WindowsPlaybackVolumeCallbackProcedure); 

    MalcolmProductID MalID = ProductInfo.GetMalcolmProductID();

    // A failed registration throws nothing; it only leaves DeviceNotifyRegistered false.
    DeviceNotifyRegistered = (MalcolmLegacy.CSCTRegisterNotificationCallback(DeviceNotifyProc, 0, ref DeviceNotifyHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);                         
  }
  
  //Shutdown AudioLibrary
  public void ShutDown()
  {	 
    // Callbacks are unregistered first, then any monitor session is stopped.
    UnregisterAllCallback();  
    
    StopMonitorAudioInputEndpoint();
  }  

  /// <summary>
  /// This and the four properties below only store and return values; no method in this class reads
  /// them.
  /// </summary>
  public string PlaybackEndpointID
  {
    get { return CurrentPlaybackEndptID; } 
    set { CurrentPlaybackEndptID = value; }
  }

  public string ActivePlaybackEndpointID
  {
    get { return CurrentActivePlaybackEndptID; }
    set { CurrentActivePlaybackEndptID = value; }
  }
  
  public string RecordingEndpointID
  {
    get { return CurrentRecordingEndptID; }
    set { CurrentRecordingEndptID = value; }
  }
  
  public string AdapterName
  {
    get { return CurrentAdapterName; }
    set { CurrentAdapterName = value; }
  }

  public string HardwareID
  {
    get { return CurrentHardwareID; }
    set { CurrentHardwareID = value; }
  }
  
  //Audio Endpoint Monitor
  
  public bool StartMonitorAudioInputEndpoint(string APlaybackEndpointID, string ARecordingEndpointID, float AOutputVolume)
  {  	
  	// Refusing while a session runs keeps a second start from overwriting the handle of the first.
  	if (MonitorHandle != IntPtr.Zero)
  	  return false;
  	else
  	{
  		var fmt = new MalcolmLegacy.CTAUDENCODING();
			// dwSize carries the structure's marshalled size.
			fmt.dwSize = (uint)Marshal.SizeOf(fmt);
			fmt.guidCTAudEncoding = new System.Guid(MalcolmLegacy.CTAUDENCODING_Default);

      // The recording endpoint is passed before the playback endpoint. Returns true only when the
      // native result is Success, with MonitorHandle filled through the ref.
      return (MalcolmLegacy.CSCTStartMonitorAudioInputEndpointEx2(ARecordingEndpointID,
                                                      		    APlaybackEndpointID, uint.MaxValue, uint.MaxValue,
                                                      		    MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default, 
                                                      		    fmt, IntPtr.Zero, AOutputVolume, 	        
                                                              ref MonitorHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
    }    
  }

  public void StopMonitorAudioInputEndpoint()
  {
  	if (MonitorHandle != IntPtr.Zero)
    {      
      // The native result is ignored, and the handle is cleared anyway so a later start is
      // allowed.
      MalcolmLegacy.CSCTStopMonitorAudioInputEndpoint(MonitorHandle);
      						     
      MonitorHandle = IntPtr.Zero;
    }
  }
  
  //AudioLibEvents - Register, Handle
  
  //Register DeviceNotifyCallback
  public bool RegisterDeviceNotifyCallback(AudioLibDeviceNotifyCallbackHandle ACallbackHandle)
  {
    // Always returns true; this only adds a subscriber, because the native notification
    // registration happens in the constructor.
    AudioLibDeviceNotifyCallback += ACallbackHandle;
    
    return true;
  }

  public bool RegisterPlaybackMasterVolumeCallback(AudioLibMasterVolumeCallbackHandle ACallbackHandle)
  {
  	// Re-queries the Windows default console render endpoint on each call; if that comes back
  	// empty, no subscriber is added and the method returns false.
  	WindowsPlaybackEndptID = MalLgcyLib.GetWindowDefaultEndpointID(MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console);
  	
  	if (WindowsPlaybackEndptID != "")
    {
      WindowsPlaybackVolumeCallback += ACallbackHandle;
	  
	    // The native callback is registered only the first time; later subscribers join the
	    // existing event and get true.
	    if (WindowsPlaybackVolHandle == IntPtr.Zero)    
        return (MalcolmLegacy.CSCTRegisterVolumeCallback(WindowsPlaybackEndptID, 
												  		               WindowsPlaybackVolumeCallbackProc, 
												                       0,
												             ref WindowsPlaybackVolHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
	    else
	      return true;              
    }
  	else
      return false;
  }
  
  //Update WindowsPlaybackEndpointID and Register the Callback
  public bool UpdateWindowsPlaybackEndptID(string AEndpointID, ref bool AResult)
  {
    // Returns false and does nothing when the ID is unchanged. Otherwise it returns true, and
    // AResult reports whether re-registration succeeded. For example, switching to "" unregisters,
    // stores "", sets AResult false and returns true.
    if (WindowsPlaybackEndptID != AEndpointID)
    {
      if (WindowsPlaybackVolHandle != IntPtr.Zero)
      {
        MalcolmLegacy.CSCTUnregisterVolumeCallback(WindowsPlaybackVolHandle);
        WindowsPlaybackVolHandle = IntPtr.Zero;
      }
      
      WindowsPlaybackEndptID = AEndpointID;
      
      if (WindowsPlaybackEndptID != "")
        AResult = (MalcolmLegacy.CSCTRegisterVolumeCallback(WindowsPlaybackEndptID, 
												  		                  WindowsPlaybackVolumeCallbackProc, 
												                          0,
												                ref WindowsPlaybackVolHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);						  	
      else
        AResult = false;

      return true;
    }
    else
      return false;
  }
  
  public bool UpdateWindowsRecordingEndptID(string AEndpointID, MalcolmLegacy.CTAUDENDPOINTROLE AAudEndpointRole)
  {
  	// Snapshot of the three IDs before the change. The method returns true when the concatenation
  	// differs afterwards; a role outside the three cases changes nothing and returns false.
  	string TmpStrID = WinRecordingConsoleEndptID + WinRecordingMultimediaEndptID + WinRecordingCommunicationsEndptID;
  	switch (AAudEndpointRole)
    {
      case MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console: WinRecordingConsoleEndptID = AEndpointID; break;
      case MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Multimedia: WinRecordingMultimediaEndptID = AEndpointID; break;
      case MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Communications: WinRecordingCommunicationsEndptID = AEndpointID; break;
    }
    
    return (TmpStrID != (WinRecordingConsoleEndptID + WinRecordingMultimediaEndptID + WinRecordingCommunicationsEndptID));
  }
  
  //Unregister All CallbackProc
  private void UnregisterAllCallback()
  {	 	
	  if (WindowsPlaybackVolHandle != IntPtr.Zero) MalcolmLegacy.CSCTUnregisterVolumeCallback(WindowsPlaybackVolHandle);
	
	  // A failed unregistration is only logged.
	  if (DeviceNotifyRegistered)							
		  if (MalcolmLegacy.CSCTUnregisterNotificationCallback(DeviceNotifyHandle) != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success) 
			  Util.PrintDebug("Error: Unregister Notification Callback");	 		
  }    

  //MasterVolume Callback and CallbackProcedure
  
  //Register MasterVolumeCallback
  public bool RegisterMasterVolumeCallback(string AEndpointID, MalcolmLegacy.PFNCTREGISTERVOLUMEPROC ACallbackFunc, ref IntPtr AHandle)
  {
  	// An empty ID returns false without calling native code.
  	if (AEndpointID != "")
		  return (MalcolmLegacy.CSCTRegisterVolumeCallback(AEndpointID, ACallbackFunc, 0, ref AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
		else
		  return false;
  }

  //Unregister MasterVolumeCallback
  public bool UnregisterMasterVolumeCallback(IntPtr AHandle)
  {	 	
	  return (MalcolmLegacy.CSCTUnregisterVolumeCallback(AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
  }  
  
  //Volume and Mute value
  //Return from 0 - 1
  public float GetMasterVolumeLevel(string AEndpointID)
  {
    // An empty ID and a failed native read both return 0, which looks the same to callers as a
    // volume of zero.
    if (AEndpointID != "")
    {
      float Value = 0;
  	  if (MalcolmLegacy.CSCTGetMasterVolume(AEndpointID, true, ref Value) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Value;  
  	  else
  	    return 0.0f;
    }
    else
      return 0.0f;
  }

  //Set MasterVolume from 0 - 1
  public void SetMasterVolumeLevel(string AEndpointID, float AValue)
  {
    if (AEndpointID != "")
    {
      // The outcome is only logged; callers get no result.
      if (MalcolmLegacy.CSCTSetMasterVolume(AEndpointID, true, AValue, ref CTAppMasterVolGUID) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)      
        Util.PrintDebug("Set Master Volume: " + AValue.ToString());      
      else      
        Util.PrintDebug("Fail to Set Master Volume: " + AEndpointID);
    }
  }
  
  public bool GetMasterVolumeMute(string AEndpointID)
  {
    // An empty ID or a failed read both report not muted.
    if (AEndpointID != "")
    {
      bool Mute = false;
  	  if (MalcolmLegacy.CSCTGetMute(AEndpointID, ref Mute) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Mute;  
  	  else
  	    return false;    	
    }
    else
      return false;
  }
  
  public void SetMasterVolumeMute(string AEndpointID, bool AMute)
  {
    if (AEndpointID != "")
    {
      if (MalcolmLegacy.CSCTSetMute(AEndpointID, AMute, ref CTAppMasterVolGUID) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
        Util.PrintDebug("Set Master Volume Mute: " + AMute.ToString());
      else
        Util.PrintDebug("Fail to Set Master Volume Mute: " + AEndpointID);
    }
  }  
    
  public bool RegisterMicBoostCallback(string AEndpointID, MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC ACallbackFunc, ref IntPtr AHandle)
  {  	
  	// AHandle receives the handle that GetMicBoostInfo, GetMicBoostValue and SetMicBoostValue use;
  	// UnregisterMicBoostCallback closes it. The endpoint ID is not checked for emptiness here.
  	uint MicNodeType = 1;
    int CallbackProcData = 0;
  	return (MalcolmLegacy.CSCTOpenKsNodeTypeVolumeOfAudioEndpoint(AEndpointID, MicNodeType, ACallbackFunc, CallbackProcData, ref AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);  	  	
  }
  
  public bool UnregisterMicBoostCallback(IntPtr AHandle)
  {  	
  	if (AHandle != IntPtr.Zero)
      return (MalcolmLegacy.CSCTCloseKsNodeTypeVolumeOfAudioEndpoint(AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
    else
    	return false;
  }        
  
  /// <summary>
  /// On success the ref parameters receive the dB range and step. With a zero handle they are left
  /// untouched and the method returns false.
  /// </summary>
  public bool GetMicBoostInfo(IntPtr AHandle, ref float AMinLevelDB, ref float AMaxLevelDB, ref float AStepDB)
  {
  	if (AHandle != IntPtr.Zero)
  	  return (MalcolmLegacy.CSCTGetLevelRangeOfKsNodeTypeVolumeOfAudioEndpoint(AHandle, 
  	  																			 ref AMinLevelDB, ref AMaxLevelDB, ref AStepDB) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);  	
  	else
  	  return false;  	
  }

  //Get MicBoostValue
  //Return Volume DB Value
  public float GetMicBoostValue(IntPtr AHandle)
  {
    // Returns 0 dB for a zero handle or a failed read, which looks the same as a real 0 dB level.
    if (AHandle != IntPtr.Zero)
    {
      bool Dummy = false;      
      float Value = 0;
  	  if (MalcolmLegacy.CSCTGetLevelOfKsNodeTypeVolumeOfAudioEndpoint(AHandle, Dummy, ref Value) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Value;  
  	  else
  	    return 0.0f;    	
    }
    else
      return 0.0f;
  }
    
  public bool SetMicBoostValue(IntPtr AHandle, float ANewLevelDB)
  {
    if (AHandle != IntPtr.Zero)
    {
      bool Dummy = false;
      // Logged before the call, so the message appears even when the set fails.
      Util.PrintDebug("Set Mic Boost Value: " + ANewLevelDB);
      return (MalcolmLegacy.CSCTSetLevelOfKsNodeTypeVolumeOfAudioEndpoint(AHandle, Dummy, ANewLevelDB, ref CTAppGUID) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
    }    
    else
      return false;    
  }
    
  /// <summary>
  /// AHandle receives the handle that GetMicAGCState and SetMicAGCValue use;
  /// UnregisterMicAGCCallback closes it.
  /// </summary>
  public bool RegisterMicAGCCallback(string AEndpointID, MalcolmLegacy.PFNCTREGISTERCONTROLCHANGEPROC ACallbackFunc, ref IntPtr AHandle)
  {
    uint MicNodeType = 0;
    int CallbackProcData = 0;
  	return (MalcolmLegacy.CSCTOpenKsNodeTypeAutoGainControlOfAudioEndpoint(AEndpointID, MicNodeType, ACallbackFunc, CallbackProcData, ref AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);  	  	
  }
  
  public bool UnregisterMicAGCCallback(IntPtr AHandle)
  {  	
  	if (AHandle != IntPtr.Zero)
      return (MalcolmLegacy.CSCTCloseKsNodeTypeAutoGainControlOfAudioEndpoint(AHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
    else
    	return false;
  }        
  
  /// <summary>
  /// False covers three cases: a zero handle, a failed read, or AGC disabled.
  /// </summary>
  public bool GetMicAGCState(IntPtr AHandle)
  {
  	if (AHandle != IntPtr.Zero)
  	{
  	  bool Result = false;
  	  
  	  if (MalcolmLegacy.CSCTGetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(AHandle, ref Result) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Result;
  	}
  	
  	return false;  	
  }

  public bool SetMicAGCValue(IntPtr AHandle, bool ANewEnable)
  {
    if (AHandle != IntPtr.Zero)    
      return (MalcolmLegacy.CSCTSetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(AHandle, ANewEnable, ref CTAppGUID) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
    else
      return false;    
  }
    
  //Windows Default Playback Device
  //Get WindowsPlaybackEndpointID
  public string GetWindowsPlaybackEndpointID()
  {
    // The ID last stored by RegisterPlaybackMasterVolumeCallback or UpdateWindowsPlaybackEndptID;
    // it is empty before either runs.
    return WindowsPlaybackEndptID;
  }
  
  public bool IsWindowsRecordingEndpointID(string AEndpointID)
  {
    // Only empty slots are queried, so a slot whose lookup returned empty is queried again on the
    // next call.
    if (WinRecordingConsoleEndptID == "")
      WinRecordingConsoleEndptID = MalLgcyLib.GetWindowDefaultEndpointID(MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console);  	
  		
    if (WinRecordingMultimediaEndptID == "")
      WinRecordingMultimediaEndptID = MalLgcyLib.GetWindowDefaultEndpointID(MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Multimedia);
  		
    if (WinRecordingCommunicationsEndptID == "")
      WinRecordingCommunicationsEndptID = MalLgcyLib.GetWindowDefaultEndpointID(MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Communications);
  		
    // True only when the ID equals all three role defaults. If console and multimedia match but
    // communications differs, the result is false.
    return ((AEndpointID == WinRecordingConsoleEndptID) && (AEndpointID == WinRecordingMultimediaEndptID) && (AEndpointID == WinRecordingCommunicationsEndptID));
  }  
  
  //Get WindowsPlaybackVolume
  public double GetWindowsPlaybackVolume()
  {
  	// Unlike GetMasterVolumeLevel, failure returns -1, so callers can tell it apart from a volume
  	// of 0.
  	if (WindowsPlaybackEndptID != "")
    {      
      float Volume = 0;  	  
  	  if (MalcolmLegacy.CSCTGetMasterVolume(WindowsPlaybackEndptID, true, ref Volume) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Volume;  
  	  else
  	    return -1.0d;
    }
    else
      return -1.0d;  	
  }  
  
  public void SetWindowsPlaybackVolume(double AVolume)
  {
  	if (WindowsPlaybackEndptID != "")
    {      
      Util.PrintDebug("Set Master Volume " + AVolume.ToString());
      // The volume is narrowed to float, and the native result is ignored.
      MalcolmLegacy.CSCTSetMasterVolume(WindowsPlaybackEndptID, true, (float)AVolume, ref CTAppMasterVolGUID);
    }
  }

  public bool GetWindowsPlaybackMute()
  {
  	if (WindowsPlaybackEndptID != "")
    {
      bool Mute = false;
  	  if (MalcolmLegacy.CSCTGetMute(WindowsPlaybackEndptID, ref Mute) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
  	    return Mute;  
  	  else
  	    return false;    	
    }
    else
      return false;  	
  }
  
  public void SetWindowsPlaybackMute(bool AMute)
  {
  	if (WindowsPlaybackEndptID != "")
    {    	
    	// The native result is ignored.
    	MalcolmLegacy.CSCTSetMute(WindowsPlaybackEndptID, AMute, ref CTAppMasterVolGUID);
    }
  }    
  
  //Callback Funtions
  
  //WindowsPlaybackVolumeCallbackProcedure
  private MalcolmLegacy.CTAUDENDPOINTRESULT WindowsPlaybackVolumeCallbackProcedure(IntPtr CTRegisterVolumeProcData, Int32 lparamUserData)
  {      
	var data = new MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA();
	// Copies the native structure that the callback pointer refers to into a managed value.
	data = (MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA)Marshal.PtrToStructure(CTRegisterVolumeProcData, typeof(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA));

	// Notifications for any other endpoint are dropped.
	if (data.lpcwszAudEndpointID == WindowsPlaybackEndptID)
	{
      //Get data.fMuted and data.flMasterVolume 	
      if (WindowsPlaybackVolumeCallback != null)        
      {
        WindowsPlaybackVolumeCallback(data.flMasterVolume, data.fMuted);        
      }                        	
	}
                     	
    // Reports Success to native code in every case.
    return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;    
  }

  //DeviceNotifyCallback
  private MalcolmLegacy.CTAUDENDPOINTRESULT DeviceNotifyProcedure( MalcolmLegacy.CTREGISTERNOTIFYPROCMSG msgCTRegisterNotifyProc, Int32 lparamCTRegisterNotifyProcData, Int32 lparamUserData)
  {	 
	var data = new MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA();
	// The Int32 argument is treated as the pointer to the notification structure.
	data = (MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA)Marshal.PtrToStructure((IntPtr)lparamCTRegisterNotifyProcData, typeof(MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA));
  	
    if (AudioLibDeviceNotifyCallback != null)        
    {
      // Forwards the message and data unchanged to every subscriber.
      AudioLibDeviceNotifyCallback(msgCTRegisterNotifyProc, data);
    }
  	
    return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;    
  }
}
}
