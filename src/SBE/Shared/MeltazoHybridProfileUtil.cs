using System;
using System.Windows.Media;

namespace Meltazo
{
    public class MalcolmHybridProfileUtil
    {
        private const UInt32 SBX_MAIN_PROFILE_MOVIES = 1;
        private const UInt32 SBX_MAIN_PROFILE_MUSIC = 2;
        private const UInt32 SBX_MAIN_PROFILE_GAMING = 3;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION = 4;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION = 5;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY = 6;
        private const UInt32 SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER = 7;
        private const UInt32 SBX_MAIN_PROFILE_COMMUNICATION = 65;
        private const UInt32 SBX_MAIN_PROFILE_KARAOKE = 66;

        private const UInt32 SBX_GAMING_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO = 1;
        private const UInt32 SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION = 2;
        private const UInt32 SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND = 3;
        private const UInt32 SBX_GAMING_MODE_PROFILE_CLEAR_COMMS = 4;

        private const UInt32 SBX_MOVIE_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST = 1;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_NIGHT_MODE = 2;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_LOUD_MODE = 3;
        private const UInt32 SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG = 4;

        private const UInt32 SBX_MUSIC_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_WARM_SOUND = 1;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY = 2;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT = 3;
        private const UInt32 SBX_MUSIC_MODE_PROFILE_SMART_VOLUME = 4;

        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL = 1;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS = 2;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION = 3;
        private const UInt32 SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX = 4;

        private const UInt32 SBX_KARAOKE_MODE_PROFILE_DEFAULT = 0;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_KARAOKE = 1;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_CHAT = 2;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_BROADCAST = 3;
        private const UInt32 SBX_KARAOKE_MODE_PROFILE_RECORDING = 4;

        public static string GetProfileGroupName(UInt32 AGroupID)
        {
            string tile = null;

            switch (AGroupID)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    tile = MalcolmUtil.GetResourceString("resStrProfileGroupGaming");
                    break;
                case SBX_MAIN_PROFILE_MOVIES:
                    tile = MalcolmUtil.GetResourceString("resStrProfileGroupMovies");
                    break;
                case SBX_MAIN_PROFILE_MUSIC:
                    tile = MalcolmUtil.GetResourceString("resStrProfileMusic");
                    break;
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    tile = MalcolmUtil.GetResourceString("resStrProfiles");
                    break;
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    tile = MalcolmUtil.GetResourceString("resStrProfileAdventureAndAction");
                    break;
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    tile = MalcolmUtil.GetResourceString("resStrProfileDrivingSimulation");
                    break;
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    tile = MalcolmUtil.GetResourceString("resStrProfileFirstPersonShooter");
                    break;
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    tile = MalcolmUtil.GetResourceString("resStrProfileRealTimeStrategy");
                    break;
                default:
                    tile = MalcolmUtil.GetResourceString("resStrCustom");
                    break;
            }

            return tile;
        }

        public static string GetHybridProfileName(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            string tile = MalcolmUtil.GetResourceString("resStrCustom");

            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                tile = MalcolmUtil.GetResourceString("resStrProfileGroupGaming");
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                tile = MalcolmUtil.GetResourceString("resStrProfilePositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                tile = MalcolmUtil.GetResourceString("resStrProfileCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                tile = MalcolmUtil.GetResourceString("resStrProfileStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                tile = MalcolmUtil.GetResourceString("resStrProfileClearComms");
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
                                tile = MalcolmUtil.GetResourceString("resStrProfileGroupMovies");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST:
                                tile = MalcolmUtil.GetResourceString("resStrProfileDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                tile = MalcolmUtil.GetResourceString("resStrProfileNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                tile = MalcolmUtil.GetResourceString("resStrProfileLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                tile = MalcolmUtil.GetResourceString("resStrProfileClearDialog");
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
                                tile = MalcolmUtil.GetResourceString("resStrProfileMusic");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_WARM_SOUND:
                                tile = MalcolmUtil.GetResourceString("resStrProfileWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                tile = MalcolmUtil.GetResourceString("resStrProfileVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                tile = MalcolmUtil.GetResourceString("resStrProfileSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                tile = MalcolmUtil.GetResourceString("resStrProfileSmartVolume");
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
                                tile = MalcolmUtil.GetResourceString("resStrProfileGroupCommunication");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL:
                                tile = MalcolmUtil.GetResourceString("resStrProfileVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                tile = MalcolmUtil.GetResourceString("resStrProfileVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                tile = MalcolmUtil.GetResourceString("resStrProfileVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                tile = MalcolmUtil.GetResourceString("resStrProfileVoiceFX");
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
                            case SBX_KARAOKE_MODE_PROFILE_DEFAULT:
                                tile = MalcolmUtil.GetResourceString("resStrProfileGroupKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_KARAOKE:
                                tile = MalcolmUtil.GetResourceString("resStrProfileKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_CHAT:
                                tile = MalcolmUtil.GetResourceString("resStrProfileChat");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_BROADCAST:
                                tile = MalcolmUtil.GetResourceString("resStrProfileBroadcast");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_RECORDING:
                                tile = MalcolmUtil.GetResourceString("resStrProfileRecording");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    {
                        tile = MalcolmUtil.GetResourceString("resStrProfileAdventureAndAction");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    {
                        tile = MalcolmUtil.GetResourceString("resStrProfileDrivingSimulation");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    {
                        tile = MalcolmUtil.GetResourceString("resStrProfileFirstPersonShooter");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    {
                        tile = MalcolmUtil.GetResourceString("resStrProfileRealTimeStrategy");
                        break;
                    }
                default:
                    break;
            }

            return tile;
        }

        public static etProfileAvatarID GetHybridProfileAvatarIDFromProfileIndex(UInt32 AMainIndex, UInt32 ASubIndex)
        {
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
                default:
                    break;
            }

            return avatarID;
        }

        public static ImageSource GetHybridProfileAvatarImageSource(int AAvatarID)
        {
            switch (AAvatarID)
            {
                case (int)etProfileAvatarID.AvatarIDUndefined:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarCustom");

                // Movies
                case (int)etProfileAvatarID.AvatarIDMovieDynamicBoost:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarDynamicBoost");
                case (int)etProfileAvatarID.AvatarIDMovieNightMode:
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
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarNoiseElimination");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceRecognition:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSpeechToText");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceFX:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarVoiceMorph");

                // Game Genre
                case (int)etProfileAvatarID.AvatarIDDeviceProfileActionAndAdventure:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSword");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileDrivingSimulation:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarWheel");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileFirstPersonShooter:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarSniper");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileRealTimeStrategy:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarMap");
                default:
                    return MalcolmUtil.GetResourceImageBrush("ImageAvatarBkgnd");
            }
        }

        public static string GetHybridProfileDescription(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            string tile = MalcolmUtil.GetResourceString("resStrCustom");

            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionPositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionClearComms");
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
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionClearDialog");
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
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionSmartVolume");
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
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                tile = MalcolmUtil.GetResourceString("resStrDescriptionVoiceFX");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                default:
                    break;
            }

            return tile;
        }
    }
}
