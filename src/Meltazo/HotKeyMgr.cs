using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;
namespace Meltazo
{
    internal class HotKeyMgr
    {
        private List<SoundCoreObject> SndCoreCtrlList = new List<SoundCoreObject>();
        private HKDetectLibrary.CTHotkeyCallback CTHotkeyCallbacProc;
        private static bool CTHotKeyInitialized = false;
        public static event HotKeyStatusChangedEventHandle HotKeyStatusChanged;

        
        public HotKeyMgr()
        {
            SndCoreCtrlList = new List<SoundCoreObject>();
            CTHotkeyCallbacProc = CTHotkeyCallbackFunc;
            CTHotKeyInitialized = InitializeCTHotkey();
        }

        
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
            if (eEvent == 1)
            {
                string mCLSID = MalLgcyLib.GetMalcolmCLSID(AEndpointID);
                SoundCoreObject soundCoreObject = GetSoundCoreObject(mCLSID, AEndpointID);
                if (soundCoreObject == null)
                {
                    return;
                }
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
                if (eEvent == 2)
                {
                    RemoveSoundcoreObject(AEndpointID);
                }
            }
        }

        
        private int CTHotkeyCallbackFunc(int eEvent, IntPtr ACTHotkey, int lpClientData)
        {
            HKDetectLibrary.CTHOTKEY cTHOTKEY = default(HKDetectLibrary.CTHOTKEY);
            cTHOTKEY = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(ACTHotkey, typeof(HKDetectLibrary.CTHOTKEY));
            ReceiveCallback(eEvent, cTHOTKEY.szEPID, (HotKeyTask)cTHOTKEY.nTaskID);
            return MalConst.S_OK;
        }

        private SoundCoreObject GetSoundCoreObject(string ACLSID, string AEndpointID)
        {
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
            AHKInfoList.Clear();
            bool result = false;
            if (!CTHotKeyInitialized)
            {
                return result;
            }
            HKDetectLibrary.CTHOTKEYCOLLECTION cTHOTKEYCOLLECTION = default(HKDetectLibrary.CTHOTKEYCOLLECTION);
            try
            {
                if (HKDetectLibrary.CTGetHotkey(AEndpointID, ref cTHOTKEYCOLLECTION) == MalConst.S_OK)
                {
                    IntPtr intPtr = cTHOTKEYCOLLECTION.pCTHotkeyArray;
                    HKDetectLibrary.CTHOTKEY[] array = new HKDetectLibrary.CTHOTKEY[cTHOTKEYCOLLECTION.dwCount];
                    for (int i = 0; (long)i < (long)cTHOTKEYCOLLECTION.dwCount; i++)
                    {
                        array[i] = default(HKDetectLibrary.CTHOTKEY);
                        array[i] = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(intPtr, typeof(HKDetectLibrary.CTHOTKEY));
                        intPtr = (IntPtr)((long)intPtr + Marshal.SizeOf(array[i]));
                    }
                    HKDetectLibrary.CTReleaseHKInfo(ref cTHOTKEYCOLLECTION);
                    for (int i = 0; i < array.Length; i++)
                    {
                        HotKeyInfo hotKeyInfo = new HotKeyInfo();
                        hotKeyInfo.TaskID = (HotKeyTask)array[i].nTaskID;
                        hotKeyInfo.ModifierKey = array[i].nModifiers;
                        hotKeyInfo.VirtualKey = (uint)KeyInterop.KeyFromVirtualKey((int)array[i].nVirtKey);
                        hotKeyInfo.IsEnabled = array[i].nEnableKey == 1;
                        hotKeyInfo.IsRegistered = array[i].nRegisterResult;
                        hotKeyInfo.EndpointID = array[i].szEPID;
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
            return result;
        }

        public static bool SetHotKeyList(string AEndpointID, List<HotKeyInfo> AHKInfoList)
        {
            bool result = false;
            if (!CTHotKeyInitialized)
            {
                return result;
            }
            HKDetectLibrary.CTHOTKEYCOLLECTION cTHOTKEYCOLLECTION = default(HKDetectLibrary.CTHOTKEYCOLLECTION);
            cTHOTKEYCOLLECTION.dwCount = (uint)AHKInfoList.Count;
            if (AEndpointID.Length > 260)
            {
                AEndpointID = AEndpointID.Substring(0, 260);
            }
            HKDetectLibrary.CTHOTKEY[] array = new HKDetectLibrary.CTHOTKEY[AHKInfoList.Count];
            for (int i = 0; i < AHKInfoList.Count; i++)
            {
                array[i] = default(HKDetectLibrary.CTHOTKEY);
                array[i].nTaskID = (uint)AHKInfoList[i].TaskID;
                array[i].nModifiers = AHKInfoList[i].ModifierKey;
                array[i].nVirtKey = (uint)KeyInterop.VirtualKeyFromKey((Key)AHKInfoList[i].VirtualKey);
                array[i].nEnableKey = ((!AHKInfoList[i].IsEnabled) ? 0u : 1u);
                array[i].szEPID = AEndpointID;
            }
            if (array.Length != 0)
            {
                cTHOTKEYCOLLECTION.pCTHotkeyArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(HKDetectLibrary.CTHOTKEY)) * array.Length);
                IntPtr intPtr = cTHOTKEYCOLLECTION.pCTHotkeyArray;
                for (int i = 0; i < array.Length; i++)
                {
                    Marshal.StructureToPtr(array[i], intPtr, fDeleteOld: false);
                    intPtr = (IntPtr)((long)intPtr + Marshal.SizeOf(array[i]));
                }
            }
            else
            {
                cTHOTKEYCOLLECTION.pCTHotkeyArray = IntPtr.Zero;
            }
            try
            {
                if (HKDetectLibrary.CTSetHotkey(ref cTHOTKEYCOLLECTION) == MalConst.S_OK)
                {
                    if (cTHOTKEYCOLLECTION.dwCount == array.Length)
                    {
                        IntPtr intPtr = cTHOTKEYCOLLECTION.pCTHotkeyArray;
                        for (int j = 0; j < cTHOTKEYCOLLECTION.dwCount; j++)
                        {
                            array[j] = (HKDetectLibrary.CTHOTKEY)Marshal.PtrToStructure(intPtr, typeof(HKDetectLibrary.CTHOTKEY));
                            intPtr = (IntPtr)((long)intPtr + Marshal.SizeOf(array[j]));
                        }
                        for (int j = 0; j < array.Length; j++)
                        {
                            AHKInfoList[j].TaskID = (HotKeyTask)array[j].nTaskID;
                            AHKInfoList[j].ModifierKey = array[j].nModifiers;
                            AHKInfoList[j].VirtualKey = (uint)KeyInterop.KeyFromVirtualKey((int)array[j].nVirtKey);
                            AHKInfoList[j].IsEnabled = array[j].nEnableKey == 1;
                            AHKInfoList[j].IsRegistered = array[j].nRegisterResult;
                            AHKInfoList[j].EndpointID = array[j].szEPID;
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
            if (cTHOTKEYCOLLECTION.pCTHotkeyArray != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(cTHOTKEYCOLLECTION.pCTHotkeyArray);
            }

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
                int num = HKDetectLibrary.CTUnbindHotkey(AEndpointID, 0);
                if (num == MalConst.S_OK || num == MalConst.S_FALSE)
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
            if (HotKeyStatusChanged != null)
                HotKeyStatusChanged(AEndpointID);
        }

        private bool InitializeCTHotkey()
        {
            bool result;
            try
            {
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
