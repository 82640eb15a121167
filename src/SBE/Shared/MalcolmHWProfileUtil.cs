using System;
using System.Windows.Media;

namespace Meltazo
{
    // Hardware profiles are numbered like the hybrid ones (main 1 Movies, 2 Music, 3 Gaming, 4-7 game genres,
    // 65 Communication, 66 Karaoke; sub 0 the group's own profile) and carry the same etProfileAvatarID avatars.
    public class MalcolmHWProfileUtil
    {
        public static string GetProfileGroupName(UInt32 AGroupID)
        {
            return MalcolmHybridProfileUtil.GetProfileGroupName(AGroupID);
        }

        public static string GetHWProfileName(int AMainIndex)
        {
            return GetHWProfileName((UInt32)AMainIndex, 0);
        }

        public static string GetHWProfileName(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            return MalcolmHybridProfileUtil.GetHybridProfileName(AMainIndex, ASubIndex);
        }

        public static ImageSource GetHWProfileAvatarImageSource(int AAvatarID)
        {
            return MalcolmHybridProfileUtil.GetHybridProfileAvatarImageSource(AAvatarID);
        }

        public static string GetHWProfileDescription(UInt32 AMainIndex, UInt32 ASubIndex)
        {
            return MalcolmHybridProfileUtil.GetHybridProfileDescription(AMainIndex, ASubIndex);
        }
    }
}
