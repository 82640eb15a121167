/*
 * Links a native hotkey detection library to per-endpoint sound objects. The constructor registers
 * a callback, and each hotkey press it reports is sent to that endpoint's cached SoundCoreObject
 * to turn scout mode on or off. Static methods read, write and unbind an endpoint's hotkeys by
 * copying arrays of native structs to and from HotKeyInfo lists, and they announce successful
 * changes through a static event. Those static methods depend on a static flag set only by the
 * constructor, so a HotKeyMgr must be built first or they return false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;
namespace Meltazo
{
    internal class HotKeyMgr
    {
        /// <summary>
        /// Cache of sound objects, at most one per endpoint ID, which GetSoundCoreObject fills on
        /// demand.
        /// </summary>
        private List<SoundCoreObject> SndCoreCtrlList = new List<SoundCoreObject>();
        /// <summary>
        /// Kept in a field so the delegate passed to native code stays reachable for as long as
        /// this instance lives.
        /// </summary>
        private HKDetectLibrary.CTHotkeyCallback CTHotkeyCallbacProc;
        /// <summary>
        /// Static but set by each constructor call, so the latest construction decides whether the
        /// static methods work.
        /// </summary>
        private static bool CTHotKeyInitialized = false;
        public static event HotKeyStatusChangedEventHandle HotKeyStatusChanged;

        
        public HotKeyMgr()
        {
            SndCoreCtrlList = new List<SoundCoreObject>();
            CTHotkeyCallbacProc = CTHotkeyCallbackFunc;
            CTHotKeyInitialized = InitializeCTHotkey();
        }

        
        /// <summary>
        /// Cached objects are released first, and the native library is shut down only if its
        /// start-up succeeded.
        /// </summary>
        public void Uninitialize()
        {
            for (int i = 0; i < SndCoreCtrlList.Count; i++)
            {
                SndCoreCtrlList[i].Uninitialize();
            }
            SndCoreCtrlList.Clear();
            if (CTHotKeyInitialized)
            {
                UninitializeCTHotkey();
            }
        }

        
        public void ReceiveCallback(int eEvent, string AEndpointID, HotKeyTask ATaskID)
        {
            // Only a press event does any work here. An endpoint-cleared event drops the cached
            // object, and any other event is ignored.
            if (eEvent == HKDetectLibrary.CTHK_CALLBACKEVENT_HKPRESSED)
            {
                string strCLSID = MalLgcyLib.GetMalcolmCLSID(AEndpointID);
                // This is null when no object is cached for the endpoint and a new one fails to
                // initialize, and in that case the press is dropped.
                SoundCoreObject soundCoreObject = GetSoundCoreObject(strCLSID, AEndpointID);
                if (soundCoreObject == null)
                {
                    return;
                }
                // Tasks other than the two scout-mode ones do nothing.
                switch (ATaskID)
                {
                    case HotKeyTask.ScoutModeOn:
                        soundCoreObject.SetParamBool(MalcolmControlID.ScoutModeOnOff, true);
                        break;
                    case HotKeyTask.ScoutModeOff:
                        soundCoreObject.SetParamBool(MalcolmControlID.ScoutModeOnOff, false);
                        break;
                }
            }
            else
            {
                if (eEvent == HKDetectLibrary.CTHK_CALLBACKEVENT_ENDPOINT_CLEARED)
                {
                    RemoveSoundcoreObject(AEndpointID);
                }
            }
        }

        
        private int CTHotkeyCallbackFunc(int eEvent, IntPtr ACTHotkey, int lpClientData)
        {
            HKDetectLibrary.CTHOTKEY hotKey = default(HKDetectLibrary.CTHOTKEY);
            // Copies the native struct into managed memory before dispatch, and the method returns
            // S_OK whatever ReceiveCallback did.
            hotKey = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(ACTHotkey, typeof(HKDetectLibrary.CTHOTKEY));
            ReceiveCallback(eEvent, hotKey.szEPID, (HotKeyTask)hotKey.nTaskID);
            return MalConst.S_OK;
        }

        private SoundCoreObject GetSoundCoreObject(string ACLSID, string AEndpointID)
        {
            // Returns the cached object for the endpoint when there is one, ignoring ACLSID.
            // Otherwise it builds a new object and caches it only if it initialized, so a failed
            // endpoint is tried again on the next press.
            for (int i = 0; i < SndCoreCtrlList.Count; i++)
            {
                if (SndCoreCtrlList[i].GetEndpointID == AEndpointID)
                {
                    return SndCoreCtrlList[i];
                }
            }
            SoundCoreObject soundCoreObject = new SoundCoreObject(ACLSID, AEndpointID, false, 0u, 0u);
            if (soundCoreObject.IsInitialized)
            {
                SndCoreCtrlList.Add(soundCoreObject);
                return soundCoreObject;
            }
            return null;
        }

        public static bool GetHotKeyList(string AEndpointID, List<HotKeyInfo> AHKInfoList)
        {
            // Cleared first, so an uninitialized library or a failed native call leaves the caller
            // with an empty list.
            AHKInfoList.Clear();
            bool result = false;
            if (!CTHotKeyInitialized)
            {
                return result;
            }
            HKDetectLibrary.CTHOTKEYCOLLECTION hotKeyCollection = default(HKDetectLibrary.CTHOTKEYCOLLECTION);
            try
            {
                if (HKDetectLibrary.CTGetHotkey(AEndpointID, ref hotKeyCollection) == MalConst.S_OK)
                {
                    IntPtr pHotKey = hotKeyCollection.pCTHotkeyArray;
                    // Reads dwCount structs laid end to end, moving the pointer forward by the
                    // marshalled struct size each time. With size S, the third entry is at offset
                    // 2S.
                    HKDetectLibrary.CTHOTKEY[] hotKeys = new HKDetectLibrary.CTHOTKEY[hotKeyCollection.dwCount];
                    for (int i = 0; i < hotKeyCollection.dwCount; i++)
                    {
                        hotKeys[i] = default(HKDetectLibrary.CTHOTKEY);
                        hotKeys[i] = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(pHotKey, typeof(HKDetectLibrary.CTHOTKEY));
                        pHotKey = (IntPtr)((long)pHotKey + Marshal.SizeOf(hotKeys[i]));
                    }
                    // The native collection is released once it is copied, before the managed
                    // array is converted.
                    HKDetectLibrary.CTReleaseHKInfo(ref hotKeyCollection);
                    for (int i = 0; i < hotKeys.Length; i++)
                    {
                        HotKeyInfo hotKeyInfo = new HotKeyInfo();
                        hotKeyInfo.TaskID = (HotKeyTask)hotKeys[i].nTaskID;
                        hotKeyInfo.ModifierKey = hotKeys[i].nModifiers;
                        // Native virtual-key codes become WPF Key values for HotKeyInfo.InputKey.
                        hotKeyInfo.InputKey = (uint)KeyInterop.KeyFromVirtualKey((int)hotKeys[i].nVirtKey);
                        hotKeyInfo.IsEnabled = hotKeys[i].nEnableKey == 1;
                        hotKeyInfo.IsRegistered = hotKeys[i].nRegisterResult;
                        hotKeyInfo.EndpointID = hotKeys[i].szEPID;
                        AHKInfoList.Add(hotKeyInfo);
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
            }
            // Any exception leaves the result false, because result is set to true only as the
            // last step.
            return result;
        }

        public static bool SetHotKeyList(string AEndpointID, List<HotKeyInfo> AHKInfoList)
        {
            bool result = false;
            if (!CTHotKeyInitialized)
            {
                return result;
            }
            HKDetectLibrary.CTHOTKEYCOLLECTION hotKeyCollection = default(HKDetectLibrary.CTHOTKEYCOLLECTION);
            hotKeyCollection.dwCount = (uint)AHKInfoList.Count;
            // Longer endpoint IDs are cut to MAX_EPID_LEN characters, and the cut ID is written
            // into every entry and passed to the event.
            if (AEndpointID.Length > HKDetectLibrary.MAX_EPID_LEN)
            {
                AEndpointID = AEndpointID.Substring(0, HKDetectLibrary.MAX_EPID_LEN);
            }
            HKDetectLibrary.CTHOTKEY[] hotKeys = new HKDetectLibrary.CTHOTKEY[AHKInfoList.Count];
            for (int i = 0; i < AHKInfoList.Count; i++)
            {
                hotKeys[i] = default(HKDetectLibrary.CTHOTKEY);
                hotKeys[i].nTaskID = (uint)AHKInfoList[i].TaskID;
                hotKeys[i].nModifiers = AHKInfoList[i].ModifierKey;
                // Reverses the read path by turning the WPF Key back into a virtual-key code.
                hotKeys[i].nVirtKey = (uint)KeyInterop.VirtualKeyFromKey((Key)AHKInfoList[i].InputKey);
                hotKeys[i].nEnableKey = ((!AHKInfoList[i].IsEnabled) ? 0u : 1u);
                hotKeys[i].szEPID = AEndpointID;
            }
            if (hotKeys.Length != 0)
            {
                // One unmanaged block holds every entry. An empty list allocates nothing and sends
                // a zero pointer.
                hotKeyCollection.pCTHotkeyArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(HKDetectLibrary.CTHOTKEY)) * hotKeys.Length);
                IntPtr pHotKey = hotKeyCollection.pCTHotkeyArray;
                for (int i = 0; i < hotKeys.Length; i++)
                {
                    Marshal.StructureToPtr(hotKeys[i], pHotKey, fDeleteOld: false);
                    pHotKey = (IntPtr)((long)pHotKey + Marshal.SizeOf(hotKeys[i]));
                }
            }
            else
            {
                hotKeyCollection.pCTHotkeyArray = IntPtr.Zero;
            }
            try
            {
                if (HKDetectLibrary.CTSetHotkey(ref hotKeyCollection) == MalConst.S_OK)
                {
                    // Native output is copied back only when it reports the same count that was
                    // sent, filling in each entry's registration result. Otherwise the list keeps
                    // its input values, though the call still counts as a success.
                    if (hotKeyCollection.dwCount == hotKeys.Length)
                    {
                        IntPtr pHotKey = hotKeyCollection.pCTHotkeyArray;
                        for (int j = 0; j < hotKeyCollection.dwCount; j++)
                        {
                            hotKeys[j] = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(pHotKey, typeof(HKDetectLibrary.CTHOTKEY));
                            pHotKey = (IntPtr)((long)pHotKey + Marshal.SizeOf(hotKeys[j]));
                        }
                        for (int j = 0; j < hotKeys.Length; j++)
                        {
                            AHKInfoList[j].TaskID = (HotKeyTask)hotKeys[j].nTaskID;
                            AHKInfoList[j].ModifierKey = hotKeys[j].nModifiers;
                            AHKInfoList[j].InputKey = (uint)KeyInterop.KeyFromVirtualKey((int)hotKeys[j].nVirtKey);
                            AHKInfoList[j].IsEnabled = hotKeys[j].nEnableKey == 1;
                            AHKInfoList[j].IsRegistered = hotKeys[j].nRegisterResult;
                            AHKInfoList[j].EndpointID = hotKeys[j].szEPID;
                        }
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
            }
            // The unmanaged block is freed whatever the outcome, including after an exception.
            if (hotKeyCollection.pCTHotkeyArray != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(hotKeyCollection.pCTHotkeyArray);
            }

            // Listeners are told only about successful writes.
            if (result)
                CallHotKeyStatusChanged(AEndpointID);
            return result;
        }

        public static bool UnbindAllHotKey(string AEndpointID)
        {
            if (!CTHotKeyInitialized)
            {
                return false;
            }
            try
            {
                int hr = HKDetectLibrary.CTUnbindHotkey(AEndpointID, 0);
                // S_FALSE is accepted as success along with S_OK.
                if (hr == MalConst.S_OK || hr == MalConst.S_FALSE)
                {
                    CallHotKeyStatusChanged(AEndpointID);  
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public void RemoveSoundcoreObject(string AEndpointID)
        {
            // Only the first match is uninitialized and removed, and the break stops the loop
            // right after the list has been shortened.
            for (int i = 0; i < SndCoreCtrlList.Count; i++)
            {
                if (SndCoreCtrlList[i].GetEndpointID == AEndpointID)
                {
                    SndCoreCtrlList[i].Uninitialize();
                    SndCoreCtrlList.Remove(SndCoreCtrlList[i]);
                    Util.PrintDebug("RemoveSoundcoreObject");
                    break;
                }
            }
        }

        private static void CallHotKeyStatusChanged(string AEndpointID)
        {
            // The null check covers the case where there are no subscribers.
            if (HotKeyStatusChanged != null)
                HotKeyStatusChanged(AEndpointID);
        }

        private bool InitializeCTHotkey()
        {
            bool result;
            try
            {
                // Passes the product's supported-software flag, the stored callback delegate and
                // client data 0, and any exception counts as failure.
                result = (HKDetectLibrary.CTInitHotkey(ProductInfo.GetSupportedSoftwareFlag(), CTHotkeyCallbacProc, 0) == MalConst.S_OK);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public bool UninitializeCTHotkey()
        {
            bool result;
            try
            {
                // Returns whether shutdown reported S_OK, and any exception counts as failure.
                result = (HKDetectLibrary.CTUninitHotkey() == MalConst.S_OK);
            }
            catch
            {
                result = false;
            }
            return result;
        }
    }
}
