/*
 * Declares the interop surface of the native HKDetect.dll hotkey library: event and length
 * constants, two sequentially laid out structs that carry hotkey records, the callback delegate
 * type, and six imported entry points. Every import is Unicode, so strings cross the boundary as
 * UTF-16. CTInitHotkey gives the native side a managed callback, and the other calls pass hotkey
 * data either by endpoint ID and task ID or as a counted collection.
 */
using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
	internal class HKDetectLibrary
	{
		public const int MAX_EPID_LEN = 260;
		public const int CTHK_CALLBACKEVENT_HKPRESSED = 1;
		public const int CTHK_CALLBACKEVENT_ENDPOINT_CLEARED = 2;

		/// <summary>
		/// Sequential layout sends the six UInt32 fields in the order they are declared, followed
		/// by szEPID, which is marshalled as a pointer to a null-terminated UTF-16 string rather
		/// than as inline characters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct CTHOTKEY
		{
			public UInt32 nTaskID;								// [in], Task ID 
			public UInt32 nRunTimeUniqueTaskID;					// [out], each runtime hotkey task ID is unique.
			public UInt32 nModifiers;							// [in], hotkey modifiers flag
			public UInt32 nVirtKey;								// [in], hotkey virtual key flag
			public UInt32 nEnableKey;							// [out], enable key
			public UInt32 nRegisterResult;						// [out], the error if register is failed
			[MarshalAs(UnmanagedType.LPWStr)]
			public string szEPID;								//[in], Abstract endpoint ID. the Key hotkey registered.
		}

		/// <summary>
		/// pCTHotkeyArray is a raw IntPtr to dwCount consecutive CTHOTKEY records. The marshaller
		/// does not copy that array, so managed code has to read each record from unmanaged memory
		/// itself.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CTHOTKEYCOLLECTION
		{
			public UInt32 dwCount;
			public IntPtr pCTHotkeyArray;						// CTHOTKEY structure array address
		}


		/// <summary>
		/// The native side keeps only a function pointer to this delegate. The managed delegate
		/// instance passed to CTInitHotkey must therefore stay referenced for as long as callbacks
		/// can arrive, or the garbage collector may collect it.
		/// </summary>
		public delegate int CTHotkeyCallback(int eEvent, IntPtr pCTHotkey, int lpClientData);
		[DllImport("HKDetect.dll", EntryPoint = "CTInitHotkey", CharSet = CharSet.Unicode)]
		public static extern int CTInitHotkey(UInt64 ddwAppFlag, CTHotkeyCallback lpfnHKCallback, int lpClientData);

		[DllImport("HKDetect.dll", EntryPoint = "CTGetHotkey", CharSet = CharSet.Unicode)]
		public static extern int CTGetHotkey([MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointId, ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

		[DllImport("HKDetect.dll", EntryPoint = "CTReleaseHKInfo", CharSet = CharSet.Unicode)]
		public static extern int CTReleaseHKInfo(ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

		[DllImport("HKDetect.dll", EntryPoint = "CTSetHotkey", CharSet = CharSet.Unicode)]
		public static extern int CTSetHotkey(ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

		[DllImport("HKDetect.dll", EntryPoint = "CTUnbindHotkey", CharSet = CharSet.Unicode)]
		public static extern int CTUnbindHotkey([MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointId, UInt32 nTaskID);

		[DllImport("HKDetect.dll", EntryPoint = "CTUninitHotkey", CharSet = CharSet.Unicode)]
		public static extern int CTUninitHotkey();

		private const string DLL_HKDETECT = @"HKDetect.dll";
	}
}
