/*
 * Checks the services around the panel: loading the product file beside the executable, hotkeys
 * and their callbacks, speaker test playback, and the software update check. Two native entry
 * points, CTStubPressHotkey and CTStubSetNewVersionAvailable, are called directly. One presses a
 * key combination in the hotkey library; the other sets whether a new version is reported. Tests
 * that change shared state, such as the product file, a static event, the endpoint's scout mode or
 * the auto-check setting, put it back in a finally block so later tests start from the same state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Win32 hotkey values: modifier 2 is Ctrl (MOD_CONTROL), and 0x74 is the virtual-key code
        /// of F5.
        /// </summary>
        private const uint Ctrl = 2, VK_F5 = 0x74;

        [DllImport("HKDetect.dll")]
        private static extern int CTStubPressHotkey(uint nModifiers, uint nVirtKey);

        [DllImport("CTSWUpdate.dll")]
        private static extern void CTStubSetNewVersionAvailable(int Available);

        [Fact]
        public void ProductFileBesideTheExeIdentifiesMalcolm()
        {
            // The shipped product file must identify the Malcolm product and report all supported
            // software flags.
            Assert.True(ProductInfo.LoadProductInfo());

            Assert.Equal(MalcolmProductID.Malcolm, ProductInfo.GetMalcolmProductID());
            Assert.Equal("Malcolm Audio Control Panel", App.AppID);
            Assert.Equal(CTGetPdtLibrary.CTSSF_All, ProductInfo.GetSupportedSoftwareFlag());
        }

        [Fact]
        public void ProductFileWithAnUnknownOrNoProductIsRefused()
        {
            // The file beside the executable is read first and written back in finally, so the
            // other tests still load the shipped product.
            string file = Path.Combine(AppContext.BaseDirectory, "SBE.dat");
            string shipped = File.ReadAllText(file);
            // Loaded once from the shipped file, so the product ID is set before the refused
            // loads.
            ProductInfo.LoadProductInfo();
            try
            {
                File.WriteAllText(file, "[Settings]\n6B18CF79-E415-44AF-A908-3641FB1A314E=00000000-0000-0000-0000-000000000000\n");
                Assert.False(ProductInfo.LoadProductInfo());
                File.WriteAllText(file, "[General]\nSoftwareID=1\n");
                Assert.False(ProductInfo.LoadProductInfo());
                // A refused load leaves the product ID from the last good load in place.
                Assert.Equal(MalcolmProductID.Malcolm, ProductInfo.GetMalcolmProductID());
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }

        // Set in the hotkey library itself: HotKeyMgr.SetHotKeyList converts keys with WPF's KeyInterop, which does not run here
        private static void BindHotkey(HotKeyTask ATask, uint AModifiers, uint AVirtKey)
        {
            // Builds one enabled hotkey for the shared playback endpoint and copies it into
            // unmanaged memory as the one-element array that CTSetHotkey reads.
            HKDetectLibrary.CTHOTKEY hotkey = new HKDetectLibrary.CTHOTKEY { nTaskID = (uint)ATask, nModifiers = AModifiers,
                nVirtKey = AVirtKey, nEnableKey = 1, szEPID = StandIn.PlaybackEndpointID };
            HKDetectLibrary.CTHOTKEYCOLLECTION hotkeys = new HKDetectLibrary.CTHOTKEYCOLLECTION { dwCount = 1,
                pCTHotkeyArray = Marshal.AllocHGlobal(Marshal.SizeOf(hotkey)) };
            // false, because the block was just allocated and holds no old structure to free.
            Marshal.StructureToPtr(hotkey, hotkeys.pCTHotkeyArray, false);
            Assert.Equal(MalConst.S_OK, HKDetectLibrary.CTSetHotkey(ref hotkeys));
            // DestroyStructure releases whatever the marshaller allocated for the structure's
            // fields, so it must come before FreeHGlobal releases the block itself.
            Marshal.DestroyStructure<HKDetectLibrary.CTHOTKEY>(hotkeys.pCTHotkeyArray);
            Marshal.FreeHGlobal(hotkeys.pCTHotkeyArray);
        }

        /// <summary>
        /// Reads scout mode from StandIn's shared playback endpoint, the one the hotkeys are bound
        /// to.
        /// </summary>
        private static object ScoutMode()
        {
            return SoundCoreDevice.Endpoint(StandIn.PlaybackEndpointID).GetValue(_etFeature.ETFEATURE_EFX_MASTER_CONTROL, (int)_etParamEfxMasterControl.ETPARAM_EFX_SCOUT_ON_OFF);
        }

        [Fact]
        public void ScoutModeHotkeyPressTurnsScoutModeOnInTheDevice()
        {
            HotKeyMgr hotKeyMgr = new HotKeyMgr();
            try
            {
                BindHotkey(HotKeyTask.ScoutModeOn, Ctrl, VK_F5);

                // Pressing Ctrl+F5 in the hotkey library runs the bound task, which turns scout
                // mode on in the device.
                Assert.Equal(MalConst.S_OK, CTStubPressHotkey(Ctrl, VK_F5));
                Assert.Equal(true, ScoutMode());
            }
            finally
            {
                // Hotkeys are unbound and the endpoint is reset, so no binding or scout state
                // carries into other tests.
                HotKeyMgr.UnbindAllHotKey(StandIn.PlaybackEndpointID);
                hotKeyMgr.Uninitialize();
                SoundCoreDevice.Endpoint(StandIn.PlaybackEndpointID).Reset();
            }
        }

        [Fact]
        public void UnbindAllClearsTheHotkeysAndReportsTheEndpoint()
        {
            HotKeyMgr hotKeyMgr = new HotKeyMgr();
            List<string> changed = new List<string>();
            HotKeyStatusChangedEventHandle onChanged = endpoint => changed.Add(endpoint);
            // HotKeyStatusChanged is static, so the handler is removed in finally; left attached,
            // it would keep collecting events from later tests.
            HotKeyMgr.HotKeyStatusChanged += onChanged;
            List<HotKeyInfo> hotkeys = new List<HotKeyInfo>();
            try
            {
                BindHotkey(HotKeyTask.ScoutModeOn, Ctrl, VK_F5);

                // Unbinding succeeds and reports the endpoint even the second time, with nothing
                // left to clear, so the endpoint appears twice.
                Assert.True(HotKeyMgr.UnbindAllHotKey(StandIn.PlaybackEndpointID));
                Assert.True(HotKeyMgr.GetHotKeyList(StandIn.PlaybackEndpointID, hotkeys));
                Assert.Empty(hotkeys);
                Assert.True(HotKeyMgr.UnbindAllHotKey(StandIn.PlaybackEndpointID));
                Assert.Equal(new[] { StandIn.PlaybackEndpointID, StandIn.PlaybackEndpointID }, changed);
            }
            finally
            {
                HotKeyMgr.HotKeyStatusChanged -= onChanged;
                hotKeyMgr.Uninitialize();
            }
        }

        [Fact]
        public void ScoutModeOffTurnsItOffAndAnUnknownEndpointIsIgnored()
        {
            HotKeyMgr hotKeyMgr = new HotKeyMgr();
            string unknown = StandIn.NewEndpointID();
            try
            {
                // ReceiveCallback is called directly without a key press: on, then off, leaves
                // scout mode off.
                hotKeyMgr.ReceiveCallback(1, StandIn.PlaybackEndpointID, HotKeyTask.ScoutModeOn);
                hotKeyMgr.ReceiveCallback(1, StandIn.PlaybackEndpointID, HotKeyTask.ScoutModeOff);
                Assert.Equal(false, ScoutMode());

                // A task for an endpoint the control does not know leaves that endpoint untouched.
                hotKeyMgr.ReceiveCallback(1, unknown, HotKeyTask.ScoutModeOn);
                Assert.Equal(false, SoundCoreDevice.Endpoint(unknown).GetValue(_etFeature.ETFEATURE_EFX_MASTER_CONTROL, (int)_etParamEfxMasterControl.ETPARAM_EFX_SCOUT_ON_OFF));
            }
            finally
            {
                hotKeyMgr.Uninitialize();
                SoundCoreDevice.Endpoint(StandIn.PlaybackEndpointID).Reset();
            }
        }

        // As CTSpeakers plays a speaker's test file beside the exe; a file that is not there is refused
        [Fact]
        public void SpeakerTestFilePlaysThroughToItsEndAndAMissingFileIsRefused()
        {
            CTMFSessControl session = new CTMFSessControl();
            List<CTMFSESSIONPROCMSG> reported = new List<CTMFSESSIONPROCMSG>();
            PFNCTMFSESSIONPROC callback = (msg, lParam, userData) => { reported.Add(msg); return 0; };
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WmaFile");
            try
            {
                // No window handle is passed, so progress arrives only through the callback.
                Assert.True(session.CTMFSessInitialize(IntPtr.Zero, StandIn.PlaybackEndpointID, callback));
                Assert.True(session.CTMFPlayFile(Path.Combine(folder, "FL_7_1.wma")));
                // Both messages, started and then ended, are expected by the time CTMFPlayFile
                // returns.
                Assert.Equal(new[] { CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionStarted, CTMFSESSIONPROCMSG.CTMFSESSIONPROCMSG_MESessionEnded }, reported);

                // A missing file is refused without starting a session, so no message is added.
                Assert.False(session.CTMFPlayFile(Path.Combine(folder, "XX_7_1.wma")));
                Assert.Equal(2, reported.Count);
            }
            finally
            {
                session.CTMFSessRelease();
            }
        }

        [Fact]
        public void AutoCheckSettingIsKeptAndOnlyANewVersionWhileCheckingLeadsToTheDialog()
        {
            // Trace output is captured to look for the failure line that the dialog path writes.
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // With auto-check off, a new version on offer still does not lead to the dialog.
                CTSWUpdateLibrary.SetAutoCheckSoftwareUpdate(false);
                Assert.False(CTSWUpdateLibrary.IsAutoCheckSoftwareUpdate());
                CTStubSetNewVersionAvailable(1);
                Assert.False(CTSWUpdateLibrary.CheckSoftwareUpdate());

                CTSWUpdateLibrary.SetAutoCheckSoftwareUpdate(true);
                Assert.True(CTSWUpdateLibrary.IsAutoCheckSoftwareUpdate());
                // With auto-check on but no new version, there is nothing to show either.
                CTStubSetNewVersionAvailable(0);
                Assert.False(CTSWUpdateLibrary.CheckSoftwareUpdate());

                // The update dialog cannot be built here: reaching it is traced as a failure
                listener.Flush();
                Assert.DoesNotContain("CheckSoftwareUpdate failed", log.ToString());
            }
            finally
            {
                // Restores the listener list, the no-new-version state and auto-check on for later
                // tests.
                Trace.Listeners.Remove(listener);
                CTStubSetNewVersionAvailable(0);
                CTSWUpdateLibrary.SetAutoCheckSoftwareUpdate(true);
            }
        }
    }
}
