namespace Meltazo
{
    /// <summary>
    /// Each value is a separate single bit, so profiles can be ORed into one uint mask and tested
    /// with AND; a new entry needs the next unused bit, 0x00000100.
    /// </summary>
    class CTSoundCoreConst
    {
        public const uint THX_HW_PROFILE_CMSS3D             = 0x00000001;    // enable thx cmss3d
        public const uint THX_HW_PROFILE_DIALOG_PLUS        = 0x00000002;    // enable thx dialog plus
        public const uint THX_HW_PROFILE_SVM                = 0x00000004;    // enable thx smart volume manager
        public const uint THX_HW_PROFILE_CRYSTALIZER        = 0x00000008;    // enable thx deep sound crystalizer
        public const uint THX_HW_PROFILE_GRAPHIC_EQ         = 0x00000010;    // enable thx graphic equalizer
        public const uint THX_HW_PROFILE_XBASS              = 0x00000020;    // enable thx bass extend
        public const uint THX_HW_PROFILE_BASS_MANAGEMENT    = 0x00000040;    // enable thx bass management
        public const uint THX_HW_PROFILE_SPEAKER_ENHANCEMENT = 0x00000080;    // enable thx speaker hf enhancement
    }
}
