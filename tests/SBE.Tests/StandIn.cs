using System;
using Meltazo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SBE.Tests
{
    // What the stand-ins of stubs/ hand out: the sound-core device's CLSID and the MalLgcy.dll endpoints
    static class StandIn
    {
        public const string SoundCoreCLSID = "{98FA7FFD-0EAA-4B49-9BD9-DBC2A4A61502}";
        public const string PlaybackEndpointID = "{0.0.0.00000000}.{5be0a001-0000-4000-8000-0000000003eb}";
        public const string RecordingEndpointID = "{0.0.1.00000000}.{5be0a002-0000-4000-8000-0000000003eb}";

        // The device keeps its state per endpoint for the whole process: each test binds a device of its own
        public static string NewEndpointID()
        {
            return "{0.0.0.00000000}.{" + Guid.NewGuid() + "}";
        }

        // Binds the endpoints to the device stand-in and makes them the current ones
        public static void Bind(MalcolmControl AMalCtrl, string APlaybackID, string ARecordingID = null)
        {
            // A failed bind fails the test here, before a later assertion could report a
            // misleading cause.
            Assert.Equal(MalCtrlInitResult.Success, AMalCtrl.BindPlaybackEndpoint(SoundCoreCLSID, APlaybackID));
            AMalCtrl.SelectPlaybackEndpoint(APlaybackID);
            // A null recording ID leaves the recording side unbound and unselected.
            if (ARecordingID == null)
                return;
            Assert.Equal(MalCtrlInitResult.Success, AMalCtrl.BindRecordingEndpoint(SoundCoreCLSID, ARecordingID));
            AMalCtrl.SelectRecordingEndpoint(ARecordingID);
        }
    }
}
