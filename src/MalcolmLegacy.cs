/*
 * Declares P/Invoke bindings into the native MalLgcy.dll, along with the enums, structs and
 * delegate types those calls marshal. The bindings cover listing audio adapters and endpoints,
 * showing selection dialogs, reading and changing volume, mute, speaker and format settings,
 * monitoring one endpoint through another, and receiving change callbacks. Every extern and every
 * callback delegate returns CTAUDENDPOINTRESULT, so outcomes arrive as that enum value rather than
 * as managed exceptions. Most features follow one sequence: a Get, Open, Start or Register call
 * fills a struct or writes a handle through a ref parameter, later calls use it, and a matching
 * Release, Close, Stop or Unregister call takes that same struct or handle back.
 */
using System;
using System.Runtime.InteropServices;

public partial class MalcolmLegacy
{
	/// <summary>
	/// COM-style HRESULT values, where 0 means success and 1 means success with a false answer.
	/// None of the imports below return them, because each one reports through CTAUDENDPOINTRESULT
	/// instead.
	/// </summary>
	public static int S_OK = 0;
	public static int S_FALSE = 1;

	/// <summary>
	/// Encoding identifiers kept as GUID-formatted strings rather than Guid values. To fill
	/// CTAUDENCODING.guidCTAudEncoding, a caller parses one with new Guid(string), which throws
	/// FormatException on a malformed string.
	/// </summary>
	public static String CTAUDENCODING_Default = "d61422d0-3a96-11dc-9057-00142240d3b6";
	public static String CTAUDENCODING_DolbyDigitalLive = "d61422d2-3a96-11dc-9057-00142240d3b6";
	public static String CTAUDENCODING_DTSInteractive = "d61422d3-3a96-11dc-9057-00142240d3b6";
	/// <summary>
	/// Each direction is a separate bit, so All (3) is Render (1) OR Capture (2). Functions that
	/// take a dataflow as a filter can therefore ask for both directions at once.
	/// CTAUDENDPOINT.dataflowAudEndpoint stores the endpoint's own direction in the same type.
	/// </summary>
	public enum CTAUDENDPOINTDATAFLOW : uint
	{
		CTAUDENDPOINTDATAFLOW_Unknown = 0x00000000,
		CTAUDENDPOINTDATAFLOW_Render = 0x00000001,
		CTAUDENDPOINTDATAFLOW_Capture = 0x00000002,
		CTAUDENDPOINTDATAFLOW_All = 0x00000003,
	}
	/// <summary>
	/// A bit set, not a list of exclusive states: Active OR Unplugged is 9, and MASK_All sets all
	/// 32 bits so that any state matches. The enum has no [Flags] attribute, so ToString on a
	/// combined value such as 9 prints the number rather than member names.
	/// </summary>
	public enum CTAUDENDPOINTSTATE : uint
	{
		CTAUDENDPOINTSTATE_Unknown = 0x00000000,
		CTAUDENDPOINTSTATE_Active = 0x00000001,
		CTAUDENDPOINTSTATE_Disabled = 0x00000002,
		CTAUDENDPOINTSTATE_NotPresent = 0x00000004,
		CTAUDENDPOINTSTATE_Unplugged = 0x00000008,
		CTAUDENDPOINTSTATE_MASK_All = 0xFFFFFFFF,
	}

	/// <summary>
	/// Unlike the dataflow and state enums, these are sequential values, not bits. OR-ing two roles
	/// produces another role (Console 1 OR Multimedia 2 gives Communications 3), so only single
	/// members are meaningful here.
	/// </summary>
	public enum CTAUDENDPOINTROLE : uint
	{
		CTAUDENDPOINTROLE_Unknown = 0x00000000,
		CTAUDENDPOINTROLE_Console = 0x00000001,
		CTAUDENDPOINTROLE_Multimedia = 0x00000002,
		CTAUDENDPOINTROLE_Communications = 0x00000003,

	}

	/// <summary>
	/// Power-of-two values meant to be combined, with Unknown at 1, so 0 matches no type at all.
	/// The functions taking a type filter declare dwFlagAudEndpointType as UInt32, so a combination
	/// is cast: (uint)(Speaker | Headphones) is 0x6.
	/// </summary>
	public enum CTAUDENDPOINTTYPE : uint
	{
		CTAUDENDPOINTTYPE_Unknown = 0x00000001,
		CTAUDENDPOINTTYPE_Speaker = 0x00000002,
		CTAUDENDPOINTTYPE_Headphones = 0x00000004,
		CTAUDENDPOINTTYPE_SPDIFInterface = 0x00000008,
		CTAUDENDPOINTTYPE_Microphone = 0x00000010,
		CTAUDENDPOINTTYPE_LineConnector = 0x00000020,
		CTAUDENDPOINTTYPE_AnalogConnector = 0x00000040,
		CTAUDENDPOINTTYPE_CDPlayer = 0x00000080,
		CTAUDENDPOINTTYPE_PhoneLine = 0x00000100,
		CTAUDENDPOINTTYPE_Audio = 0x00000200,
		CTAUDENDPOINTTYPE_DigitalAudioInterface = 0x00000400,
		CTAUDENDPOINTTYPE_MicrophoneArray = 0x00000800,
		CTAUDENDPOINTTYPE_HDMIInterface = 0x00001000,
		CTAUDENDPOINTTYPE_Headset = 0x00002000,
		CTAUDENDPOINTTYPE_Headset_Microphone = 0x00004000,
		CTAUDENDPOINTTYPE_Headset_Speakers = 0x00008000,
		CTAUDENDPOINTTYPE_MASK_All = 0XFFFFFFFF,
	}

	/// <summary>
	/// Single bits identifying which endpoint property a notification is about;
	/// CTREGISTERNOTIFYPROC_DATA.propkeyAudEndpoint carries one of these.
	/// </summary>
	public enum CTAUDENDPOINTPROPKEY : uint
	{
		CTAUDENDPOINTPROPKEY_Unknown = 0x00000000,
		CTAUDENDPOINTPROPKEY_FormFactor = 0x00000001,
		CTAUDENDPOINTPROPKEY_ControlPanelPageProvider = 0x00000002,
		CTAUDENDPOINTPROPKEY_Association = 0x00000004,
		CTAUDENDPOINTPROPKEY_PhysicalSpeakers = 0x00000008,
		CTAUDENDPOINTPROPKEY_GUID = 0x00000010,
		CTAUDENDPOINTPROPKEY_Disable_SysFx = 0x00000020,
		CTAUDENDPOINTPROPKEY_FullRangeSpeakers = 0x00000040,
		CTAUDENDPOINTPROPKEY_DeviceFormat = 0x00000080,
	}

	/// <summary>
	/// Result codes grouped in blocks of one hundred by area, with 0 as the only success value and
	/// UnknownError using all 32 bits. They are not flags, so compare for equality: a result of
	/// 0x65 is exactly UnsupportedAudioFormat (101), not a mix of bits.
	/// </summary>
	public enum CTAUDENDPOINTRESULT : uint
	{
		CTAUDENDPOINTRESULT_Success = 0x00000000,
		CTAUDENDPOINTRESULT_BufferTooSmall = 0x00000001,
		CTAUDENDPOINTRESULT_OperationFailed = 0x00000002,
		CTAUDENDPOINTRESULT_BadParam = 0x00000003,
		CTAUDENDPOINTRESULT_CannotPerformRegistryOperations = 0x00000004,
		CTAUDENDPOINTRESULT_AccessDenied = 0x00000005,
		CTAUDENDPOINTRESULT_OutOfMemory = 0x00000006,
		CTAUDENDPOINTRESULT_NotFound = 0x00000007,

		CTAUDENDPOINTRESULT_AudioDeviceInUse = 0x00000064, // 100
		CTAUDENDPOINTRESULT_UnsupportedAudioFormat = 0x00000065,
		CTAUDENDPOINTRESULT_AudioDeviceInvalidated = 0x00000066,
		CTAUDENDPOINTRESULT_ExclusiveModeNotAllowed = 0x00000067,
		CTAUDENDPOINTRESULT_AudioDeviceCannotBeCreated = 0x00000068,

		CTAUDENDPOINTRESULT_UnsupportedAudioEffect = 0x000000C8, // 200

		CTAUDENDPOINTRESULT_AudioServiceNotRunning = 0x0000012C, // 300
		CTAUDENDPOINTRESULT_FunctionNotImplementedInAudioService = 0x0000012D, 

		CTAUDENDPOINTRESULT_CertificateSignatureCannotBeVerified = 0x000001F4, // 500
		CTAUDENDPOINTRESULT_LicenseCannotBeVerified = 0x000001F5, // 501

		CTAUDENDPOINTRESULT_UnsupportedCPUBecauseNoSSE2 = 0x00000258, // 600

		/// <summary>
		/// These two codes tie the library to COM initialization of the calling thread. In .NET a
		/// thread's apartment is fixed with [STAThread] or Thread.SetApartmentState before the
		/// thread starts.
		/// </summary>
		CTAUDENDPOINTRESULT_CoInitializeFailed = 0x000003E8, // 1000
		CTAUDENDPOINTRESULT_CoInitializeHasNotBeenCalled = 0x000003E9, // 1001

		CTAUDENDPOINTRESULT_UnknownError = 0xFFFFFFFF, 

	}
	/// <summary>
	/// The only member is 0. It gives the reserved slots in the structs below a 4-byte enum type
	/// without assigning them any meaning.
	/// </summary>
	public enum CTENUMRESERVED : uint
	{
		CTENUMRESERVED_Default = 0x00000000,
	}
	/// <summary>
	/// All is 0, so passing zero as a manufacturer filter selects the All member. Every import
	/// takes dwFlagManufacturer as UInt32, so a member is passed with a (uint) cast.
	/// </summary>
	public enum CTAUDMANUFACTURER : uint
	{
		CTAUDMANUFACTURER_All = 0x00000000,
		CTAUDMANUFACTURER_Creative = 0x00000001, 

	}

	/// <summary>
	/// Bit flags for the dwFlagMisc parameters, which are declared UInt32, so combinations are
	/// OR-ed and then cast: (uint)(ModeDevice | AllowSetAsWindowsDefaultDevice) is 0x21. The top
	/// flag, 0x80000000, does not fit in a signed int, which is why the enum is based on uint.
	/// </summary>
	public enum CTAUDMISC : uint
	{
		CTAUDMISC_None = 0x00000000,
		CTAUDMISC_ModeDevice = 0x00000001,
		CTAUDMISC_ModelessDevice = 0x00000002,
		CTAUDMISC_DefaultCreativeDevice = 0x00000010,
		CTAUDMISC_AllowSetAsWindowsDefaultDevice = 0x00000020,
		CTAUDMISC_DoNotListFollowWindowsDefaultInDeviceSelection = 0x00000040,

		CTAUDMISC_DoNotNeedToCheckForCADISupportedDevices = 0x04000000,

		CTAUDMISC_DeviceMustBeSupportedByCreativeSoundCoreAPI = 0x08000000,
		CTAUDMISC_CreativeProprietaryCOMInterface = 0x80000000,
	}



	/// <summary>
	/// Adapter selection dialog with the longest parameter list. Ex6 is the only dialog variant
	/// with fDoNotIncludeAudioAdaptersWhichAreNotPresent, placed between the state filter and
	/// fDisplayMarketingNameIfAvailable. Each bool is marshaled as a 4-byte Win32 BOOL. The three
	/// collections are passed by ref, so native code receives their addresses. piDialogBoxResult
	/// must be a variable, because the dialog's outcome is written back into it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioAdapterSelectionDlgEx6")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioAdapterSelectionDlgEx6(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDoNotIncludeAudioAdaptersWhichAreNotPresent,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref int piDialogBoxResult);

	/// <summary>
	/// Same as Ex6 except the not-present adapter flag is absent. All other parameters keep their
	/// relative order.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioAdapterSelectionDlgEx5")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioAdapterSelectionDlgEx5(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref int piDialogBoxResult);

	/// <summary>
	/// Drops the product ID collection, leaving only the two effect-type collections as filters.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioAdapterSelectionDlgEx4")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioAdapterSelectionDlgEx4(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref int piDialogBoxResult);

	/// <summary>
	/// Takes no filter collections at all: just identity strings, flag words, the state filter, the
	/// dialog texts and the result slot.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioAdapterSelectionDlgEx3")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioAdapterSelectionDlgEx3(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref int piDialogBoxResult);


	/// <summary>
	/// Fills pCTAudAdapterCollection with the adapters that pass the manufacturer, misc, state,
	/// presence and collection filters. The filled collection is later handed to
	/// CSCTReleaseAudioAdapterCollection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioAdaptersEx6")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioAdaptersEx6(
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDoNotIncludeAudioAdaptersWhichAreNotPresent,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref CTAUDADAPTERCOLLECTION pCTAudAdapterCollection);

	/// <summary>
	/// Like Ex6 without the not-present flag.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioAdaptersEx5")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioAdaptersEx5(
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref CTAUDADAPTERCOLLECTION pCTAudAdapterCollection);

	/// <summary>
	/// Like Ex5 without the product ID collection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioAdaptersEx4")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioAdaptersEx4(
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTAUDADAPTERCOLLECTION pCTAudAdapterCollection);

	/// <summary>
	/// Unlike every other variant here, dwFlagMisc is passed by ref, so the caller must supply a
	/// variable and reads whatever value it holds after the call.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioAdaptersEx3")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioAdaptersEx3(
		UInt32 dwFlagManufacturer,
		ref UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTAUDADAPTERCOLLECTION pCTAudAdapterCollection);

	/// <summary>
	/// Minimal variant: only the manufacturer and state filters, with no misc flags.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioAdaptersEx2")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioAdaptersEx2(
		UInt32 dwFlagManufacturer,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTAUDADAPTERCOLLECTION pCTAudAdapterCollection);

	/// <summary>
	/// Identifies the adapter by friendly name, scoped by lpcwszSoftwareID. The last-selected
	/// lookups take the same software ID parameter, so one ID string should be used consistently
	/// across these calls.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetAudioAdapter")]
	public static extern CTAUDENDPOINTRESULT CSCTSetAudioAdapter(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudAdapterFriendlyName,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID);

	/// <summary>
	/// Two dataflow arguments play different parts. dataflowAudEndpointCollection filters the
	/// endpoint collection returned with the adapter, while dataflowAudEndpoint is grouped with
	/// roleAudEndpoint. Both pCTAudAdapter and pCTAudEndpointCollection are outputs, and each has
	/// its own release function (CSCTReleaseAudioAdapter and CSCTReleaseAudioEndpointCollection).
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAndResolveLastSelectedAudioAdapter")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAndResolveLastSelectedAudioAdapter(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		CTAUDENDPOINTDATAFLOW dataflowAudEndpointCollection,
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		CTAUDENDPOINTROLE roleAudEndpoint,
		UInt32 dwFlagMisc,
		ref CTAUDADAPTER pCTAudAdapter,
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);

	/// <summary>
	/// Parameter order differs from the resolving version: dwFlagMisc comes before the adapter, and
	/// the collection's dataflow sits between the adapter and the collection. Arguments bind by
	/// position, so this order has to be followed exactly.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetLastSelectedAudioAdapterEx3")]
	public static extern CTAUDENDPOINTRESULT CSCTGetLastSelectedAudioAdapterEx3(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		UInt32 dwFlagMisc,
		ref CTAUDADAPTER pCTAudAdapter,
		CTAUDENDPOINTDATAFLOW dataflowAudEndpointCollection,
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);

	/// <summary>
	/// Same as Ex3 without dwFlagMisc.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetLastSelectedAudioAdapterEx2")]
	public static extern CTAUDENDPOINTRESULT CSCTGetLastSelectedAudioAdapterEx2(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTAUDADAPTER pCTAudAdapter,
		CTAUDENDPOINTDATAFLOW dataflowAudEndpointCollection,
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);

	/// <summary>
	/// pCTAudAdapter is an input that scopes the search to one adapter, typically an element taken
	/// from an adapter collection. The matching endpoints land in pCTAudEndpointCollection, which
	/// is released with CSCTReleaseAudioEndpointCollection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointsEx5")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointsEx5(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		UInt32 dwFlagAudEndpointType,
		ref CTAUDADAPTER pCTAudAdapter,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);

	/// <summary>
	/// Same as Ex5 without the product ID collection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointsEx4")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointsEx4(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		UInt32 dwFlagAudEndpointType,
		ref CTAUDADAPTER pCTAudAdapter,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);


	/// <summary>
	/// Endpoint selection dialog for one adapter, combining the endpoint filters (dataflow, type
	/// mask, adapter) with the same identity, flag, text and collection parameters as the adapter
	/// dialogs. The chosen outcome comes back through piDialogBoxResult.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioEndpointSelectionDlgEx5")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioEndpointSelectionDlgEx5(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		UInt32 dwFlagAudEndpointType,
		ref CTAUDADAPTER pCTAudAdapter,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref int piDialogBoxResult);

	/// <summary>
	/// Ex5 without the product ID collection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioEndpointSelectionDlgEx4")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioEndpointSelectionDlgEx4(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		UInt32 dwFlagAudEndpointType,
		ref CTAUDADAPTER pCTAudAdapter,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION pCTProprietaryAPOOutputEffectTypeCollection,
		ref CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION pCTProprietaryAPOInputEffectTypeCollection,
		ref int piDialogBoxResult);

	/// <summary>
	/// Ex4 without either effect-type collection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTLaunchAudioEndpointSelectionDlgEx3")]
	public static extern CTAUDENDPOINTRESULT CSCTLaunchAudioEndpointSelectionDlgEx3(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		UInt32 dwFlagAudEndpointType,
		ref CTAUDADAPTER pCTAudAdapter,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareFriendlyName,
		UInt32 dwFlagManufacturer,
		UInt32 dwFlagMisc,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		bool fDisplayMarketingNameIfAvailable,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogCaptionText,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszDialogBodyText,
		ref int piDialogBoxResult);

	/// <summary>
	/// Returns a single endpoint rather than a collection, chosen by dataflow, software ID, state
	/// filter and role. The filled CTAUDENDPOINT is handed to CSCTReleaseAudioEndpoint when the
	/// caller is done with it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAndResolveLastSelectedAudioEndpointEx")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAndResolveLastSelectedAudioEndpointEx(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		CTAUDENDPOINTROLE roleAudEndpoint,
		UInt32 dwFlagMisc,
		ref CTAUDENDPOINT pCTAudEndpoint);

	/// <summary>
	/// Same lookup without a role argument.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetLastSelectedAudioEndpointEx2")]
	public static extern CTAUDENDPOINTRESULT CSCTGetLastSelectedAudioEndpointEx2(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID,
		CTAUDENDPOINTSTATE stateCTAudEndpoint,
		UInt32 dwFlagMisc,
		ref CTAUDENDPOINT pCTAudEndpoint);

	/// <summary>
	/// Needs no software ID: the endpoint is selected only by dataflow and role.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetDefaultAudioEndpointEx")]
	public static extern CTAUDENDPOINTRESULT CSCTGetDefaultAudioEndpointEx(
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		CTAUDENDPOINTROLE roleAudEndpoint,
		UInt32 dwFlagMisc,
		ref CTAUDENDPOINT pCTAudEndpoint);

	/// <summary>
	/// Endpoint calls from here on identify an endpoint by its ID string, the value carried in
	/// CTAUDENDPOINT.lpwszID.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetDefaultAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetDefaultAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		CTAUDENDPOINTROLE roleAudEndpoint);

	/// <summary>
	/// The release functions take the struct by ref, the same way the Get calls received it, so the
	/// caller passes the variable the Get call filled.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTReleaseAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTReleaseAudioEndpoint(
		ref CTAUDENDPOINT pCTAudEndpoint);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTReleaseAudioEndpointCollection")]
	public static extern CTAUDENDPOINTRESULT CSCTReleaseAudioEndpointCollection(
		ref CTAUDENDPOINTCOLLECTION pCTAudEndpointCollection);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTReleaseAudioAdapter")]
	public static extern CTAUDENDPOINTRESULT CSCTReleaseAudioAdapter(
		ref CTAUDADAPTER pCTAudAdapter);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTReleaseAudioAdapterCollection")]
	public static extern CTAUDENDPOINTRESULT CSCTReleaseAudioAdapterCollection(
		ref CTAUDADAPTERCOLLECTION pCTAudAdapter);

	/// <summary>
	/// Records an endpoint for lpcwszSoftwareID, the same key the last-selected lookups take, with
	/// the dataflow telling the two directions apart.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		CTAUDENDPOINTDATAFLOW dataflowAudEndpoint,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszSoftwareID);

	/// <summary>
	/// Turns an endpoint ID back into a full CTAUDENDPOINT; dwFlagMisc takes the same (uint)-cast
	/// CTAUDMISC bits as elsewhere.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointInfoEx")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointInfoEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwFlagMisc,
		ref CTAUDENDPOINT pCTAudEndpoint);

	/// <summary>
	/// The state comes back as CTAUDENDPOINTSTATE and can carry several bits, so it is tested with
	/// a mask, for example (state &amp; Active) != 0, rather than with equality.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointState")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointState(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref CTAUDENDPOINTSTATE pCTAudEndpointState);

	/// <summary>
	/// fEnable crosses as a 4-byte BOOL. The effect can be read back with
	/// CSCTGetAudioEndpointState.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTEnableAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTEnableAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fEnable);

	/// <summary>
	/// fPropertyElseFxProperty picks between two property stores for the same endpoint. PROPERTYKEY
	/// is 20 bytes (a 16-byte Guid plus a 4-byte pid) and is passed by address. The value comes
	/// back as a UTF-16 string through the ref string parameter.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointPropertyFromPropertyStore")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointPropertyFromPropertyStore(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fPropertyElseFxProperty,
		ref MalcolmLegacy.PROPERTYKEY key,
		[MarshalAs(UnmanagedType.LPWStr)] ref string lppwszValue);

	/// <summary>
	/// Three separate masks come back through ref UInt32 outputs, and the setter below takes the
	/// same three in the same order.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetSpeakersConfiguration")]
	public static extern CTAUDENDPOINTRESULT CSCTGetSpeakersConfiguration(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref UInt32 pdwSpeakersConfigurationChannelMask,
		ref UInt32 pdwPhysicalSpeakersChannelMask,
		ref UInt32 pdwFullRangeSpeakersChannelMask);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetSpeakersConfiguration")]
	public static extern CTAUDENDPOINTRESULT CSCTSetSpeakersConfiguration(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwSpeakersConfigurationChannelMask,
		UInt32 dwPhysicalSpeakersChannelMask,
		UInt32 dwFullRangeSpeakersChannelMask);

	/// <summary>
	/// pfBelong is the yes/no answer. pCTProductIDInfoOfAudioEndpoint also receives the endpoint's
	/// own product ID, so one call yields both the test result and the identity it was based on.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCheckWhetherAudioEndpointBelongsToSpecificProducts")]
	public static extern CTAUDENDPOINTRESULT CSCTCheckWhetherAudioEndpointBelongsToSpecificProducts(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointID,
		ref CTPRODUCTIDINFOCOLLECTION pCTProductIDInfoCollection,
		ref bool pfBelong,
		ref CTPRODUCTIDINFO pCTProductIDInfoOfAudioEndpoint);

	/// <summary>
	/// Only the two declarations for this entry point specify Cdecl; every other import uses the
	/// default Winapi convention, which is stdcall on 32-bit Windows. The serial number is returned
	/// as a string through a ref LPWStr parameter.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, CallingConvention=CallingConvention.Cdecl, EntryPoint = "CSCTGetProductIDInfoOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetProductIDInfoOfAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointID,
		bool fNeedToCheckForCTPRODUCTTYPE_CTL,
		ref CTPRODUCTIDINFO pCTProductIDInfoOfAudioEndpoint,
		[MarshalAs(UnmanagedType.LPWStr)] ref string lppwszDeviceSerialNumberOfAudioEndpoint);

	/// <summary>
	/// A second binding to the same native entry point, differing only in the last parameter's
	/// type. C# overload resolution picks it whenever an IntPtr is passed, which lets a caller hand
	/// over a pointer it manages itself, including IntPtr.Zero, instead of a marshaled string.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CSCTGetProductIDInfoOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetProductIDInfoOfAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointID,
		bool fNeedToCheckForCTPRODUCTTYPE_CTL,
		ref CTPRODUCTIDINFO pCTProductIDInfoOfAudioEndpoint,
		IntPtr lppwszDeviceSerialNumberOfAudioEndpoint);

	/// <summary>
	/// Fills a jack-info collection whose elements have the CTAUDENDPOINTJACKINFO layout. The
	/// collection is given back through CSCTReleaseParamJackInfoCollection.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAudioEndpointJackInfo")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAudioEndpointJackInfo(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref CTAUDENDPOINTJACKINFOCOLLECTION pCTAudEndpointJackInfoCollection);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTReleaseParamJackInfoCollection")]
	public static extern CTAUDENDPOINTRESULT CSCTReleaseParamJackInfoCollection(
		ref CTAUDENDPOINTJACKINFOCOLLECTION pCTAudEndpointJackInfoCollection);

	/// <summary>
	/// fScalar selects which scale the float level is read in. The setter, the per-channel calls
	/// and the handle-based level calls share the same flag.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetMasterVolume")]
	public static extern CTAUDENDPOINTRESULT CSCTGetMasterVolume(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fScalar,
		ref float pfLevel);

	/// <summary>
	/// The Guid is passed by address. CTREGISTERVOLUMEPROC_DATA and
	/// CTREGISTERCONTROLCHANGEPROC_DATA each carry a guidEventContext field of the same type.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetMasterVolume")]
	public static extern CTAUDENDPOINTRESULT CSCTSetMasterVolume(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fScalar,
		float fLevel,
		ref Guid lpcguidEventContext);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetMute")]
	public static extern CTAUDENDPOINTRESULT CSCTGetMute(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref bool pfMute);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetMute")]
	public static extern CTAUDENDPOINTRESULT CSCTSetMute(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fMute,
		ref Guid lpcguidEventContext);

	/// <summary>
	/// The count arrives as a signed Int32, while the per-channel getters and setters take the
	/// channel index as UInt32, so the loop variable needs a cast.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetChannelCount")]
	public static extern CTAUDENDPOINTRESULT CSCTGetChannelCount(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref Int32 pdwChannelCount);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetChannelVolume")]
	public static extern CTAUDENDPOINTRESULT CSCTGetChannelVolume(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fScalar,
		UInt32 uiChannel,
		ref float pfLevel);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetChannelVolume")]
	public static extern CTAUDENDPOINTRESULT CSCTSetChannelVolume(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		bool fScalar,
		UInt32 uiChannel,
		float fLevel,
		ref Guid lpcguidEventContext);

	/// <summary>
	/// Opens a handle to one volume node picked by dwIndex and registers
	/// pfnCTRegisterControlChangeProc with it. The marshaled function pointer does not keep the
	/// delegate alive, so the caller must hold a reference to the delegate until
	/// CSCTCloseKsNodeTypeVolumeOfAudioEndpoint. Otherwise the garbage collector may reclaim it
	/// while native code can still call it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTOpenKsNodeTypeVolumeOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTOpenKsNodeTypeVolumeOfAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwIndex,
		PFNCTREGISTERCONTROLCHANGEPROC pfnCTRegisterControlChangeProc,
		Int32 lparamUserData,
		ref System.IntPtr phKsNodeTypeVolumeOfAudioEndpoint);
	/// <summary>
	/// Takes the handle written by the Open call and returns minimum, maximum and stepping through
	/// three ref floats.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetLevelRangeOfKsNodeTypeVolumeOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetLevelRangeOfKsNodeTypeVolumeOfAudioEndpoint(
		System.IntPtr hKsNodeTypeVolumeOfAudioEndpoint,
		ref float pfMinLevelDB,
		ref float pfMaxLevelDB,
		ref float pfStepping);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetLevelOfKsNodeTypeVolumeOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetLevelOfKsNodeTypeVolumeOfAudioEndpoint(
		System.IntPtr hKsNodeTypeVolumeOfAudioEndpoint,
		bool fScalar,
		ref float pfLevel);

	/// <summary>
	/// Changes the level through the open handle, tagging the change with the caller's event
	/// context Guid.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetLevelOfKsNodeTypeVolumeOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetLevelOfKsNodeTypeVolumeOfAudioEndpoint(
		System.IntPtr hKsNodeTypeVolumeOfAudioEndpoint,
		bool fScalar,
		float fLevel,
		ref Guid lpcguidEventContext);

	/// <summary>
	/// Ends the handle's lifetime. The IntPtr must not be used with the level functions afterwards,
	/// and the delegate given at open time can be released only after this.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCloseKsNodeTypeVolumeOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTCloseKsNodeTypeVolumeOfAudioEndpoint(
		System.IntPtr hKsNodeTypeVolumeOfAudioEndpoint);

	/// <summary>
	/// Same open, use, close sequence as the volume node, for an automatic gain control node whose
	/// state is a single BOOL.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTOpenKsNodeTypeAutoGainControlOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTOpenKsNodeTypeAutoGainControlOfAudioEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwIndex,
		PFNCTREGISTERCONTROLCHANGEPROC pfnCTRegisterControlChangeProc,
		Int32 lparamUserData,
		ref System.IntPtr phKsNodeTypeAutoGainControlOfAudioEndpoint);
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(
		System.IntPtr hKsNodeTypeAutoGainControlOfAudioEndpoint,
		ref bool pfEnabled);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(
		System.IntPtr hKsNodeTypeAutoGainControlOfAudioEndpoint,
		bool fEnabled,
		ref Guid lpcguidEventContext);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCloseKsNodeTypeAutoGainControlOfAudioEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTCloseKsNodeTypeAutoGainControlOfAudioEndpoint(
		System.IntPtr hKsNodeTypeAutoGainControlOfAudioEndpoint);

	/// <summary>
	/// The delegate must stay referenced, for example in a field, until
	/// CSCTUnregisterNotificationCallback is called with the handle written to
	/// phRegisterNotificationCallback. A delegate collected by the GC leaves native code calling a
	/// dead thunk.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTRegisterNotificationCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTRegisterNotificationCallback(
		PFNCTREGISTERNOTIFYPROC pfnCTRegisterNotifyProc,
		Int32 lparamUserData,
		ref System.IntPtr phRegisterNotificationCallback);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTUnregisterNotificationCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTUnregisterNotificationCallback(
		System.IntPtr hRegisterNotificationCallback);

	/// <summary>
	/// Registers for volume changes on one endpoint. The callback receives its payload as a raw
	/// pointer, and the same rule about keeping the delegate referenced until unregistering
	/// applies.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTRegisterVolumeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTRegisterVolumeCallback(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszAudEndpointID,
		PFNCTREGISTERVOLUMEPROC pfnCTRegisterVolumeProc,
		Int32 lparamUserData,
		ref System.IntPtr phRegisterVolumeCallback);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTUnregisterVolumeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTUnregisterVolumeCallback(
		System.IntPtr hRegisterVolumeCallback);

	/// <summary>
	/// Sequential int values naming which control a control-change registration or notification
	/// concerns. The enum is int-based, unlike most enums here, which affects only casts.
	/// </summary>
	public enum CTPARTSUBTYPE
	{
		CTPARTSUBTYPE_Unknown = 0,
		CTPARTSUBTYPE_OutputVolumeOfAudioInputEndpoint = 1,
		CTPARTSUBTYPE_OutputMuteOfAudioInputEndpoint = 2,
		CTPARTSUBTYPE_VolumeOfAudioEndpoint = 3,
		CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint = 4,
		CTPARTSUBTYPE_AudioInputSelectorOfAudioEndpoint = 5,

		CTPARTSUBTYPE_MonitoringVolume = 6,
		CTPARTSUBTYPE_MonitoringMute = 7,

	}

	/// <summary>
	/// subtypePart chooses which of the endpoint's controls to watch.
	/// CTREGISTERCONTROLCHANGEPROC_DATA.subtypePart holds the same type.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTRegisterControlChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTRegisterControlChangeCallback(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszAudEndpointID,
		CTPARTSUBTYPE subtypePart,
		PFNCTREGISTERCONTROLCHANGEPROC pfnCTRegisterControlChangeProc,
		Int32 lparamUserData,
		ref System.IntPtr phRegisterControlChangeCallback);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTUnregisterControlChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTUnregisterControlChangeCallback(
		System.IntPtr hRegisterControlChangeCallback);

	/// <summary>
	/// Open, get/set, close sequence for this control: the handle written to the ref IntPtr is what
	/// the Get, Set and Close calls take.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTOpenMasterVolumeForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTOpenMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref System.IntPtr phMasterVolumeForTheOutputVolumeOfAudioInputEndpoint);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMasterVolumeForTheOutputVolumeOfAudioInputEndpoint);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMasterVolumeForTheOutputVolumeOfAudioInputEndpoint,
		bool fScalar,
		ref float pfLevel);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMasterVolumeForTheOutputVolumeOfAudioInputEndpoint,
		bool fScalar,
		float fLevel,
		ref Guid lpcguidEventContext);

	/// <summary>
	/// Mute counterpart of the handle sequence above, with a BOOL in place of a level.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref System.IntPtr phMuteForTheOutputVolumeOfAudioInputEndpoint);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMuteForTheOutputVolumeOfAudioInputEndpoint,
		ref bool pfMute);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMuteForTheOutputVolumeOfAudioInputEndpoint,
		bool fMute,
		ref Guid lpcguidEventContext);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(
		System.IntPtr hMuteForTheOutputVolumeOfAudioInputEndpoint);

	/// <summary>
	/// Both periods are written to caller-supplied Int64 variables.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetDevicePeriod")]
	public static extern CTAUDENDPOINTRESULT CSCTGetDevicePeriod(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref Int64 phnsDefaultDevicePeriod,
		ref Int64 phnsMinimumDevicePeriod);
	
	/// <summary>
	/// Starts a peak meter on an endpoint and writes its handle. CSCTGetPeakValue then reads it, as
	/// often as wanted, and CSCTStopMonitorPeakValue ends it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartMonitorPeakValue")]
	public static extern CTAUDENDPOINTRESULT CSCTStartMonitorPeakValue(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref System.IntPtr phMonitor);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetPeakValue")]
	public static extern CTAUDENDPOINTRESULT CSCTGetPeakValue(
		System.IntPtr hMonitor,
		ref float pfPeakValue);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStopMonitorPeakValue")]
	public static extern CTAUDENDPOINTRESULT CSCTStopMonitorPeakValue(
		System.IntPtr hMonitor);

	/// <summary>
	/// Flags combine by OR, including the high bits 0x80000000 and 0x40000000. The monitoring
	/// functions declare the parameter with this enum type rather than UInt32, so a combined value
	/// passes without a cast.
	/// </summary>
	public enum CTAUDOUTPUTMONITORINGFLAG : uint
	{
		CTAUDOUTPUTMONITORINGFLAG_Default = 0x00000000,
		CTAUDOUTPUTMONITORINGFLAG_AutoPauseResumeMonitorBasedOnCreativeProprietaryDetection = 0x00000001,
		CTAUDOUTPUTMONITORINGFLAG_ReturnErrorEvenThoughFailureMayBeRecoverable = 0x00000002,
		CTAUDOUTPUTMONITORINGFLAG_TurnOffAutoDropBufferMode = 0x00000004,
		CTAUDOUTPUTMONITORINGFLAG_MonitorViaMMEDevice = 0x80000000,
		CTAUDOUTPUTMONITORINGFLAG_MonitorViaDSDevice = 0x40000000,
		CTAUDOUTPUTMONITORINGFLAG_ReservedForInternalUse = 0x00010000,
	}

	/// <summary>
	/// CTAUDENCODING is passed by value, so its 52 bytes (4-byte dwSize, 16-byte Guid and the
	/// 32-byte paramEncoding union) are copied into the call. The effect collection, by contrast,
	/// is a raw IntPtr, so a caller who has one allocates and writes a CTAUDEFFECTCOLLECTION
	/// itself, for example with Marshal.AllocHGlobal and Marshal.StructureToPtr, and frees it
	/// afterwards.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartMonitorAudioInputEndpointEx2")]
	public static extern CTAUDENDPOINTRESULT CSCTStartMonitorAudioInputEndpointEx2(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudInputEndpointID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointID,
		UInt32 dwPerBufferingLatencyInMilliseconds,
		UInt32 dwNumBuffering,
		CTAUDOUTPUTMONITORINGFLAG flagMonitoring,
		MalcolmLegacy.CTAUDENCODING encodingAud,
		System.IntPtr pCTAudEffectParamCollection,
		float flOutputVolume,
		ref System.IntPtr phMonitor);

	/// <summary>
	/// Short form taking one latency value; the handle written to phMonitor is what
	/// CSCTStopMonitorAudioInputEndpoint takes.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartMonitorAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTStartMonitorAudioInputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudInputEndpointID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointID,
		UInt32 dwBufferingLatencyInMilliseconds,
		ref System.IntPtr phMonitor);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStopMonitorAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTStopMonitorAudioInputEndpoint(
		System.IntPtr hMonitor);

	/// <summary>
	/// This global form writes no handle. The session is identified by the source and destination
	/// endpoint IDs plus hwndContextMonitoring, and the Stop and status calls below take the same
	/// identifying values.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartGlobalMonitorAudioOutputEndpointEx")]
	public static extern CTAUDENDPOINTRESULT CSCTStartGlobalMonitorAudioOutputEndpointEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest,
		UInt32 dwPerBufferingLatencyInMilliseconds,
		UInt32 dwNumBuffering,
		CTAUDOUTPUTMONITORINGFLAG flagMonitoring,
		CTAUDENCODING encodingAud,
		System.IntPtr hwndContextMonitoring);

	/// <summary>
	/// Short form without buffer count, encoding or window context; it pairs with the short Stop
	/// and status calls.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartGlobalMonitorAudioOutputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTStartGlobalMonitorAudioOutputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest,
		UInt32 dwBufferingLatencyInMilliseconds,
		CTAUDOUTPUTMONITORINGFLAG flagMonitoring);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStopGlobalMonitorAudioOutputEndpointEx")]
	public static extern CTAUDENDPOINTRESULT CSCTStopGlobalMonitorAudioOutputEndpointEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest,
		System.IntPtr hwndContextMonitoring);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStopGlobalMonitorAudioOutputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTStopGlobalMonitorAudioOutputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest);

	/// <summary>
	/// Reports whether the source/destination pair is being monitored and, in this Ex form, which
	/// encoding is in use.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetGlobalMonitorAudioOutputEndpointStatusEx")]
	public static extern CTAUDENDPOINTRESULT CSCTGetGlobalMonitorAudioOutputEndpointStatusEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest,
		ref bool pfMonitoringInProgress,
		ref CTAUDENCODING pAudEncoding);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetGlobalMonitorAudioOutputEndpointStatus")]
	public static extern CTAUDENDPOINTRESULT CSCTGetGlobalMonitorAudioOutputEndpointStatus(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDSrc,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointIDDest,
		ref bool pfMonitoringInProgress);

	/// <summary>
	/// Here the effect collection is passed by value, so all 1028 bytes of CTAUDEFFECTCOLLECTION
	/// (count plus 64 inline Guids) are marshaled. Its guidCTAudEffectArray must be allocated
	/// before the call for that copy to succeed.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStartGlobalMonitorAudioInputEndpointEx2")]
	public static extern CTAUDENDPOINTRESULT CSCTStartGlobalMonitorAudioInputEndpointEx2(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudInputEndpointID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointID,
		UInt32 dwPerBufferingLatencyInMilliseconds,
		UInt32 dwNumBuffering,
		CTAUDOUTPUTMONITORINGFLAG flagMonitoring,
		CTAUDENCODING encodingAud,
		CTAUDEFFECTCOLLECTION collectionAudEffect,
		System.IntPtr hwndContextMonitoring,
		float flOutputVolume);

	/// <summary>
	/// Stops the session identified by the same input/output ID pair and window context that
	/// started it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTStopGlobalMonitorAudioInputEndpointEx")]
	public static extern CTAUDENDPOINTRESULT CSCTStopGlobalMonitorAudioInputEndpointEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudInputEndpointID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointID,
		System.IntPtr hwndContextMonitoring);

	/// <summary>
	/// Returns the progress flag, the encoding and the effect collection through ref parameters.
	/// The ByValArray field makes the collection's Guid array come back as a fixed 64-element
	/// array.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetGlobalMonitorAudioInputEndpointStatusEx")]
	public static extern CTAUDENDPOINTRESULT CSCTGetGlobalMonitorAudioInputEndpointStatusEx(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudInputEndpointID,
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudOutputEndpointID,
		ref bool pfMonitoringInProgress,
		ref CTAUDENCODING pAudEncoding,
		ref CTAUDEFFECTCOLLECTION pCTAudEffectCollection);

	/// <summary>
	/// Two reserved strings precede the callback. The handle written out is the only value the
	/// matching Unregister call takes, and the delegate must stay referenced until then.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTRegisterAudioEndpointMonitoringChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTRegisterAudioEndpointMonitoringChangeCallback(
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszReserved1,
		[MarshalAs(UnmanagedType.LPWStr)] string lpcwszReserved2,
		PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC pfnCTRegisterAudioEndpointMonitoringChangeProc,
		Int32 lparamUserData,
		ref System.IntPtr phRegisterAudioEndpointMonitoringChangeCallback);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTUnregisterAudioEndpointMonitoringChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTUnregisterAudioEndpointMonitoringChangeCallback(
		System.IntPtr hRegisterAudioEndpointMonitoringChangeCallback);
	
	/// <summary>
	/// The input-endpoint form reads four values: sample rate, bit depth, channel count and channel
	/// mask. The output-endpoint form below instead pairs rate and depth with a sub-format Guid.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref UInt32 pdwSamplesPerSec,
		ref UInt16 pwBitsPerSample,
		ref UInt16 pwChannels,
		ref UInt32 pdwChannelMask);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwSamplesPerSec,
		UInt16 wBitsPerSample,
		UInt16 wChannels,
		UInt32 dwChannelMask);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref UInt32 pdwSamplesPerSec,
		ref UInt16 pwBitsPerSample,
		ref Guid pguidSubFormat);
	
	/// <summary>
	/// Unlike most Guid parameters in this class, guidSubFormat is passed by value, so the 16 bytes
	/// are copied into the call instead of being referenced.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwSamplesPerSec,
		UInt16 wBitsPerSample,
		Guid guidSubFormat);
	
	/// <summary>
	/// Pure query: the answer is written to pfSupport as a 4-byte BOOL.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCheckWhetherWASAPILoopbackRecordingSupportAPOEffects")]
	public static extern CTAUDENDPOINTRESULT CSCTCheckWhetherWASAPILoopbackRecordingSupportAPOEffects(
		ref bool pfSupport);
	
	/// <summary>
	/// The encoder collection has a fixed 32-slot Guid array inline (516 bytes in total), so no
	/// release call is needed for it.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAvailableAudioEncodersInSystem")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAvailableAudioEncodersInSystem(
		ref CTAUDENCODERCOLLECTION pCTAudEncoderCollection);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetAvailableAudioEncodersByEndpoint")]
	public static extern CTAUDENDPOINTRESULT CSCTGetAvailableAudioEncodersByEndpoint(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		ref CTAUDENCODERCOLLECTION pCTAudEncoderCollection);


	/// <summary>
	/// Takes a device class ID by reference and fills the same fixed-size encoder collection as the
	/// two calls above.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CTGetAvailableAudioEncodersByASIODevice")]
	public static extern CTAUDENDPOINTRESULT CTGetAvailableAudioEncodersByASIODevice(
		ref Guid rclsidSIODevice, 
		ref CTAUDENCODERCOLLECTION pCTAudEncoderCollection);

	/// <summary>
	/// Fills a CTHANDLECOLLECTION with monitoring-control handles. Those handles are what every
	/// ...MonitoringControl function below takes as hMonitoringControl, and the whole collection
	/// goes back through CSCTCloseMonitoringControl.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTOpenMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTOpenMonitoringControl(
		[MarshalAs(UnmanagedType.LPWStr)] string lpwszAudEndpointID,
		UInt32 dwFlag,
		ref CTHANDLECOLLECTION phMonitoringControlCollection);

	/// <summary>
	/// Unlike the endpoint-level registrations, user data here is an IntPtr. The handle written to
	/// phRegisterControlChangeCallback is what the matching Unregister call takes.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTRegisterMonitoringControlChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTRegisterMonitoringControlChangeCallback(
		System.IntPtr hMonitoringControl,
		CTPARTSUBTYPE subtypePart,
		PFNCTREGISTERCONTROLCHANGEPROC pfnCTRegisterControlChangeProc,
		System.IntPtr lparamUserData,
		ref System.IntPtr phRegisterControlChangeCallback);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTUnregisterMonitoringControlChangeCallback")]
	public static extern CTAUDENDPOINTRESULT CSCTUnregisterMonitoringControlChangeCallback(
		System.IntPtr hRegisterControlChangeCallback);

	/// <summary>
	/// Each name getter returns its string through a ref LPWStr parameter for one control handle.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetNameOfConnectorOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetNameOfConnectorOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		[MarshalAs(UnmanagedType.LPWStr)] ref string ppwszNameOfConnectorOfMonitoringControl);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetNameOfVolumeMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetNameOfVolumeMonitoringControl(
		System.IntPtr hMonitoringControl,
		[MarshalAs(UnmanagedType.LPWStr)] ref string ppwszNameOfVolumeMonitoringControl);
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetNameOfMuteMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetNameOfMuteMonitoringControl(
		System.IntPtr hMonitoringControl,
		[MarshalAs(UnmanagedType.LPWStr)] ref string ppwszNameOfMuteMonitoringControl);

	/// <summary>
	/// The channel count returned here bounds the uiChannel argument of the per-channel range, get
	/// and set calls below.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetVolumeChannelCountOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetVolumeChannelCountOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		ref UInt32 puiChannelCount);
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetVolumeLevelRangeOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetVolumeLevelRangeOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		UInt32 uiChannel,
		ref float pflMinLevelDB,
		ref float pflMaxLevelDB,
		ref float pflStepping);
	
	/// <summary>
	/// Has no channel argument, unlike the per-channel getter below.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetHighestVolumeLevelOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetHighestVolumeLevelOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		bool fScalar,
		ref float pflLevel);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetVolumeLevelOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetVolumeLevelOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		UInt32 uiChannel,
		bool fScalar,
		ref float pflLevel);

	/// <summary>
	/// Sets every channel in one call, while CSCTSetVolumeLevelOfMonitoringControl below targets a
	/// single uiChannel.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetVolumeLevelUniformOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTSetVolumeLevelUniformOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		bool Scalar,
		float flLevel,
		ref Guid lpcguidEventContext);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetVolumeLevelOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTSetVolumeLevelOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		UInt32 uiChannel,
		bool fScalar,
		float flLevel,
		ref Guid lpcguidEventContext);
	
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTGetMuteOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTGetMuteOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		ref bool pfMuted);

	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTSetMuteOfMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTSetMuteOfMonitoringControl(
		System.IntPtr hMonitoringControl,
		bool fMuted,
		ref Guid lpcguidEventContext);

	/// <summary>
	/// Takes the whole collection filled by CSCTOpenMonitoringControl rather than the individual
	/// handles, so any per-control registrations should be unregistered first.
	/// </summary>
	[DllImport("MalLgcy.dll", CharSet = CharSet.Unicode, EntryPoint = "CSCTCloseMonitoringControl")]
	public static extern CTAUDENDPOINTRESULT CSCTCloseMonitoringControl(
		ref CTHANDLECOLLECTION phMonitoringControlCollection);
	/// <summary>
	/// Sequential message codes delivered to PFNCTREGISTERNOTIFYPROC, with Unknown using all 32
	/// bits.
	/// </summary>
	public enum CTREGISTERNOTIFYPROCMSG : uint
	{
		CTREGISTERNOTIFYPROCMSG_DefaultDeviceChanged = 0x00000000,
		CTREGISTERNOTIFYPROCMSG_DeviceAdded = 0x00000001,
		CTREGISTERNOTIFYPROCMSG_DeviceRemoved = 0x00000002,
		CTREGISTERNOTIFYPROCMSG_DeviceStateChanged = 0x00000003,
		CTREGISTERNOTIFYPROCMSG_PropertyValueChanged = 0x00000004,
		CTREGISTERNOTIFYPROCMSG_Unknown = 0xFFFFFFFF,
	}
	/// <summary>
	/// Tag for CTPRODUCTIDINFO: it selects which of the overlaid product-info views in
	/// UnionCTPRODUCTINFO is meaningful, the one whose name ends in the same suffix (CTL, PCI, USB
	/// or HDA). Unknown (0) matches none of them.
	/// </summary>
	public enum CTPRODUCTIDTYPE : uint
	{
		CTPRODUCTIDTYPE_Unknown = 0x00000000,
		CTPRODUCTIDTYPE_CTL = 0x00000001,
		CTPRODUCTIDTYPE_PCI = 0x00000002,
		CTPRODUCTIDTYPE_USB = 0x00000003,
		CTPRODUCTIDTYPE_HDA = 0x00000004,
	}
	public enum CTPROPRIETARYCOMINTERFACETYPE : uint
	{
		CTPROPRIETARYCOMINTERFACETYPE_AudioEndpoint = 0x00000000,
		CTPROPRIETARYCOMINTERFACETYPE_WaveOutDevice = 0x00000001,
	}
	/// <summary>
	/// Numbering starts at 1, so a zero-initialized field of this type holds a value with no named
	/// member.
	/// </summary>
	public enum CTJACKGEOMETRICLOCATION : uint
	{
		CTJACKGEOMETRICLOCATION_GeoLocRear = 0x00000001,
		CTJACKGEOMETRICLOCATION_GeoLocFront = 0x00000002,
		CTJACKGEOMETRICLOCATION_GeoLocLeft = 0x00000003,
		CTJACKGEOMETRICLOCATION_GeoLocRight = 0x00000004,
		CTJACKGEOMETRICLOCATION_GeoLocTop = 0x00000005,
		CTJACKGEOMETRICLOCATION_GeoLocBottom = 0x00000006,
		CTJACKGEOMETRICLOCATION_GeoLocRearPanel = 0x00000007,
		CTJACKGEOMETRICLOCATION_GeoLocRiser = 0x00000008,
		CTJACKGEOMETRICLOCATION_GeoLocInsideMobileLid = 0x00000009,
		CTJACKGEOMETRICLOCATION_GeoLocDrivebay = 0x0000000A,
		CTJACKGEOMETRICLOCATION_GeoLocHDMI = 0x0000000B,
		CTJACKGEOMETRICLOCATION_GeoLocOutsideMobileLid = 0x0000000C,
		CTJACKGEOMETRICLOCATION_GeoLocATAPI = 0x0000000D,
		CTJACKGEOMETRICLOCATION_GeoLocReserved5 = 0x0000000E,
		CTJACKGEOMETRICLOCATION_GeoLocReserved6 = 0x0000000F,
	}
	public enum CTJACKGENERALLOCATION : uint
	{
		CTJACKGENERALLOCATION_GenLocPrimaryBox = 0x00000000,
		CTJACKGENERALLOCATION_GenLocInternal = 0x00000001,
		CTJACKGENERALLOCATION_GenLocSeparate = 0x00000002,
		CTJACKGENERALLOCATION_GenLocOther = 0x00000003,
	}
	/// <summary>
	/// Member names keep the CTJACKGEOMETRICLOCATION_ prefix even though the enum type is
	/// CTJACKCONNECTIONTYPE, so they are written as
	/// CTJACKCONNECTIONTYPE.CTJACKGEOMETRICLOCATION_ConnTypeRCA and so on.
	/// </summary>
	public enum CTJACKCONNECTIONTYPE : uint
	{
		CTJACKGEOMETRICLOCATION_ConnTypeUnknown = 0x00000000,
		CTJACKGEOMETRICLOCATION_ConnType3Point5mm = 0x00000001,
		CTJACKGEOMETRICLOCATION_ConnTypeQuarter = 0x00000002,
		CTJACKGEOMETRICLOCATION_ConnTypeAtapiInternal = 0x00000003,
		CTJACKGEOMETRICLOCATION_ConnTypeRCA = 0x00000004,
		CTJACKGEOMETRICLOCATION_ConnTypeOptical = 0x00000005,
		CTJACKGEOMETRICLOCATION_ConnTypeOtherDigital = 0x00000006,
		CTJACKGEOMETRICLOCATION_ConnTypeOtherAnalog = 0x00000007,
		CTJACKGEOMETRICLOCATION_ConnTypeMultichannelAnalogDIN = 0x00000008,
		CTJACKGEOMETRICLOCATION_ConnTypeXlrProfessional = 0x00000009,
		CTJACKGEOMETRICLOCATION_ConnTypeRJ11Modem = 0x0000000A,
		CTJACKGEOMETRICLOCATION_ConnTypeCombination = 0x0000000B,
	}
	public enum CTJACKPORTCONNECTION : uint
	{
		CTJACKPORTCONNECTION_PortConnJack = 0x00000000,
		CTJACKPORTCONNECTION_PortConnIntegratedDevice = 0x00000001,
		CTJACKPORTCONNECTION_PortConnBothIntegratedAndJack = 0x00000002,
		CTJACKPORTCONNECTION_PortConnUnknown = 0x00000003,
	}
	/// <summary>
	/// Sequential codes from 0 to 0x18, not bits. Values in this enum and the input-effect enum
	/// below share numbers for different lists, so a value is only meaningful together with the
	/// enum it came from.
	/// </summary>
	public enum CTPROPRIETARYAPOOUTPUTEFFECTTYPE : uint
	{
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_PASSTHRU = 0x00000000,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_SWAP = 0x00000001,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_CRYSTALIZER = 0x00000002,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_CMSS1 = 0x00000003,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_CMSS3 = 0x00000004,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_REVERB = 0x00000005,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_BASSMGT = 0x00000006,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_BASSBOOST = 0x00000007,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_EQ = 0x00000008,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THXSPKCAL = 0x00000009,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_TESTMIX = 0x0000000A,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_SVM = 0x0000000B,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_PITCHSHIFT = 0x0000000C,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_PASSTHRU = 0x0000000D,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_TESTMIX = 0x0000000E,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_MATRIXENCODER = 0x0000000F,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_CMSS3D = 0x00000010,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_SPEAKEREQ = 0x00000011,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_CRYSTALIZER = 0x00000012,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_GRAPHICEQ = 0x00000013,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_LIMITER = 0x00000014,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_BASSMGMT = 0x00000015,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_BANDSPLIT = 0x00000016,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_BANDCOMBINE = 0x00000017,
		CTPROPRIETARYAPOOUTPUTEFFECTTYPE_THX_CALIBRATOR = 0x00000018,
	}
	public enum CTPROPRIETARYAPOINPUTEFFECTTYPE : uint
	{
		CTPROPRIETARYAPOINPUTEFFECTTYPE_PASSTHRU = 0x00000000,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_SWAP = 0x00000001,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_CRYSTALIZER = 0x00000002,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_CMSS1 = 0x00000003,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_CMSS3 = 0x00000004,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_REVERB = 0x00000005,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_BASSMGT = 0x00000006,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_BASSBOOST = 0x00000007,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_EQ = 0x00000008,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_THXSPKCAL = 0x00000009,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_TESTMIX = 0x0000000A,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_SVM = 0x0000000B,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_PITCHSHIFT = 0x0000000C,
		CTPROPRIETARYAPOINPUTEFFECTTYPE_SILENCER = 0x0000000D,
	}

	/// <summary>
	/// Explicit layout with all three views at offset 0, so they overlay the same bytes. The union
	/// is as large as its biggest member, CTPCMENCODING at 32 bytes, and writing one view changes
	/// what the others read.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct paramEncoding
	{
		[FieldOffset(0)]
		public MalcolmLegacy.CTPCMENCODING encodingPCM;
		[FieldOffset(0)]
		public MalcolmLegacy.CTDOLBYDIGITALLIVEENCODING encodingDolbyDigitalLive;
		[FieldOffset(0)]
		public MalcolmLegacy.CTDTSINTERACTIVEENCODING encodingDTSInteractive;
	}



	/// <summary>
	/// Marshal.SizeOf gives 56 bytes in a 32-bit process and 88 in a 64-bit one. The six string
	/// fields and pvCTProprietaryCOMInterface are pointer-sized, and dwSize is padded to 8 bytes
	/// before the first pointer on 64-bit.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDADAPTER
	{
		public UInt32 dwSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszFriendlyName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszFriendlyName_MarketingName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved1;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved2;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved3;
		public System.IntPtr pvCTProprietaryCOMInterface;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszCustomID;
		public UInt32 dwReserved1;
		public UInt32 dwReserved2;
		public UInt32 dwReserved3;
		public CTENUMRESERVED enumReserved1;
		public CTENUMRESERVED enumReserved2;
		public CTENUMRESERVED enumReserved3;
	}
	/// <summary>
	/// Collection header that does not hold the adapters inline: pCTAudAdapterArray is a raw
	/// pointer, and dwSizePerArrayElement gives the stride. With a stride of 88, element 2 starts
	/// 176 bytes past the pointer, and each element is read with Marshal.PtrToStructure. The header
	/// itself is 16 bytes on 32-bit and 24 on 64-bit.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDADAPTERCOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pCTAudAdapterArray;
		public UInt32 dwSizePerArrayElement;
	}

	/// <summary>
	/// Fixed-capacity list: the 64 Guids are stored inline, giving 4 + 64 × 16 = 1028 bytes. The
	/// managed array has to exist before marshaling, or the by-value copy into native memory fails.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDEFFECTCOLLECTION
	{
		public uint dwCount;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public Guid[] guidCTAudEffectArray;
	}

	/// <summary>
	/// Same pattern with 32 inline Guids: 4 + 32 × 16 = 516 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENCODERCOLLECTION
	{
		public uint dwCount;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public Guid[] guidCTAudEncoderArray;
	}




	/// <summary>
	/// 52 bytes in total: dwSize (4), the encoding Guid (16) and the 32-byte union. Which union
	/// view applies is determined by guidCTAudEncoding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENCODING
	{
		public UInt32 dwSize;
		public Guid guidCTAudEncoding;
		public MalcolmLegacy.paramEncoding guidEncoding;
	}



	/// <summary>
	/// Every string is marshaled as a pointer, giving 88 bytes in a 32-bit process and 144 in a
	/// 64-bit one. The struct is not blittable, so the marshaler converts it on each call instead
	/// of pinning it. lpwszID is the value the ID-based endpoint functions take.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENDPOINT
	{
		public UInt32 dwSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszID;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszManufacturer;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszFriendlyName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszDesc;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszAudioAdapterFriendlyName;
		public CTAUDENDPOINTDATAFLOW dataflowAudEndpoint;
		public CTAUDENDPOINTTYPE typeAudEndpoint;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszDirectSoundGUID;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszFriendlyName_MarketingName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszAudioAdapterFriendlyName_MarketingName;
		public System.IntPtr lpguidSoundCoreCOMClassID;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved2;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved3;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpwszReserved4;
		public System.IntPtr pvCTProprietaryCOMInterface;
		public UInt32 dwReserved1;
		public UInt32 dwReserved2;
		public UInt32 dwFlagMask;
		public CTENUMRESERVED enumReserved1;
		public CTENUMRESERVED enumReserved2;
		public CTAUDENDPOINTSTATE stateCTAudEndpoint;
	}
	/// <summary>
	/// Same header shape as the adapter collection: count, raw array pointer and per-element
	/// stride. Each element has the CTAUDENDPOINT layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENDPOINTCOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pCTAudEndpointArray;
		public UInt32 dwSizePerArrayElement;
	}
	/// <summary>
	/// Fourteen 4-byte fields make 56 bytes. fIsConnected is a Boolean, which by default marshals
	/// as a 4-byte BOOL inside structs, so it keeps the layout aligned.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENDPOINTJACKINFO
	{
		public UInt32 dwSize;
		public UInt32 dwChannelMapping;
		public UInt32 dwColour;
		public MalcolmLegacy.CTJACKCONNECTIONTYPE jackConnectionType;
		public MalcolmLegacy.CTJACKGEOMETRICLOCATION jackGeometricLocation;
		public MalcolmLegacy.CTJACKGENERALLOCATION jackGeneralLocation;
		public MalcolmLegacy.CTJACKPORTCONNECTION jackPortConnection;
		public Boolean fIsConnected;
		public MalcolmLegacy.CTENUMRESERVED enumReserved3;
		public MalcolmLegacy.CTENUMRESERVED enumReserved2;
		public MalcolmLegacy.CTENUMRESERVED enumReserved1;
		public UInt32 dwReserved3;
		public UInt32 dwReserved2;
		public UInt32 dwReserved1;
	}
	/// <summary>
	/// Count, raw pointer and stride for CTAUDENDPOINTJACKINFO elements. The collection is handed
	/// back to CSCTReleaseParamJackInfoCollection when done.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTAUDENDPOINTJACKINFOCOLLECTION
	{
		public uint dwReserved;
		public uint dwCount;
		public System.IntPtr pCTAudEndpointJackInfoArray;
		public uint dwSizePerArrayElement;
	}


	/// <summary>
	/// Two 4-byte fields, 8 bytes, sitting inside the 32-byte encoding union.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTDOLBYDIGITALLIVEENCODING
	{
		public UInt32 dwSize;
		public UInt32 dwChannelMask;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CTDTSINTERACTIVEENCODING
	{
		public UInt32 dwSize;
		public UInt32 dwChannelMask;
	}

	/// <summary>
	/// No stride field, unlike the other collections, so pHandleArray holds dwCount pointer-sized
	/// handles: 4 bytes apart in a 32-bit process, 8 in a 64-bit one.
	/// Marshal.ReadIntPtr(pHandleArray, i * IntPtr.Size) reads handle i.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTHANDLECOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pHandleArray;
	}



	/// <summary>
	/// Fields total 32 bytes (4 + 4 + 2 + 2 + 4 + 16), which sets the size of paramEncoding. They
	/// carry no access modifier, so they are private and code outside the struct cannot set them.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTPCMENCODING
	{
		UInt32 dwSize;
		UInt32 dwSamplesPerSec;
		UInt16 wBitsPerSample;
		UInt16 wValidBitsPerSample;
		UInt32 dwChannelMask;
		Guid guidFormat;
	}

	/// <summary>
	/// Count plus raw pointer, 12 bytes on 32-bit and 16 on 64-bit, with no stride field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTPROPRIETARYAPOINPUTEFFECTTYPECOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pCTProprietaryAPOInputEffectTypeArray;
	}
	[StructLayout(LayoutKind.Sequential)]
	public struct CTPROPRIETARYAPOOUTPUTEFFECTTYPECOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pCTProprietaryAPOOutputEffectTypeArray;
	}
	/// <summary>
	/// These product-info structs have no StructLayout attribute, but C# structs default to
	/// sequential layout, so they marshal in declaration order.
	/// </summary>
	public struct CTPRODUCTINFOCTL
	{
		public Guid guidCTProduct;
	}
	public struct CTPRODUCTINFOPCI
	{
		public UInt32 dwVendorID;
		public UInt32 dwDeviceID;
		public UInt32 dwSubSystemID;
	}
	public struct CTPRODUCTINFOUSB
	{
		public UInt32 dwVendorID;
		public UInt32 dwProductID;
	}

	public struct CTPRODUCTINFOHDA
	{
		public UInt32 dwVendorID;
		public UInt32 dwDeviceID;
		public UInt32 dwSubSystemID;
	}
	/// <summary>
	/// Overlays the four product-info views at offset 0. Its size is 16 bytes, set by the Guid in
	/// CTPRODUCTINFOCTL. The PCI and HDA views use 12 of them and the USB view 8.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct UnionCTPRODUCTINFO
	{
		[FieldOffset(0)]
		public CTPRODUCTINFOCTL infoProductCTL;
		[FieldOffset(0)]
		public CTPRODUCTINFOPCI infoProductPCI;
		[FieldOffset(0)]
		public CTPRODUCTINFOUSB infoProductUSB;
		[FieldOffset(0)]
		public CTPRODUCTINFOHDA infoProductHDA;
	}

	/// <summary>
	/// 20 bytes: a 4-byte type tag followed by the 16-byte union. The tag tells which union view to
	/// read.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTPRODUCTIDINFO
	{
		public CTPRODUCTIDTYPE typeCTProductID;
		public UnionCTPRODUCTINFO infoProduct;
	}
	/// <summary>
	/// Count, raw pointer and stride for CTPRODUCTIDINFO elements, the same shape as the adapter
	/// and endpoint collections.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTPRODUCTIDINFOCOLLECTION
	{
		public UInt32 dwReserved;
		public UInt32 dwCount;
		public System.IntPtr pCTProductInfoArray;
		public UInt32 dwSizePerArrayElement;
	}

	/// <summary>
	/// 20 bytes: a format Guid plus a numeric property ID.
	/// CSCTGetAudioEndpointPropertyFromPropertyStore takes it by address.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PROPERTYKEY
	{
		public Guid fmtid;
		public UInt32 pid;
	}

	/// <summary>
	/// No UnmanagedFunctionPointer attribute is applied, so the delegate is called with the
	/// platform default convention, stdcall on 32-bit Windows. The notification data arrives as a
	/// plain Int32 rather than a pointer type.
	/// </summary>
	public delegate CTAUDENDPOINTRESULT PFNCTREGISTERNOTIFYPROC(
		CTREGISTERNOTIFYPROCMSG msgCTRegisterNotifyProc,
		Int32 lparamCTRegisterNotifyProcData,
		Int32 lparamUserData);

	/// <summary>
	/// 24 bytes on 32-bit and 32 on 64-bit. The endpoint ID is a string field marshaled from a
	/// pointer, followed by four 4-byte enums.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTREGISTERNOTIFYPROC_DATA
	{
		public UInt32 dwSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpcwszAudEndpointID;
		public CTAUDENDPOINTDATAFLOW dataflowAudEndpoint;
		public CTAUDENDPOINTROLE roleAudEndpoint;
		public CTAUDENDPOINTSTATE stateAudEndpoint;
		public MalcolmLegacy.CTAUDENDPOINTPROPKEY propkeyAudEndpoint;
	}

	/// <summary>
	/// The payload arrives as a raw IntPtr, so the handler converts it itself, for example with
	/// Marshal.PtrToStructure into the layout below.
	/// </summary>
	public delegate CTAUDENDPOINTRESULT PFNCTREGISTERVOLUMEPROC(
		System.IntPtr pCTRegisterVolumeProcData,
		System.Int32 lparamUserData);


	/// <summary>
	/// 40 bytes on 32-bit and 56 on 64-bit, where padding after uiChannels aligns the final
	/// pointer. pflChannelVolumesArray is not copied into a managed array, so Marshal.Copy with
	/// uiChannels as the length is needed to read the floats.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTREGISTERVOLUMEPROC_DATA
	{
		public UInt32 dwSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpcwszAudEndpointID;
		public Guid guidEventContext;
		public Boolean fMuted;
		public float flMasterVolume;
		public UInt32 uiChannels;
		public System.IntPtr pflChannelVolumesArray;	
	}

	/// <summary>
	/// Both parameters are IntPtr, so the handler receives the data pointer and the user data value
	/// as pointer-sized values.
	/// </summary>
	public delegate CTAUDENDPOINTRESULT PFNCTREGISTERCONTROLCHANGEPROC(
		System.IntPtr pCTRegisterControlChangeProcData,
		System.IntPtr lparamUserData);

	/// <summary>
	/// 28 bytes on 32-bit and 40 on 64-bit. subtypePart uses the same CTPARTSUBTYPE values that the
	/// registration calls take.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTREGISTERCONTROLCHANGEPROC_DATA
	{
		public UInt32 dwSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string lpcwszAudEndpointID;
		public CTPARTSUBTYPE subtypePart;
		public Guid guidEventContext;
	}





	/// <summary>
	/// Payload passed as a raw IntPtr, with user data as a 32-bit value.
	/// </summary>
	public delegate CTAUDENDPOINTRESULT PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(
		System.IntPtr pCTRegisterAudioEndpointMonitoringChangeProcData,
		Int32 lparamUserData);

	/// <summary>
	/// 28 bytes on 32-bit and 32 on 64-bit. hwndEventContext is private, so code outside the struct
	/// can't read it, but it still takes its pointer-sized slot at the end of the layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA
	{
		public UInt32 dwSize;
		public Boolean fOutput;
		public Guid guidEventContext;
		private IntPtr hwndEventContext;
	}
}
