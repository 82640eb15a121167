using System;
using System.Windows.Media;

namespace Meltazo
{
    public class MeltazoHybridProfileUtil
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
                    tile = MeltazoUtil.GetResourceString("resStrProfileGroupGaming");
                    break;
                case SBX_MAIN_PROFILE_MOVIES:
                    tile = MeltazoUtil.GetResourceString("resStrProfileGroupMovies");
                    break;
                case SBX_MAIN_PROFILE_MUSIC:
                    tile = MeltazoUtil.GetResourceString("resStrProfileMusic");
                    break;
                case SBX_MAIN_PROFILE_COMMUNICATION:
                    tile = MeltazoUtil.GetResourceString("resStrProfiles");
                    break;
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    tile = MeltazoUtil.GetResourceString("resStrProfileAdventureAndAction");
                    break;
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    tile = MeltazoUtil.GetResourceString("resStrProfileDrivingSimulation");
                    break;
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    tile = MeltazoUtil.GetResourceString("resStrProfileFirstPersonShooter");
                    break;
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    tile = MeltazoUtil.GetResourceString("resStrProfileRealTimeStrategy");
                    break;
                default:
                    tile = MeltazoUtil.GetResourceString("resStrCustom");
                    break;
            }

            return tile;
        }

        public static string GetHybridProfileName(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            string tile = MeltazoUtil.GetResourceString("resStrCustom");

            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                tile = MeltazoUtil.GetResourceString("resStrProfileGroupGaming");
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                tile = MeltazoUtil.GetResourceString("resStrProfilePositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                tile = MeltazoUtil.GetResourceString("resStrProfileCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                tile = MeltazoUtil.GetResourceString("resStrProfileStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                tile = MeltazoUtil.GetResourceString("resStrProfileClearComms");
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
                                tile = MeltazoUtil.GetResourceString("resStrProfileGroupMovies");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_DYNAMIC_BOOST:
                                tile = MeltazoUtil.GetResourceString("resStrProfileDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                tile = MeltazoUtil.GetResourceString("resStrProfileNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                tile = MeltazoUtil.GetResourceString("resStrProfileLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                tile = MeltazoUtil.GetResourceString("resStrProfileClearDialog");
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
                                tile = MeltazoUtil.GetResourceString("resStrProfileMusic");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_WARM_SOUND:
                                tile = MeltazoUtil.GetResourceString("resStrProfileWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                tile = MeltazoUtil.GetResourceString("resStrProfileVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                tile = MeltazoUtil.GetResourceString("resStrProfileSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                tile = MeltazoUtil.GetResourceString("resStrProfileSmartVolume");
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
                                tile = MeltazoUtil.GetResourceString("resStrProfileGroupCommunication");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_CALL:
                                tile = MeltazoUtil.GetResourceString("resStrProfileVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                tile = MeltazoUtil.GetResourceString("resStrProfileVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                tile = MeltazoUtil.GetResourceString("resStrProfileVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                tile = MeltazoUtil.GetResourceString("resStrProfileVoiceFX");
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
                                tile = MeltazoUtil.GetResourceString("resStrProfileGroupKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_KARAOKE:
                                tile = MeltazoUtil.GetResourceString("resStrProfileKaraoke");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_CHAT:
                                tile = MeltazoUtil.GetResourceString("resStrProfileChat");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_BROADCAST:
                                tile = MeltazoUtil.GetResourceString("resStrProfileBroadcast");
                                break;
                            case SBX_KARAOKE_MODE_PROFILE_RECORDING:
                                tile = MeltazoUtil.GetResourceString("resStrProfileRecording");
                                break;
                            default:
                                break;
                        }

                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_ADVENTURE_AND_ACTION:
                    {
                        tile = MeltazoUtil.GetResourceString("resStrProfileAdventureAndAction");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_DRIVING_SIMULATION:
                    {
                        tile = MeltazoUtil.GetResourceString("resStrProfileDrivingSimulation");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_FIRST_PERSON_SHOOTER:
                    {
                        tile = MeltazoUtil.GetResourceString("resStrProfileFirstPersonShooter");
                        break;
                    }
                case SBX_MAIN_PROFILE_GENRE_REAL_TIME_STRATEGY:
                    {
                        tile = MeltazoUtil.GetResourceString("resStrProfileRealTimeStrategy");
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
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarCustom");

                // Movies
                case (int)etProfileAvatarID.AvatarIDMovieDynamicBoost:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarDynamicBoost");
                case (int)etProfileAvatarID.AvatarIDMovieNightMode:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarVolumeEqualizer");
                case (int)etProfileAvatarID.AvatarIDMovieLoudMode:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarVolumeAmplifier");
                case (int)etProfileAvatarID.AvatarIDMovieClearDialog:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarClearDialog");

                // Music
                case (int)etProfileAvatarID.AvatarIDMusicWarmSound:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarWarmSound");
                case (int)etProfileAvatarID.AvatarIDMusicVocalPurity:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarVocalPurity");
                case (int)etProfileAvatarID.AvatarIDMusicExplosiveBass:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarBoomingBass");
                case (int)etProfileAvatarID.AvatarIDMusicSmartVolume:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarAdaptiveVolume");

                // Gaming
                case (int)etProfileAvatarID.AvatarIDGamingScoutMode:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarPositionalAudio");
                case (int)etProfileAvatarID.AvatarIDGamingCinematicAction:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarCinematicAction");
                case (int)etProfileAvatarID.AvatarIDGamingStadiumSurround:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarStadiumSurround");
                case (int)etProfileAvatarID.AvatarIDGamingClearComms:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarClearComms");

                // Communication
                case (int)etProfileAvatarID.AvatarIDCommunicationGroupChat:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarVoiceCall");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceFocus:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarNoiseElimination");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceRecognition:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarSpeechToText");
                case (int)etProfileAvatarID.AvatarIDCommunicationVoiceFX:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarVoiceMorph");

                // Game Genre
                case (int)etProfileAvatarID.AvatarIDDeviceProfileActionAndAdventure:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarSword");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileDrivingSimulation:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarWheel");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileFirstPersonShooter:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarSniper");
                case (int)etProfileAvatarID.AvatarIDDeviceProfileRealTimeStrategy:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarMap");
                default:
                    return MeltazoUtil.GetResourceImageBrush("ImageAvatarBkgnd");
            }
        }

        public static string GetHybridProfileDescription(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            string tile = MeltazoUtil.GetResourceString("resStrCustom");

            switch (AMainIndex)
            {
                case SBX_MAIN_PROFILE_GAMING:
                    {
                        switch (ASubIndex)
                        {
                            case SBX_GAMING_MODE_PROFILE_DEFAULT:
                                break;
                            case SBX_GAMING_MODE_PROFILE_POSITIONAL_AUDIO:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionPositionalAudio");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CINEMATIC_ACTION:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionCinematicAction");
                                break;
                            case SBX_GAMING_MODE_PROFILE_STADIUM_SURROUND:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionStadiumSurround");
                                break;
                            case SBX_GAMING_MODE_PROFILE_CLEAR_COMMS:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionClearComms");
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
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionDynamicBoost");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_NIGHT_MODE:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionNightMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_LOUD_MODE:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionLoudMode");
                                break;
                            case SBX_MOVIE_MODE_PROFILE_CLEAR_DIALOG:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionClearDialog");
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
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionWarmSound");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_VOCAL_PURITY:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionVocalPurity");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SBX_DEFAULT:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionSBXDefault");
                                break;
                            case SBX_MUSIC_MODE_PROFILE_SMART_VOLUME:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionSmartVolume");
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
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionVoiceCall");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FOCUS:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionVoiceFocus");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_RECOGNITION:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionVoiceRecognition");
                                break;
                            case SBX_COMMUNICATION_MODE_PROFILE_VOICE_FX:
                                tile = MeltazoUtil.GetResourceString("resStrDescriptionVoiceFX");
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
