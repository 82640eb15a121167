using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    /// <summary>
    /// Helpers that adjust the device or endpoint state for particular products before the sound
    /// core binds.
    /// </summary>
    public static class ProductUtil
    {
        // Uoke (Sound Blaster R3/A6U) is recording-centric, yet the sound core binds to its playback endpoint:
        // make sure that endpoint is enabled before the device is bound.
        public static void RunUokePatch(string APlaybackEndpointID)
        {
            // Only the Uoke product gets the patch. An empty endpoint ID leaves nothing to enable,
            // so both cases return before any call is made.
            if (ProductInfo.GetMalcolmProductID() != MalcolmProductID.Uoke || APlaybackEndpointID == "")
                return;
            Util.PrintDebug("Uoke patch: " + APlaybackEndpointID);
            MalLgcyLib.ForceEnableEndpointID(APlaybackEndpointID);
        }
    }
}
