/*
 * Wraps a native software-update library whose imports query and toggle automatic checking and
 * start an update. CheckSoftwareUpdate ties them together: only when auto-check is on does it ask
 * for a newer version, and only then does it show a modal NewUpdateDialog owned by the main
 * window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Meltazo
{
  internal class CTSWUpdateLibrary
  {
    [DllImport("CTSWUpdate.dll", EntryPoint = "CTActivateSoftwareUpdate",
        CharSet = CharSet.Unicode)]
    public static extern int ActivateSoftwareUpdate();

    [DllImport("CTSWUpdate.dll", EntryPoint = "CTIsAutoCheckSoftwareUpdate",
        CharSet = CharSet.Unicode)]
    public static extern bool IsAutoCheckSoftwareUpdate();

    [DllImport("CTSWUpdate.dll", EntryPoint = "CTSetAutoCheckSoftwareUpdate",
        CharSet = CharSet.Unicode)]
    public static extern int SetAutoCheckSoftwareUpdate(bool AutoCheck);

    [DllImport("CTSWUpdate.dll", EntryPoint = "CTCheckNewSoftwareVersion",
        CharSet = CharSet.Unicode)]
    private static extern int CTCheckNewSoftwareVersion(ref int NewVersionAvailable);

    // true when a new version is available and the user chose to run the update
    public static bool CheckSoftwareUpdate()
    {
      bool result = false;
      // Any exception, such as the DLL failing to load at call time, is logged and yields false.
      try
      {
        int newVersionAvailable = 0;
        // && short-circuits, so with auto-check off the version query never runs; a result other
        // than S_OK counts as no update.
        if (IsAutoCheckSoftwareUpdate() &&
            (CTCheckNewSoftwareVersion(ref newVersionAvailable) == MalConst.S_OK) && (newVersionAvailable != 0))
        {
          NewUpdateDialog dialog = new NewUpdateDialog();
          dialog.Owner = Application.Current.MainWindow;
          // A dialog closed without confirming returns false or null, both mapped to false.
          result = (dialog.ShowDialog() == true);
        }
      }
      catch (Exception e)
      {
        Util.PrintDebug("CheckSoftwareUpdate failed: " + e.Message);
      }
      return result;
    }
  }
}
