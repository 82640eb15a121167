/*
 * Bit flags naming which control panels a product supports. Each panel owns one bit of a ulong, so
 * a set of panels is the bitwise OR of their flags and a test for one panel is a bitwise AND.
 */
namespace Meltazo
{
  internal class CTGetPdtLibrary
  {
    // Supported-software flags, one bit per control panel
    public const ulong CTSSF_None = 0x0;
    /// <summary>
    /// Example: a product supporting the first two panels carries 0x1 | 0x2 = 0x3, and (0x3 &amp;
    /// 0x2) != 0 confirms the second.
    /// </summary>
    public const ulong CTSSF_SBRecon3DiControlPanel = 0x1;
    public const ulong CTSSF_SBRecon3DiSBXControlPanel = 0x2;
    public const ulong CTSSF_SBRecon3DPCIeControlPanel = 0x4;
    public const ulong CTSSF_SBRecon3DPCIeSBXControlPanel = 0x8;
    public const ulong CTSSF_SBZSeriesControlPanel = 0x10;
    public const ulong CTSSF_SBAudigyFXControlPanel = 0x20;
    public const ulong CTSSF_SBMORBControlPanel = 0x40;
    public const ulong CTSSF_SBRecon3DControlPanel = 0x80;
    public const ulong CTSSF_SBRecon3DSBXControlPanel = 0x100;
    public const ulong CTSSF_SBAxxControlPanel = 0x200;
    public const ulong CTSSF_SBZetaSeriesControlPanel = 0x400;
    public const ulong CTSSF_SBU2ControlPanel = 0x800;
    public const ulong CTSSF_SBUoKeControlPanel = 0x1000;
    public const ulong CTSSF_SBC4ControlPanel = 0x2000;
    public const ulong CTSSF_SBESeriesControlPanel = 0x4000;
    public const ulong CTSSF_SBRSeriesControlPanel = 0x8000;
    public const ulong CTSSF_SBG5ControlPanel = 0x10000;
    public const ulong CTSSF_SBACESeriesControlPanel = 0x20000;
    public const ulong CTSSF_SBX7ControlPanel = 0x40000;
    public const ulong CTSSF_SBX50ControlPanel = 0x80000;
    public const ulong CTSSF_SBVortexControlPanel = 0x100000;
    public const ulong CTSSF_SBZxRiControlPanel = 0x200000;
    public const ulong CTSSF_SBOutlierControlPanel = 0x400000;
    public const ulong CTSSF_SBXFiMB3ControlPanel = 0x800000;
    public const ulong CTSSF_THXTruStudioProControlPanel = 0x1000000;
    public const ulong CTSSF_THXTruStudioControlPanel = 0x2000000;
    /// <summary>
    /// 0x3FFFFFF sets the 26 low bits, i.e. all 26 flags from 0x1 through 0x2000000; a flag above
    /// 0x2000000 would fall outside this mask.
    /// </summary>
    public const ulong CTSSF_All = 0x3FFFFFF;
  }
}
