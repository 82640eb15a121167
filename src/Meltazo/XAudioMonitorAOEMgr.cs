/*
 * Holds a playback endpoint ID and an S/PDIF output endpoint ID in static fields, and wraps the
 * legacy library's calls that query, start and stop global monitoring of one endpoint on the
 * other. InitializeMonitorInfo must run first. Until both IDs are non-empty, the status query and
 * start return false and stop does nothing. Start and stop take the source endpoint from the
 * passed MalcolmControl, while the status query uses the stored playback ID. Exceptions from the
 * native calls are logged and end as false or no action.
 */
using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
    // Windows 7/ 8 XAudio workaround for CR 604332: global monitoring of the playback endpoint (audio output endpoint)
    // on the S/PDIF output endpoint of the same adapter.
    public static class XAudioMonitorAOEMgr
    {
        private static string PlaybackEndpointID = "";
        private static string SpdifOutEndpointID = "";

        public static void InitializeMonitorInfo(string AHardwareID, string APlaybackEndpointID, string ASpdifOutEndpointID)
        {
            Util.PrintDebug("XAudio Monitor Info: " + AHardwareID + " " + APlaybackEndpointID + " -> " + ASpdifOutEndpointID);
            PlaybackEndpointID = APlaybackEndpointID;
            SpdifOutEndpointID = ASpdifOutEndpointID;
        }

        public static bool HasInitialized()
        {
            return (PlaybackEndpointID != "" && SpdifOutEndpointID != "");
        }

        // True while the playback endpoint is monitored with the encoding AEncoding
        public static bool GetGlobalMonitorAudioOutputEndpointStatus(string AEncoding)
        {
            bool InProgress = false;
            MalcolmLegacy.CTAUDENCODING Encoding = new MalcolmLegacy.CTAUDENCODING();
            Encoding.dwSize = (uint)Marshal.SizeOf(Encoding);
            try
            {
                // True needs all of these: both stored IDs set, a Success result, monitoring in
                // progress, and a returned encoding GUID equal to AEncoding. An AEncoding that is
                // not a GUID string makes new Guid throw, and the catch turns that into false.
                if (HasInitialized() && MalcolmLegacy.CSCTGetGlobalMonitorAudioOutputEndpointStatusEx(PlaybackEndpointID, SpdifOutEndpointID, ref InProgress, ref Encoding) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    return InProgress && Encoding.guidCTAudEncoding == new Guid(AEncoding);
            }
            catch (Exception e)
            {
                Util.PrintDebug("Error: XAudio Monitor Status " + e.Message);
            }
            return false;
        }

        public static bool StartGlobalMonitorAudioOutputEndpoint(MalcolmControl AMalCtrl, string AEncoding)
        {
            if (!HasInitialized())
                return false;
            try
            {
                MalcolmLegacy.CTAUDENCODING Encoding = new MalcolmLegacy.CTAUDENCODING();
                Encoding.dwSize = (uint)Marshal.SizeOf(Encoding);
                // A malformed AEncoding throws here and is logged as a start failure, so the
                // caller gets false.
                Encoding.guidCTAudEncoding = new Guid(AEncoding);
                return MalcolmLegacy.CSCTStartGlobalMonitorAudioOutputEndpointEx(AMalCtrl.GetCurrentPlaybackEndpointID(), SpdifOutEndpointID, uint.MaxValue, uint.MaxValue,
                    MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_Default, Encoding, IntPtr.Zero) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            }
            catch (Exception e)
            {
                Util.PrintDebug("Error: XAudio Monitor Start " + e.Message);
                return false;
            }
        }

        public static void StopGlobalMonitorAudioOutputEndpoint(MalcolmControl AMalCtrl)
        {
            if (!HasInitialized())
                return;
            try
            {
                // The native result is not checked, so the caller gets no sign that stopping
                // failed.
                MalcolmLegacy.CSCTStopGlobalMonitorAudioOutputEndpointEx(AMalCtrl.GetCurrentPlaybackEndpointID(), SpdifOutEndpointID, IntPtr.Zero);
            }
            catch (Exception e)
            {
                Util.PrintDebug("Error: XAudio Monitor Stop " + e.Message);
            }
        }
    }
}
