/*
 * Turns a numeric profile pair, a main index and a sub index, into what is displayed for that
 * profile: a localized name, a description, an avatar ID and an avatar image. Each method is a
 * stateless switch over the private constants below. Text comes from MalcolmUtil.GetResourceString
 * and images from MalcolmUtil.GetResourceImageBrush, each looked up by key. The main index picks a
 * group, and within the moded groups that a method handles, the sub index picks the mode; the four
 * genre groups ignore the sub index. Avatar lookup takes two steps:
 * GetHybridProfileAvatarIDFromProfileIndex yields an etProfileAvatarID, which can be cast to int
 * and passed to GetHybridProfileAvatarImageSource.
 */
using System;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// Holds no state, since every member is a private constant or a public static method, so the
    /// lookups need no setup or call order. The same inputs always take the same branch and request
    /// the same resource key.
    /// </summary>
    public class MalcolmHybridProfileUtil
    {
        /// <summary>
        /// Main index values tested by the outer switch of every method. Values 1 to 7 are
        /// contiguous, and the last two jump to 65 and 66. Any other value, such as 0 or 8, reaches
        /// the default branch of each method.
        /// </summary>
        private const UInt32 SBX_MAIN_PROFILE_MOVIES = 1;
        private const UInt32 SBX_MAIN_PROFILE_MUSIC = 2;
        private const UInt32 SBX_MAIN_PROFILE_GAMING = 3;
        /// <summary>
        /// The four genre values form groups with no sub modes. Every method that handles them
        /// returns one fixed result per genre and never reads the sub index.
        /// GetHybridProfileDescription has no genre cases at all.
        /// </summary>
        private const UInt32 SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION = 4;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION = 5;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY = 6;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER = 7;
        /// <summary>
        /// Communication and karaoke are the only main values outside 1 to 7. GetProfileGroupName
        /// has a case for 65 but none for 66, so there karaoke gets the custom group name.
        /// </summary>
        private const UInt32 SBX_MAIN_PROFILE_COMMUNICATION = 65;
        private const UInt32 SBX_MAIN_PROFILE_KARAOKE = 66;

        /// <summary>
        /// Sub index values only mean something together with a main index, because every group
        /// reuses 0 to 4. For example, sub index 2 is cinematic action under gaming but night mode
        /// under movies. Value 0 is the group's default mode in every group.
        /// </summary>
        private const UInt32 SBX_GAMING_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO = 1;
        private const UInt32 SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION = 2;
        private const UInt32 SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND = 3;
        private const UInt32 SBX_GAMING_MODE_PROFILE_CLEAR_COMMS = 4;

        /// <summary>
        /// Movie sub modes, read only when the main index is SBX_MAIN_PROFILE_MOVIES (1).
        /// </summary>
        private const UInt32 SBX_MOVIE_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST = 1;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_NIGHT_MODE = 2;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_LOUD_MODE = 3;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG = 4;

        /// <summary>
        /// Music sub modes, read only when the main index is SBX_MAIN_PROFILE_MUSIC (2).
        /// </summary>
        private const UInt32 SBX_MUSIC_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_WARM_SOUND = 1;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY = 2;
        /// <summary>
        /// SBX_DEFAULT is a music sub mode at value 3, separate from the group default at 0. The
        /// avatar lookup maps it to AvatarIDMusicExplosiveBass, which the image lookup shows as
        /// ImageAvatarBoomingBass.
        /// </summary>
        private const UInt32 SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT = 3;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_SMART_VOLUME = 4;

        /// <summary>
        /// Communication sub modes, read only when the main index is 65.
        /// </summary>
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL = 1;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS = 2;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION = 3;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX = 4;

        /// <summary>
        /// Karaoke sub modes get their own names in GetHybridProfileName. The avatar lookup maps
        /// all five, and any other karaoke sub index, to AvatarIDUndefined, and the description
        /// lookup has no karaoke case.
        /// </summary>
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_KARAOKE = 1;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_CHAT = 2;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_BROADCAST = 3;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_RECORDING = 4;

        /// <summary>
        /// Returns the localized group heading for a main index alone; no sub index is involved.
        /// Eight main values have their own key. Karaoke (66) and any unlisted value fall to the
        /// default and get the resStrCustom text. Every branch assigns the result of a resource
        /// lookup, so the null initializer is never what gets returned.
        /// </summary>
        public static string GetProfileGroupName(UInt32 AGroupID)
        {
            string name = null;

            // The case order here differs from the order of the constants. That has no effect,
            // because each case matches one distinct value.
            switch (AGroupID)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    name = MalcolmUtil.GetResourceString("resStrProfileGroupGaming");
                    break;
                case SBX_MAIN_PROFILE_MOVIES:
                    name = MalcolmUtil.GetResourceString("resStrProfileGroupMovies");
                    break;
                // Music uses resStrProfileMusic, the same key that GetHybridProfileName returns
                // for music sub index 0.
                case SBX_MAIN_PROFILE_MUSIC:
                    name = MalcolmUtil.GetResourceString("resStrProfileMusic");
                    break;
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    name = MalcolmUtil.GetResourceString("resStrProfiles");
                    break;
                // The genre keys here are the same ones GetHybridProfileName returns for these
                // main values. For a genre profile, the group heading and the profile name
                // therefore read alike.
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    name = MalcolmUtil.GetResourceString("resStrProfileAdventureAndAction");
                    break;
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    name = MalcolmUtil.GetResourceString("resStrProfileDrivingSimulation");
                    break;
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    name = MalcolmUtil.GetResourceString("resStrProfileFirstPersonShooter");
                    break;
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    name = MalcolmUtil.GetResourceString("resStrProfileRealTimeStrategy");
                    break;
                // Covers karaoke as well as unknown values. For example, GetProfileGroupName(66)
                // and GetProfileGroupName(0) both return the resStrCustom text.
                default:
                    name = MalcolmUtil.GetResourceString("resStrCustom");
                    break;
            }

            return name;
        }

        /// <summary>
        /// Returns the localized display name for a main/sub index pair. The result is preset to
        /// the custom text, and a case overwrites it only when both indexes match a known pair. So
        /// (3, 9) keeps resStrCustom, while (3, 2) gives resStrProfileCinematicAction. Sub index 0
        /// in each moded group returns the group's own name rather than a mode name; for example,
        /// (1, 0) gives resStrProfileGroupMovies.
        /// </summary>
        public static string GetHybridProfileName(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            // The custom text is fetched up front on every call, so a matching pair performs two
            // resource lookups. The empty default branches below depend on this preset to return
            // something meaningful for unmatched input.
            string name = MalcolmUtil.GetResourceString("resStrCustom");

            // The outer switch picks the group, and each inner switch reads only that group's
            // constants. The nesting keeps apart the sub values that overlap across groups (0 to
            // 4).
            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                // Sub index 0 names the group rather than a mode. It uses the same
                                // key that GetProfileGroupName returns for main index 3.
                                name = MalcolmUtil.GetResourceString("resStrProfileGroupGaming");
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                name = MalcolmUtil.GetResourceString("resStrProfilePositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                name = MalcolmUtil.GetResourceString("resStrProfileCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                name = MalcolmUtil.GetResourceString("resStrProfileStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                name = MalcolmUtil.GetResourceString("resStrProfileClearComms");
                                break;
                            // Leaves the custom preset in place for gaming sub indexes above 4.
                            // The matching defaults in the other groups below do the same.
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MOVIES:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MOVIE_MODE_PROFILE_DEFAULT:
                                name = MalcolmUtil.GetResourceString("resStrProfileGroupMovies");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST:
                                name = MalcolmUtil.GetResourceString("resStrProfileDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                name = MalcolmUtil.GetResourceString("resStrProfileNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                name = MalcolmUtil.GetResourceString("resStrProfileLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                name = MalcolmUtil.GetResourceString("resStrProfileClearDialog");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MUSIC:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MUSIC_MODE_PROFILE_DEFAULT:
                                // Music sub index 0 returns the group key. Sub index 3
                                // (SBX_DEFAULT) uses its own resStrProfileSBXDefault key, so the
                                // two defaults have different names.
                                name = MalcolmUtil.GetResourceString("resStrProfileMusic");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_WARM_SOUND:
                                name = MalcolmUtil.GetResourceString("resStrProfileWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                name = MalcolmUtil.GetResourceString("resStrProfileVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                name = MalcolmUtil.GetResourceString("resStrProfileSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                name = MalcolmUtil.GetResourceString("resStrProfileSmartVolume");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_COMMUNICATION_MODE_PROFILE_DEFAULT:
                                name = MalcolmUtil.GetResourceString("resStrProfileGroupCommunication");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL:
                                name = MalcolmUtil.GetResourceString("resStrProfileVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                name = MalcolmUtil.GetResourceString("resStrProfileVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                name = MalcolmUtil.GetResourceString("resStrProfileVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                name = MalcolmUtil.GetResourceString("resStrProfileVoiceFX");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_KARAOKE:
                    {
                        switch (ASubIndex)
                        {
                            // Karaoke sub index 0 uses a group key that GetProfileGroupName never
                            // requests, since that method has no karaoke case.
                            case SBX_KARAOKE_MODE_PROFILE_DEFAULT:
                                name = MalcolmUtil.GetResourceString("resStrProfileGroupKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_KARAOKE:
                                name = MalcolmUtil.GetResourceString("resStrProfileKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_CHAT:
                                name = MalcolmUtil.GetResourceString("resStrProfileChat");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_BROADCAST:
                                name = MalcolmUtil.GetResourceString("resStrProfileBroadcast");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_RECORDING:
                                name = MalcolmUtil.GetResourceString("resStrProfileRecording");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                // Genre groups return a fixed name whatever the sub index, so (4, 0) and (4, 99)
                // both give resStrProfileAdventureAndAction.
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    {
                        name = MalcolmUtil.GetResourceString("resStrProfileAdventureAndAction");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    {
                        name = MalcolmUtil.GetResourceString("resStrProfileDrivingSimulation");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    {
                        name = MalcolmUtil.GetResourceString("resStrProfileFirstPersonShooter");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    {
                        name = MalcolmUtil.GetResourceString("resStrProfileRealTimeStrategy");
                        break;
                    }
                // Unknown main indexes, including 0 and 8 through 64, keep the custom preset.
                default:
                    break;
            }

            return name;
        }

        /// <summary>
        /// Maps a main/sub index pair to an etProfileAvatarID. It starts from AvatarIDUndefined and
        /// keeps that for anything unmatched. Sub index 0 maps to AvatarIDUndefined in every moded
        /// group, so a group's default mode shares the custom avatar with unknown input. Example:
        /// (2, 3) gives AvatarIDMusicExplosiveBass, which GetHybridProfileAvatarImageSource turns
        /// into ImageAvatarBoomingBass, while (1, 0) gives AvatarIDUndefined, shown as
        /// ImageAvatarCustom.
        /// </summary>
        public static etProfileAvatarID GetHybridProfileAvatarIDFromProfileIndex(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            // AvatarIDUndefined is both the starting value and the result for every unmatched main
            // index, since the outer default branch assigns nothing.
            etProfileAvatarID avatarID = etProfileAvatarID.AvatarIDUndefined;

            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                // Positional audio maps to the ScoutMode enum member. The image
                                // lookup shows that member as ImageAvatarPositionalAudio, so the
                                // enum name and the image name differ for this mode.
                                avatarID = etProfileAvatarID.AvatarIDGamingScoutMode;
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                avatarID = etProfileAvatarID.AvatarIDGamingCinematicAction;
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                avatarID = etProfileAvatarID.AvatarIDGamingStadiumSurround;
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                avatarID = etProfileAvatarID.AvatarIDGamingClearComms;
                                break;
                            default:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MOVIES:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MOVIE_MODE_PROFILE_DEFAULT:
                                // The movie default mode gets no avatar of its own. It falls back
                                // to AvatarIDUndefined, as sub index 0 does in every moded group.
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST:
                                avatarID = etProfileAvatarID.AvatarIDMovieDynamicBoost;
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                avatarID = etProfileAvatarID.AvatarIDMovieNightMode;
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                avatarID = etProfileAvatarID.AvatarIDMovieLoudMode;
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                avatarID = etProfileAvatarID.AvatarIDMovieClearDialog;
                                break;
                            default:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MUSIC:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MUSIC_MODE_PROFILE_DEFAULT:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_MUSIC_MODE_PROFILE_WARM_SOUND:
                                avatarID = etProfileAvatarID.AvatarIDMusicWarmSound;
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                avatarID = etProfileAvatarID.AvatarIDMusicVocalPurity;
                                break;
                            // The SBX_DEFAULT music mode is the only music sub index whose enum
                            // member name (ExplosiveBass) differs from both its constant name and
                            // its image key (ImageAvatarBoomingBass).
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                avatarID = etProfileAvatarID.AvatarIDMusicExplosiveBass;
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                avatarID = etProfileAvatarID.AvatarIDMusicSmartVolume;
                                break;
                            default:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_COMMUNICATION_MODE_PROFILE_DEFAULT:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL:
                                // Voice call maps to the GroupChat enum member, which the image
                                // lookup shows as ImageAvatarVoiceCall.
                                avatarID = etProfileAvatarID.AvatarIDCommunicationGroupChat;
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                avatarID = etProfileAvatarID.AvatarIDCommunicationVoiceFocus;
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                avatarID = etProfileAvatarID.AvatarIDCommunicationVoiceRecognition;
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                avatarID = etProfileAvatarID.AvatarIDCommunicationVoiceFX;
                                break;
                            default:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_KARAOKE:
                    {
                        // Every karaoke sub index, known or not, yields AvatarIDUndefined. Karaoke
                        // profiles therefore always resolve to the ImageAvatarCustom image.
                        switch (ASubIndex)
                        {
                            case SBX_KARAOKE_MODE_PROFILE_DEFAULT:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_KARAOKE:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_CHAT:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_BROADCAST:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_RECORDING:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                            default:
                                avatarID = etProfileAvatarID.AvatarIDUndefined;
                                break;
                        }

                        break;
                    }
                // Genre groups get a DeviceProfile avatar regardless of the sub index. Only these
                // four main values produce DeviceProfile members.
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    {
                        avatarID = etProfileAvatarID.AvatarIDDeviceProfileActionAndAdventure;
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    {
                        avatarID = etProfileAvatarID.AvatarIDDeviceProfileDrivingSimulation;
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    {
                        avatarID = etProfileAvatarID.AvatarIDDeviceProfileFirstPersonShooter;
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    {
                        avatarID = etProfileAvatarID.AvatarIDDeviceProfileRealTimeStrategy;
                        break;
                    }
                // Unknown main indexes leave AvatarIDUndefined in place.
                default:
                    break;
            }

            return avatarID;
        }

        /// <summary>
        /// Resolves an avatar ID, passed as an int rather than as the enum, to a named image
        /// resource. The case labels cast each etProfileAvatarID member to int, so the switch
        /// compares plain integers. An int that matches none of these cases gets ImageAvatarBkgnd.
        /// AvatarIDUndefined is handled explicitly and gets ImageAvatarCustom, which differs from
        /// the fallback, so an undefined avatar and an unrecognized number show different images.
        /// </summary>
        public static ImageSource GetHybridProfileAvatarImageSource(int AAvatarID)
        {
            // Every branch returns directly, so there is no shared result variable and no preset
            // as in the string lookups.
            switch (AAvatarID)
            {
                case (int)etProfileAvatarID.AvatarIDUndefined:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarCustom");

                // Movies
                case (int)etProfileAvatarID.AvatarIDMovieDynamicBoost:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarDynamicBoost");
                case (int)etProfileAvatarID.AvatarIDMovieNightMode:
                    // Night mode and loud mode use image keys named after volume behaviour,
                    // ImageAvatarVolumeEqualizer and ImageAvatarVolumeAmplifier, rather than after
                    // the mode.
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVolumeEqualizer");
                case (int)etProfileAvatarID.AvatarIDMovieLoudMode:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVolumeAmplifier");
                case (int)etProfileAvatarID.AvatarIDMovieClearDialog:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarClearDialog");

                // Music
                case (int)etProfileAvatarID.AvatarIDMusicWarmSound:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarWarmSound");
                case (int)etProfileAvatarID.AvatarIDMusicVocalPurity:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVocalPurity");
                case (int)etProfileAvatarID.AvatarIDMusicExplosiveBass:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarBoomingBass");
                case (int)etProfileAvatarID.AvatarIDMusicSmartVolume:
                    // Smart volume is shown with the ImageAvatarAdaptiveVolume key.
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarAdaptiveVolume");

                // Gaming
                case (int)etProfileAvatarID.AvatarIDGamingScoutMode:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarPositionalAudio");
                case (int)etProfileAvatarID.AvatarIDGamingCinematicAction:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarCinematicAction");
                case (int)etProfileAvatarID.AvatarIDGamingStadiumSurround:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarStadiumSurround");
                case (int)etProfileAvatarID.AvatarIDGamingClearComms:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarClearComms");

                // Communication
                case (int)etProfileAvatarID.AvatarIDCommunicationGroupChat:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVoiceCall");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceFocus:
                    // Voice focus is shown as ImageAvatarNoiseElimination, and the next two modes
                    // are shown as ImageAvatarSpeechToText and ImageAvatarVoiceMorph.
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarNoiseElimination");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceRecognition:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSpeechToText");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceFX:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVoiceMorph");

                // Game Genre
                case (int)etProfileAvatarID.AvatarIDDeviceProfileActionAndAdventure:
                    // Genre avatars use the keys ImageAvatarSword, ImageAvatarWheel,
                    // ImageAvatarSniper and ImageAvatarMap.
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSword");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileDrivingSimulation:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarWheel");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileFirstPersonShooter:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSniper");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileRealTimeStrategy:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarMap");
                // Reached by any int with no case above, for example a value cast from outside the
                // enum's defined members.
                default:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd");
            }
        }

        /// <summary>
        /// Returns a localized description for a main/sub pair, preset to the custom text. Only the
        /// gaming, movies, music and communication groups have cases. Karaoke, the four genres and
        /// unknown main indexes all return resStrCustom, for example (66, 1) and (4, 0). Sub index
        /// 0 in each handled group also keeps the preset, because its case only breaks. A group's
        /// default mode is therefore described with the custom text, while GetHybridProfileName
        /// gives it the group name.
        /// </summary>
        public static string GetHybridProfileDescription(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            string description = MalcolmUtil.GetResourceString("resStrCustom");

            // The same nested scheme as GetHybridProfileName is used. The outer switch selects the
            // group, and the inner switch is read only within that group.
            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            // Keeps the custom preset for the gaming default mode. The same holds
                            // for sub index 0 in the other three groups below.
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionPositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionClearComms");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MOVIES:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MOVIE_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionClearDialog");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_MUSIC:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_MUSIC_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_MUSIC_MODE_PROFILE_WARM_SOUND:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                // The music SBX_DEFAULT mode (sub index 3) has its own description
                                // key, unlike sub index 0, which keeps the custom text.
                                description = MalcolmUtil.GetResourceString("resStrDescriptionSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionSmartVolume");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_COMMUNICATION_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                description = MalcolmUtil.GetResourceString("resStrDescriptionVoiceFX");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                // Karaoke, genre and unknown main indexes reach this branch and keep the preset,
                // so (7, 0) returns the same text as (0, 0).
                default:
                    break;
            }

            return description;
        }
    }
}
