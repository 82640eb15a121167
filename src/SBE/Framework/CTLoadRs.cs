/*
 * Declares entry points into the native CTLoadRs.dll for choosing and applying a user-interface
 * resource language, plus the modes used when applying preferred languages. Every function returns
 * an int status, every string crosses as a UTF-16 wide string, and the answers come back through
 * ref parameters or a caller-supplied StringBuilder.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Meltazo
{
  internal class CTLoadRsLibrary
  {
    /// <summary>
    /// Members take the sequential values 0 to 3 and are passed to native code as a plain int, so
    /// their order must not change.
    /// </summary>
    public enum CTSETPREFERREDUILANGUAGES : int
    {
      CTSETPREFERREDUILANGUAGES_ProcessElseThread = 0,
      CTSETPREFERREDUILANGUAGES_Process,
      CTSETPREFERREDUILANGUAGES_Thread,
      CTSETPREFERREDUILANGUAGES_Thread_ForWindowsVistaOnly
    }

    [DllImport("CTLoadRs.dll", EntryPoint = "CTLaunchResourceLanguageSelector",
        CharSet = CharSet.Unicode)]
    public static extern int CTLaunchResourceLanguageSelector(
        System.IntPtr Hwnd,
        [MarshalAs(UnmanagedType.LPWStr)]string SoftwareID,
        [MarshalAs(UnmanagedType.LPWStr)]string SoftwareFriendlyName,
        [MarshalAs(UnmanagedType.LPWStr)]string DialogCaptionText,
        [MarshalAs(UnmanagedType.LPWStr)]string DialogBodyText,
        ref int DialogBoxResult);

    /// <summary>
    /// The marshaller hands native code a buffer the size of LangNameBuf's capacity, so BufSize
    /// should not be larger than that capacity.
    /// </summary>
    [DllImport("CTLoadRs.dll", EntryPoint = "CTGetBestAvailableLanguageToUseForFile",
        CharSet = CharSet.Unicode)]
    public static extern int CTGetBestAvailableLanguageToUseForFile(
        [MarshalAs(UnmanagedType.LPWStr)]string LangFile,
        [MarshalAs(UnmanagedType.LPWStr)]string LangName,
        [MarshalAs(UnmanagedType.LPWStr)]string SoftwareID,
        [MarshalAs(UnmanagedType.LPWStr)]string FallbackLangNames,
        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder LangNameBuf,
        int BufSize,
        ref int RequiredBufLen);

    [DllImport("CTLoadRs.dll", EntryPoint = "CTSetPreferredUILanguages",
        CharSet = CharSet.Unicode)]
    public static extern int CTSetPreferredUILanguages(
        [MarshalAs(UnmanagedType.LPWStr)]string LangName,
        [MarshalAs(UnmanagedType.LPWStr)]string SoftwareID,
        [MarshalAs(UnmanagedType.LPWStr)]string FallbackLangNames,
        CTSETPREFERREDUILANGUAGES modeSetPreferredUILanguages);

    /// <summary>
    /// The converted identifier comes back only through LocaleID.
    /// </summary>
    [DllImport("CTLoadRs.dll", EntryPoint = "CTConvertLocaleNameToLCID",
        CharSet = CharSet.Unicode)]
    public static extern int CTConvertLocaleNameToLCID(
        [MarshalAs(UnmanagedType.LPWStr)]string LocaleName,
        ref int LocaleID);
  }
}
