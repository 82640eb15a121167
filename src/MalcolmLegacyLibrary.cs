/*
 * Wraps the sound-core endpoint and adapter calls in static helpers that return plain strings,
 * lists and booleans, turning exceptions from those calls into a debug print and a neutral result.
 * Single-endpoint lookups share QueryEndpoint, which sizes the structure, runs the fill call
 * through the EndpointQuery delegate, reads the CLSID and releases the endpoint. Collection calls
 * go through ReadEndpointCollection, which copies every element before releasing the collection.
 * GetAdapterEndpointIDs pairs an adapter name with its endpoint list. The other helpers set
 * Windows default devices, build hardware ID strings, show the selection dialogs and start, stop
 * and query input monitoring.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Meltazo;

public partial class MalcolmLegacy
{
	// The program's own helpers over the endpoint entry points of MalLgcy.dll
	public class MalcolmLegacyLibrary
	{
		/// <summary>
		/// Manufacturer filter for the queries that look only for supported devices;
		/// GetSupportedMicrophoneList and StopAllOutputEndpointGlobalMonitorAudioInputEndpoint pass
		/// other manufacturer values instead.
		/// </summary>
		private const uint CreativeFlag = (uint)CTAUDMANUFACTURER.CTAUDMANUFACTURER_Creative;
		/// <summary>
		/// Misc filter passed next to the manufacturer filter to the listing, last-selected and
		/// dialog calls.
		/// </summary>
		private const uint MiscFlag = (uint)CTAUDMISC.CTAUDMISC_DeviceMustBeSupportedByCreativeSoundCoreAPI;
		/// <summary>
		/// Result code every library call is compared against; any other value counts as failure.
		/// </summary>
		private const CTAUDENDPOINTRESULT Success = CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
		/// <summary>
		/// Sixteen names indexed by the low four bits of a jack's geometric location, so every
		/// masked value has an entry; entry 0 and the last two entries are empty and give no
		/// location text.
		/// </summary>
		private static string[] JackLocationStr = { "", "Rear", "Front", "Left", "Right", "Top", "Bottom", "Rear Panel", "Riser",
			"Inside Mobile Lid", "Drivebay", "HDMI", "Outside Mobile Lid", "ATAPI", "", "" };

		/// <summary>
		/// Shape of a library call that fills a caller-sized endpoint structure; lambdas capture
		/// the call's other arguments, so QueryEndpoint can run the same sizing, CLSID read and
		/// release around each of them.
		/// </summary>
		private delegate CTAUDENDPOINTRESULT EndpointQuery(ref CTAUDENDPOINT AEndpoint);

		// Runs a query that fills one endpoint, reads its sound-core CLSID and releases it
		private static bool QueryEndpoint(EndpointQuery AQuery, out CTAUDENDPOINT AEndpoint, out string ACLSID)
		{
			AEndpoint = new CTAUDENDPOINT();
			// The size field is set before the call so the library receives the structure's
			// marshalled size.
			AEndpoint.dwSize = (uint)Marshal.SizeOf(AEndpoint);
			ACLSID = "";
			try
			{
				// On a failed query nothing was filled, so nothing is released and the CLSID stays
				// empty.
				if (AQuery(ref AEndpoint) != Success)
					return false;
				// A null class pointer leaves the CLSID empty; otherwise the GUID is copied out in
				// braced upper-case form, such as {0A1B2C3D-4E5F-6071-8293-A4B5C6D7E8F9}.
				if (AEndpoint.lpguidSoundCoreCOMClassID != IntPtr.Zero)
					ACLSID = Marshal.PtrToStructure<Guid>(AEndpoint.lpguidSoundCoreCOMClassID).ToString("B").ToUpper();
				// The CLSID is read before this release, while the endpoint is still held; the
				// caller then uses the fields of the returned structure.
				CSCTReleaseAudioEndpoint(ref AEndpoint);
				return true;
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Query Endpoint " + e.Message);
				return false;
			}
		}

		private static bool GetEndpointInfo(string AEndpointID, out CTAUDENDPOINT AEndpoint, out string ACLSID)
		{
			// Looks up one endpoint by its ID, passing 0 as the flags argument.
			return QueryEndpoint((ref CTAUDENDPOINT E) => CSCTGetAudioEndpointInfoEx(AEndpointID, 0, ref E), out AEndpoint, out ACLSID);
		}

		/// <summary>
		/// Copies each element of a library-owned endpoint array into a managed list and then
		/// releases the collection, so the collection must not be read after this returns.
		/// </summary>
		private static List<CTAUDENDPOINT> ReadEndpointCollection(ref CTAUDENDPOINTCOLLECTION ACollection)
		{
			List<CTAUDENDPOINT> List = new List<CTAUDENDPOINT>();
			for (int i = 0; i < ACollection.dwCount; i++)
				List.Add(Marshal.PtrToStructure<CTAUDENDPOINT>(ACollection.pCTAudEndpointArray + i * (int)ACollection.dwSizePerArrayElement));
			CSCTReleaseAudioEndpointCollection(ref ACollection);
			return List;
		}

		// Endpoints of an adapter (all adapters when AAdapterName is null)
		internal static List<CTAUDENDPOINT> GetEndpointList(string AAdapterName, CTAUDENDPOINTDATAFLOW ADataFlow, CTAUDENDPOINTTYPE AType, uint AManufacturer, CTAUDENDPOINTSTATE AState)
		{
			// The adapter filter carries only its size and a friendly name; a null name lets the
			// query cover every adapter.
			CTAUDADAPTER Adapter = new CTAUDADAPTER();
			Adapter.dwSize = (uint)Marshal.SizeOf(Adapter);
			Adapter.lpwszFriendlyName = AAdapterName;
			// The effect collections are passed empty and their contents are not read back.
			CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION OutputEffects = new CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION();
			CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION InputEffects = new CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION();
			CTAUDENDPOINTCOLLECTION Collection = new CTAUDENDPOINTCOLLECTION();
			try
			{
				// A non-success code or an exception falls through to an empty list, so callers
				// always get a list and never null.
				if (CSCTGetAudioEndpointsEx4(ADataFlow, (uint)AType, ref Adapter, AManufacturer, MiscFlag, AState, ref OutputEffects, ref InputEffects, ref Collection) == Success)
					return ReadEndpointCollection(ref Collection);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Endpoint List " + e.Message);
			}
			return new List<CTAUDENDPOINT>();
		}

		private static string GetFirstEndpointID(string AAdapterName, CTAUDENDPOINTDATAFLOW ADataFlow, CTAUDENDPOINTTYPE AType)
		{
			// Only active endpoints from the supported manufacturer count; the first one in
			// library order wins, and an empty string means none matched.
			List<CTAUDENDPOINT> List = GetEndpointList(AAdapterName, ADataFlow, AType, CreativeFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active);
			return (List.Count > 0) ? List[0].lpwszID : "";
		}

		// Playback and recording endpoints of an adapter; the active playback endpoint is the playback one while it is active
		private static bool GetAdapterEndpointIDs(string AAdapterName, List<CTAUDENDPOINT> AList, out string APlaybackEndpointID, out string AActivePlaybackEndpointID, out string ARecordingEndpointID)
		{
			// The first render endpoint in the list is the playback one and the first capture
			// endpoint the recording one; a null ID becomes an empty string.
			CTAUDENDPOINT Playback = AList.Find(E => E.dataflowAudEndpoint == CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render);
			APlaybackEndpointID = Playback.lpwszID ?? "";
			ARecordingEndpointID = AList.Find(E => E.dataflowAudEndpoint == CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture).lpwszID ?? "";
			// When the playback endpoint is not active, for example unplugged, the active playback
			// ID is the adapter's first active speaker render endpoint, which may be another
			// endpoint or empty.
			AActivePlaybackEndpointID = (Playback.stateCTAudEndpoint == CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active) ? APlaybackEndpointID
				: GetFirstEndpointID(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker);
			// Success depends only on the playback endpoint; a missing recording endpoint still
			// gives true.
			return APlaybackEndpointID != "";
		}

		public static string GetEndpointName(string AEndpointID)
		{
			// Description field, or an empty string when the lookup fails or the field is null.
			return GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID) ? Endpoint.lpwszDesc ?? "" : "";
		}

		public static string GetEndpointFullName(string AEndpointID)
		{
			// Friendly name of the endpoint; ShowEncoderErrMessage puts it in its message text.
			return GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID) ? Endpoint.lpwszFriendlyName ?? "" : "";
		}

		public static string GetEndpointAdapterName(string AEndpointID)
		{
			// Friendly name of the endpoint's adapter, or an empty string on failure.
			return GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID) ? Endpoint.lpwszAudioAdapterFriendlyName ?? "" : "";
		}

		public static string GetMalcolmCLSID(string AEndpointID)
		{
			// The success value is not checked because QueryEndpoint leaves the CLSID empty on a
			// failed lookup; it is also empty when the endpoint has no class pointer.
			GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID);
			return CLSID;
		}

		public static bool IsEndpointInfo(string AEndpointID, string AAdapterName, CTAUDENDPOINTDATAFLOW ADataFlow)
		{
			// Matches only when the adapter name is exactly equal, case included, and the
			// endpoint's data flow shares at least one bit with ADataFlow.
			return GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID) &&
				Endpoint.lpwszAudioAdapterFriendlyName == AAdapterName && (Endpoint.dataflowAudEndpoint & ADataFlow) != 0;
		}

		public static bool IsEndpointInfo(string AEndpointID, string AAdapterName, CTAUDENDPOINTTYPE AType)
		{
			// Same test on the type bits, so several types ORed together match an endpoint of any
			// of them.
			return GetEndpointInfo(AEndpointID, out CTAUDENDPOINT Endpoint, out string CLSID) &&
				Endpoint.lpwszAudioAdapterFriendlyName == AAdapterName && (Endpoint.typeAudEndpoint & AType) != 0;
		}

		private static CTAUDENDPOINTSTATE GetEndpointState(string AEndpointID)
		{
			// State starts at Unknown, so an exception, or a call that writes nothing, leaves
			// Unknown, which IsEndpointActive reads as inactive and GetEndpointIDStateStr turns
			// into an empty suffix.
			CTAUDENDPOINTSTATE State = CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Unknown;
			try
			{
				CSCTGetAudioEndpointState(AEndpointID, ref State);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Endpoint State " + e.Message);
			}
			return State;
		}

		public static bool IsEndpointActive(string AEndpointID)
		{
			return GetEndpointState(AEndpointID) == CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active;
		}

		public static string GetEndpointIDStateStr(string AEndpointID)
		{
			// Returns a suffix with a leading space for appending to an endpoint name; active and
			// unknown states give an empty string.
			switch (GetEndpointState(AEndpointID))
			{
				case CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Disabled: return " (Disabled)";
				case CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent: return " (Not present)";
				case CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Unplugged: return " (Unplugged)";
			}
			return "";
		}

		public static bool ForceEnableEndpointID(string AEndpointID)
		{
			try
			{
				// Only a disabled endpoint is enabled; any other state, including unplugged or not
				// present, returns true without a library call.
				if (GetEndpointState(AEndpointID) == CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Disabled)
					return CSCTEnableAudioEndpoint(AEndpointID, true) == Success;
				return true;
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Enable Endpoint " + e.Message);
				return false;
			}
		}

		public static string GetWindowDefaultEndpointID(CTAUDENDPOINTDATAFLOW ADataFlow, CTAUDENDPOINTROLE ARole)
		{
			// Passes 0 as the flags argument and returns an empty string when the query fails.
			return QueryEndpoint((ref CTAUDENDPOINT E) => CSCTGetDefaultAudioEndpointEx(ADataFlow, ARole, 0, ref E), out CTAUDENDPOINT Endpoint, out string CLSID) ? Endpoint.lpwszID : "";
		}

		// Default device of Windows for every role
		public static bool SetWindowDefaultEndpointID(string AEndpointID)
		{
			try
			{
				// Roles are set in the order Console, Multimedia, Communications, and && stops at
				// the first failure, so false can leave earlier roles already switched to this
				// endpoint.
				return CSCTSetDefaultAudioEndpoint(AEndpointID, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console) == Success &&
					CSCTSetDefaultAudioEndpoint(AEndpointID, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Multimedia) == Success &&
					CSCTSetDefaultAudioEndpoint(AEndpointID, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Communications) == Success;
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Set Default Endpoint " + e.Message);
				return false;
			}
		}

		public static string GetDeviceID(uint AVendorID, uint AProductID)
		{
			// Vendor 0x1234 and product 0xAB give USB_VID_1234_PID_00AB; the width 4 is only a
			// minimum, so values above 0xFFFF print more digits.
			return string.Format("USB_VID_{0:X4}_PID_{1:X4}", AVendorID, AProductID);
		}

		public static string GetHardwareID(string AEndpointID)
		{
			CTPRODUCTIDINFO Info = new CTPRODUCTIDINFO();
			try
			{
				// The product info union is read through the member that matches the reported
				// type.
				if (CSCTGetProductIDInfoOfAudioEndpoint(AEndpointID, false, ref Info, IntPtr.Zero) == Success)
				{
					switch (Info.typeCTProductID)
					{
						case CTPRODUCTIDTYPE.CTPRODUCTIDTYPE_USB:
							return GetDeviceID(Info.infoProduct.infoProductUSB.dwVendorID, Info.infoProduct.infoProductUSB.dwProductID);
						case CTPRODUCTIDTYPE.CTPRODUCTIDTYPE_HDA:
							// Vendor and device use four hex digits and the subsystem eight, so
							// vendor 0x10, device 0x20 and subsystem 0x1 give
							// HDAUDIO_VEN_0010_DEV_0020_SUBSYS_00000001.
							return string.Format("HDAUDIO_VEN_{0:X4}_DEV_{1:X4}_SUBSYS_{2:X8}", Info.infoProduct.infoProductHDA.dwVendorID,
								Info.infoProduct.infoProductHDA.dwDeviceID, Info.infoProduct.infoProductHDA.dwSubSystemID);
						case CTPRODUCTIDTYPE.CTPRODUCTIDTYPE_PCI:
							return string.Format("PCI_VEN_{0:X4}_DEV_{1:X4}_SUBSYS_{2:X8}", Info.infoProduct.infoProductPCI.dwVendorID,
								Info.infoProduct.infoProductPCI.dwDeviceID, Info.infoProduct.infoProductPCI.dwSubSystemID);
					}
				}
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Hardware ID " + e.Message);
			}
			// Reached on a failed call, an exception, or any product type other than USB, HDA or
			// PCI.
			return "";
		}

		public static string GetJackLocationStr(string AEndpointID)
		{
			CTAUDENDPOINTJACKINFOCOLLECTION Jacks = new CTAUDENDPOINTJACKINFOCOLLECTION();
			string Location = "";
			try
			{
				if (CSCTGetAudioEndpointJackInfo(AEndpointID, ref Jacks) == Success)
				{
					// Only the first jack is read; its location is cast to uint and masked to 0 to
					// 15, so a value of 0x12 selects index 2, "Front".
					if (Jacks.dwCount > 0)
						Location = JackLocationStr[(uint)Marshal.PtrToStructure<CTAUDENDPOINTJACKINFO>(Jacks.pCTAudEndpointJackInfoArray).jackGeometricLocation & 0xF];
					// Release runs only after a successful call and after the first element was
					// copied out.
					CSCTReleaseParamJackInfoCollection(ref Jacks);
				}
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Jack Info " + e.Message);
			}
			return Location;
		}

		public static string GetActiveSpeakerEndpointID(CTAUDADAPTER AAdapter)
		{
			// Only the adapter's friendly name is used from AAdapter.
			return GetFirstEndpointID(AAdapter.lpwszFriendlyName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker);
		}

		public static string GetLineInEndpointID(string AAdapterName)
		{
			// First active line-connector capture endpoint of the adapter, or an empty string.
			return GetFirstEndpointID(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_LineConnector);
		}

		public static string GetSpdifOutEndpointID(string AAdapterName)
		{
			return GetFirstEndpointID(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_SPDIFInterface);
		}

		public static bool GetSupportedMicrophoneList(string AAdapterName, CTAUDMANUFACTURER AManufacturer, List<CTAUDENDPOINT> AEndpointList)
		{
			// Entries are appended and the list is not cleared, so the returned flag also counts
			// entries it held before the call; the manufacturer comes from the caller, not from
			// the fixed filter.
			AEndpointList.AddRange(GetEndpointList(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Microphone |
				CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MicrophoneArray | CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Headset_Microphone, (uint)AManufacturer, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active));
			return AEndpointList.Count > 0;
		}

		// Last endpoints selected for the application, else the Windows default ones
		public static bool GetLastEndpointID(string AAppID, ref string APlaybackEndpointID, ref string ARecordingEndpointID, ref string AAdapterName)
		{
			// Both lookups ask for the last selection for AAppID in the console role among active
			// endpoints; if the playback lookup fails, every ref argument keeps its incoming
			// value.
			if (!QueryEndpoint((ref CTAUDENDPOINT E) => CSCTGetAndResolveLastSelectedAudioEndpointEx(CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, AAppID,
				CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console, MiscFlag, ref E), out CTAUDENDPOINT Playback, out string CLSID))
				return false;
			APlaybackEndpointID = Playback.lpwszID;
			AAdapterName = Playback.lpwszAudioAdapterFriendlyName;
			// A failed recording lookup still returns true with an empty recording ID; the adapter
			// name comes from the playback endpoint.
			ARecordingEndpointID = QueryEndpoint((ref CTAUDENDPOINT E) => CSCTGetAndResolveLastSelectedAudioEndpointEx(CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, AAppID,
				CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console, MiscFlag, ref E), out CTAUDENDPOINT Recording, out CLSID) ? Recording.lpwszID : "";
			return true;
		}

		// Last adapter selected for the application, else the adapter of the Windows default playback endpoint
		public static bool GetLastAdapterEndpointID(string AAppID, ref string APlaybackEndpointID, ref string AActivePlaybackEndpointID, ref string ARecordingEndpointID, ref string AAdapterName)
		{
			CTAUDADAPTER Adapter = new CTAUDADAPTER();
			Adapter.dwSize = (uint)Marshal.SizeOf(Adapter);
			CTAUDENDPOINTCOLLECTION Collection = new CTAUDENDPOINTCOLLECTION();
			try
			{
				// Accepts active or unplugged endpoints across all flows; any failure returns
				// before the ref arguments are written.
				if (CSCTGetAndResolveLastSelectedAudioAdapter(AAppID, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active | CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Unplugged,
					CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_All, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console,
					MiscFlag, ref Adapter, ref Collection) != Success)
					return false;
				// The name is copied before the adapter is released; ReadEndpointCollection then
				// copies and releases the endpoint collection.
				AAdapterName = Adapter.lpwszFriendlyName;
				CSCTReleaseAudioAdapter(ref Adapter);
				return GetAdapterEndpointIDs(AAdapterName, ReadEndpointCollection(ref Collection), out APlaybackEndpointID, out AActivePlaybackEndpointID, out ARecordingEndpointID);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Last Adapter " + e.Message);
				return false;
			}
		}

		public static bool GetSupportedAdapterInfo(out string AAdapterName, out string APlaybackEndpointID, out string AActivePlaybackEndpointID, out string ARecordingEndpointID)
		{
			// All four outputs start empty, so every early return leaves defined strings.
			AAdapterName = APlaybackEndpointID = AActivePlaybackEndpointID = ARecordingEndpointID = "";
			CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION OutputEffects = new CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION();
			CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION InputEffects = new CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION();
			CTAUDADAPTERCOLLECTION Collection = new CTAUDADAPTERCOLLECTION();
			try
			{
				if (CSCTGetAudioAdaptersEx4(CreativeFlag, MiscFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active, ref OutputEffects, ref InputEffects, ref Collection) != Success)
					return false;
				// Only the first supported active adapter is used; an empty collection leaves the
				// name empty, and the method then returns false.
				if (Collection.dwCount > 0)
					AAdapterName = Marshal.PtrToStructure<CTAUDADAPTER>(Collection.pCTAudAdapterArray).lpwszFriendlyName;
				CSCTReleaseAudioAdapterCollection(ref Collection);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Get Adapters " + e.Message);
				return false;
			}
			// Unplugged endpoints are listed too, so a playback endpoint is found while nothing is
			// plugged in, and GetAdapterEndpointIDs then falls back to the first active speaker
			// for the active playback ID.
			return (AAdapterName != "") && GetAdapterEndpointIDs(AAdapterName, GetEndpointList(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_All,
				CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MASK_All, CreativeFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active | CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Unplugged),
				out APlaybackEndpointID, out AActivePlaybackEndpointID, out ARecordingEndpointID);
		}

		public static bool GetSupportedEndpointID(out string APlaybackEndpointID, out string AAdapterName)
		{
			// A null adapter name searches every adapter; the first active render endpoint of any
			// type supplies both outputs.
			List<CTAUDENDPOINT> List = GetEndpointList(null, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MASK_All,
				CreativeFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active);
			APlaybackEndpointID = (List.Count > 0) ? List[0].lpwszID : "";
			AAdapterName = (List.Count > 0) ? List[0].lpwszAudioAdapterFriendlyName : "";
			return List.Count > 0;
		}

		// Dialog result: 1 selected, 0 no device, else cancelled
		public static int ShowAdapterSelection(string AAppID, string AAppTitle, string AMessage)
		{
			// Result starts at 0, so an exception reports the same value as no device.
			int Result = 0;
			try
			{
				CSCTLaunchAudioAdapterSelectionDlgEx3(AAppID, AAppTitle, CreativeFlag, MiscFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active, true, AAppTitle, AMessage, ref Result);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Adapter Selection " + e.Message);
			}
			return Result;
		}

		public static int ShowEndpointSelection(string AAppID, string AAppTitle, string AMessage)
		{
			int Result = 0;
			// The adapter argument is passed with only its size set.
			CTAUDADAPTER Adapter = new CTAUDADAPTER();
			Adapter.dwSize = (uint)Marshal.SizeOf(Adapter);
			try
			{
				CSCTLaunchAudioEndpointSelectionDlgEx3(CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_All, (uint)CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MASK_All, ref Adapter, AAppID, AAppTitle,
					CreativeFlag, MiscFlag, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active, true, AAppTitle, AMessage, ref Result);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Endpoint Selection " + e.Message);
			}
			return Result;
		}

		public static void ShowEncoderErrMessage(CTAUDENDPOINTRESULT AResult, string AEndpointID, string AEncoding)
		{
			string Reason;
			// Both verification failures share one text; any other code is shown as its unsigned
			// decimal value.
			switch (AResult)
			{
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_AudioDeviceInUse: Reason = "The device is being used by another application."; break;
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_ExclusiveModeNotAllowed: Reason = "The device does not allow exclusive mode."; break;
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_UnsupportedAudioFormat: Reason = "The device does not support the audio format."; break;
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_AudioServiceNotRunning: Reason = "The Windows Audio service is not running."; break;
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_CertificateSignatureCannotBeVerified:
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_LicenseCannotBeVerified: Reason = "The encoder license cannot be verified."; break;
				case CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_NotFound: Reason = "The device cannot be found."; break;
				default: Reason = "Error " + ((uint)AResult).ToString(); break;
			}
			// The label comes from a resource string when AEncoding equals one of the two encoding
			// constants, compared as strings; any other value is shown as audio monitoring.
			string Encoder = (AEncoding == CTAUDENCODING_DolbyDigitalLive) ? MalcolmUtil.GetResourceString("resStrDolbyDigitalLive") :
				(AEncoding == CTAUDENCODING_DTSInteractive) ? MalcolmUtil.GetResourceString("resStrDTSConnect") : "Audio monitoring";
			// The message reads "<label> cannot be started on <endpoint name>." with the reason on
			// the next line; a failed name lookup leaves the name empty.
			MessageBox.Show(Encoder + " cannot be started on " + GetEndpointFullName(AEndpointID) + "." + Environment.NewLine + Reason, App.AppTitle);
		}

		private static CTAUDEFFECTCOLLECTION NewEffectCollection()
		{
			CTAUDEFFECTCOLLECTION Effects = new CTAUDEFFECTCOLLECTION();
			// Each call returns a new collection whose GUID array already holds 64 default
			// entries, so the start and status calls never share an array.
			Effects.guidCTAudEffectArray = new Guid[64];
			return Effects;
		}

		public static CTAUDENDPOINTRESULT StartGlobalMonitorAudioInputEndpoint(string AInputEndpointID, string AOutputEndpointID, string AEncoding, CTAUDOUTPUTMONITORINGFLAG AFlag)
		{
			try
			{
				CTAUDENCODING Encoding = new CTAUDENCODING();
				Encoding.dwSize = (uint)Marshal.SizeOf(Encoding);
				// new Guid throws FormatException for a malformed string, and the catch turns that
				// into UnknownError like any library exception.
				Encoding.guidCTAudEncoding = new Guid(AEncoding);
				return CSCTStartGlobalMonitorAudioInputEndpointEx2(AInputEndpointID, AOutputEndpointID, uint.MaxValue, uint.MaxValue, AFlag, Encoding, NewEffectCollection(), IntPtr.Zero, 1.0f);
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Start Global Monitor " + e.Message);
				return CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_UnknownError;
			}
		}

		public static bool StopGlobalMonitorAudioInputEndpoint(string AInputEndpointID, string AOutputEndpointID)
		{
			try
			{
				// True only for a success code; exceptions give false.
				return CSCTStopGlobalMonitorAudioInputEndpointEx(AInputEndpointID, AOutputEndpointID, IntPtr.Zero) == Success;
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Stop Global Monitor " + e.Message);
				return false;
			}
		}

		// True while the input endpoint is monitored on the output endpoint; AEncoding gets the encoding GUID
		public static bool GetGlobalMonitorAudioInputEndpointStatus(string AInputEndpointID, string AOutputEndpointID, out string AEncoding)
		{
			AEncoding = "";
			bool InProgress = false;
			CTAUDENCODING Encoding = new CTAUDENCODING();
			Encoding.dwSize = (uint)Marshal.SizeOf(Encoding);
			CTAUDEFFECTCOLLECTION Effects = NewEffectCollection();
			try
			{
				// False both when the call fails and when no monitoring is in progress; the effect
				// collection is filled but never read.
				if (CSCTGetGlobalMonitorAudioInputEndpointStatusEx(AInputEndpointID, AOutputEndpointID, ref InProgress, ref Encoding, ref Effects) != Success || !InProgress)
					return false;
				// ToString with no format gives the hyphenated lower-case form without braces,
				// unlike the braced upper-case CLSID from QueryEndpoint.
				AEncoding = Encoding.guidCTAudEncoding.ToString();
				return true;
			}
			catch (Exception e)
			{
				Util.PrintDebug("Error: Global Monitor Status " + e.Message);
				return false;
			}
		}

		// Stops the global monitoring of every recording endpoint of the adapter on the output endpoint
		public static void StopAllOutputEndpointGlobalMonitorAudioInputEndpoint(string AOutputEndpointID, string AAdapterName)
		{
			// Lists the adapter's capture endpoints of every manufacturer and state; each stop
			// result is ignored, so one failure does not end the loop.
			foreach (CTAUDENDPOINT Endpoint in GetEndpointList(AAdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MASK_All,
				(uint)CTAUDMANUFACTURER.CTAUDMANUFACTURER_All, CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_MASK_All))
				StopGlobalMonitorAudioInputEndpoint(Endpoint.lpwszID, AOutputEndpointID);
		}
	}
}
