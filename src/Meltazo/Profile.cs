/*
 * Declares a callback delegate taking one bool, and a two-state S/PDIF pass-through setting.
 */
namespace Meltazo
{
  public delegate void PauseProfileUpdateHandler(bool AEnable);

  public enum etSPDIFPassThrough
  {
    /// <summary>
    /// As the first member, Off is the enum's default value, zero.
    /// </summary>
    eSPDIFPassThrough_Off,
    eSPDIFPassThrough_On
  }

}
