/*
 * Imports a native about-box call taking a parent window handle and a version-display flag.
 */
using System.Runtime.InteropServices;

namespace Meltazo
{
  internal class CTHWAboutLibrary
  {
    [DllImport("CTHWAbout.dll", EntryPoint = "CTShowAboutBox",
        CharSet = CharSet.Unicode)]
    public static extern int ShowAboutBox(
        System.IntPtr Hwnd,
        bool ShowSoftwareVersion);
  }
}
