/*
 * Works out which product this program serves and answers every product-specific question the rest
 * of the app asks. LoadProductInfo reads a product GUID from an INI-style .dat file beside the
 * executable, maps it to a MalcolmProductID, and then sets App.AppID, CurrentAppGUID and the
 * supported-software bit mask. SetApplicationVariables then derives a set of cached category and
 * visibility flags from that ID. The remaining static queries read one of three things: those
 * cached flags, the product ID directly, or a hardware ID string passed in. Call order matters:
 * flags read before SetApplicationVariables keep their field initializers, and the product ID
 * stays Apollo18 until a load succeeds.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// All state is static, so one product selection is shared by the whole process and every
    /// caller sees the same answers; there is no per-instance data.
    /// </summary>
    public class ProductInfo
    {
        //===================================
        // Variables
        //===================================
        private static MalcolmProductID MalProductID = MalcolmProductID.Apollo18;

        /// <summary>
        /// Declared const so they can serve as case labels in the LoadProductInfo switch;
        /// GetSupportedBluetoothConnectedDevice also compares four of them against CurrentAppGUID.
        /// </summary>
        private const string MalAppGUIDMORB = "B5596D00-E342-4957-9FED-74DD5308B433";
        private const string MalAppGUIDSaturn = "53ACE671-9A2A-44B3-A00F-061B5D2F7895";
        private const string MalAppGUIDSaturnSBX = "818682E3-C06D-407B-A420-30D852995962";
        private const string MalAppGUIDMercury = "CE445A55-295B-406C-B311-E61CEA2E270A";
        private const string MalAppGUIDSBReconi = "71D14FC8-1DE4-4AEF-8C3A-5D66C3A6B6CE";
        private const string MalAppGUIDSBReconiSBX = "5EA2C4D8-8CAF-4367-B9ED-29A8E53223BD";
        private const string MalAppGUIDMars = "5D33F534-CD33-42BD-A875-394DE7396FA0";
        private const string MalAppGUIDIronman = "7D98469B-250A-44D0-9B26-CD30A1EEC80B";
        private const string MalAppGUIDIronmanSBX = "E3C8D1FF-9532-45D2-8BBC-689C3680623C";
        private const string MalAppGUIDSW20 = "BCE5E480-6036-4A82-978C-683C764562B8";
        private const string MalAppGUIDZeta = "BB5C7E6E-D2D2-4A6C-9E54-118201456D0C";
        private const string MalAppGUIDU2 = "E7D71418-3AF6-4848-8803-2082AC65E82A";
        private const string MalAppGUIDUoke = "C2576D4A-A62B-452A-A8C8-D735EDA77C17";
        private const string MalAppGUIDC4 = "C4E42121-9F98-4B2F-823B-D3A65CA80972";
        private const string MalAppGUIDESeries = "E9172A92-D19B-4015-A821-02A9619F742F";
        private const string MalAppGUIDRSeries = "2C2011FA-F8ED-459D-BED9-A9FC988343DB";
        private const string MalAppGUIDGSeries = "FF5D627E-8012-4ECF-9F98-E587EC857AAE";
        private const string MalAppGUIDAce = "A7A0EC67-3448-4500-BA52-C980E2BE6D86";
        private const string MalAppGUIDU1 = "3A56C354-1FCF-4064-B429-B4D59B33F911";
        private const string MalAppGUIDSBX50 = "DE599F96-0004-43DE-9E42-C1CAE20954BF";
        private const string MalAppGUIDVortex = "EF9A00F8-B52A-4CCB-92A6-76F020A923B8";
        private const string MalAppGUIDZxRi = "E1911E91-1876-4AFF-BB37-918E88A39B85";
        private const string MalAppGUIDTrumpet = "BB5FE718-EFA3-421d-8200-4BD319115BAB";
        private const string MalAppGUIDApollo8 = "3E430A04-F545-4F3D-BCB4-400F8525FC1D";
        private const string MalAppGUIDApollo18 = "4E6AA291-AB2B-48CC-BDD5-051C7534DDD7";
        private const string MalAppGUIDApollo28 = "DC2544CA-5537-4DF3-8BAD-C4B3A7751698";
        private const string MalAppGUIDMalcolm = "A6FEC909-56E7-42E9-A066-B795CB7D1D3C";

        /// <summary>
        /// Display IDs returned by GetAppID and stored in App.AppID; GetAppDataFolderName turns the
        /// chosen one into a folder name.
        /// </summary>
        private static string MalAppIDMORB = "Malcolm Audio Control Panel";
        private static string MalAppIDSaturn = "Sound Blaster Recon3D PCIe Control Panel";
        private static string MalAppIDSaturnSBX = "Sound Blaster Recon3D PCIe SBX Control Panel";
        private static string MalAppIDMercury = "Sound Blaster Z-Series Control Panel";
        private static string MalAppIDSBReconi = "Sound Blaster Recon3Di Control Panel";
        private static string MalAppIDSBReconiSBX = "Sound Blaster Recon3Di SBX Control Panel";
        private static string MalAppIDMars = "Sound Blaster Audigy Fx Control Panel";
        private static string MalAppIDIronman = "Sound Blaster Recon3D Control Panel";
        private static string MalAppIDIronmanSBX = "Sound Blaster Recon3D SBX Control Panel";
        private static string MalAppIDSW20 = "Sound BlasterAxx Control Panel";
        private static string MalAppIDZeta = "Sound Blaster EVO Control Panel";
        private static string MalAppIDU2 = "Sound Blaster Omni Control Panel";
        private static string MalAppIDUoke = "Sound Blaster R3/A6U Control Panel";
        private static string MalAppIDC4 = "Sound Blaster Play! 2 Control Panel";
        private static string MalAppIDESeries = "Sound Blaster E-Series Control Panel";
        private static string MalAppIDRSeries = "Sound Blaster R-Series Control Panel";
        private static string MalAppIDGSeries = "Sound Blaster G-Series Control Panel";
        private static string MalAppIDAce = "Sound Blaster Control Panel";
        private static string MalAppIDU1 = "Sound Blaster X7 Control Panel";
        private static string MalAppIDSBX50 = "Sound Blaster FRee Control Panel";
        private static string MalAppIDVortex = "Sound Blaster JAM Control Panel";
        private static string MalAppIDZxRi = "Sound Blaster ZxRi Control Panel";
        private static string MalAppIDTrumpet = "Sound Blaster Control Panel - OUTLIER";
        private static string MalAppIDApollo8 = "THX TruStudio Control Panel";
        private static string MalAppIDApollo18 = "THX TruStudio Pro Control Panel";
        private static string MalAppIDApollo28 = "Sound Blaster X-Fi MB 3 Control Panel";
        private static string MalAppIDMalcolm = "Malcolm Audio Control Panel";

        /// <summary>
        /// Hardware ID strings compared exactly, letter case included, against the IDs passed to
        /// the per-device queries below; any other spelling of the same ID does not match.
        /// </summary>
        private const string MalHWIDSW20 = "USB_VID_041E_PID_30C2";
        private const string MalHWIDSW10 = "USB_VID_041E_PID_30C5";
        private const string MalHWIDSW8 = "USB_VID_041E_PID_30C4";
        private const string MalHWIDSW15 = "USB_VID_041E_PID_30C6";
        private const string MalHWIDSW12 = "USB_VID_041E_PID_30C7";
        private const string MalHWIDSilverbolt = "USB_VID_041E_PID_3229";
        private const string MalHWIDZetaWireless = "USB_VID_041E_PID_322A";
        private const string MalHWIDZetaWirelessLite = "USB_VID_041E_PID_3228";
        private const string MalHWIDZetaUSB = "USB_VID_041E_PID_3227";
        private const string MalHWIDU2 = "USB_VID_041E_PID_322C";
        private const string MalHWIDUoke = "USB_VID_041E_PID_322B";
        private const string MalHWIDC4 = "USB_VID_041E_PID_323D";
        private const string MalHWIDU3A = "USB_VID_041E_PID_323B";
        private const string MalHWIDU3B = "USB_VID_041E_PID_323E";
        private const string MalHWIDU3C = "USB_VID_041E_PID_323C";
        private const string MalHWIDUMic = "USB_VID_041E_PID_323F";
        private const string MalHWIDG5 = "USB_VID_041E_PID_3243";
        private const string MalHWIDU1 = "USB_VID_041E_PID_323A";
        private const string MalHWIDSBX50 = "USB_VID_041E_PID_30C8";
        private const string MalHWIDVortex = "USB_VID_041E_PID_3241";
        private const string MalHWIDTrumpet = "USB_VID_041E_PID_0412";
        private const string MalHWIDMars = "HDAUDIO_VEN_10EC_DEV_0899_SUBSYS_11020041";

        /// <summary>
        /// Set only by a successful LoadProductInfo, so it stays empty after a missing file, an
        /// empty value or an unrecognised GUID.
        /// </summary>
        private static string CurrentAppGUID = "";
        /// <summary>
        /// Bit mask built by SetSupportedSoftwareFlag; CTSSF_None until a load succeeds.
        /// </summary>
        private static ulong SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None;
        /// <summary>
        /// Cached flags recomputed by SetApplicationVariables; until it runs they hold these
        /// initial values, so the category flags read false and most Show flags read true.
        /// </summary>
        private static bool VarHostBasedProduct = false;
        private static bool VarUSBProduct = false;
        private static bool VarMalcolmCardProduct = false;
        private static bool VarHeadsetProduct = false;
        private static bool VarAdapterCentric = false;
        private static bool VarUIGeneration2 = false;
        private static bool VarUIGeneration3 = false;
        private static bool VarShowXFiBrand = false;
        private static bool VarShowWindowsMasterVolume = true;
        private static bool VarShowApplicationLogo = true;
        private static bool VarShowResourceButton = true;
        private static bool VarShowFacebookButton = true;
        private static bool VarShowSoundBlasterButton = true;
        private static bool VarShowSBXDefaultValueButton = true;

        /// <summary>
        /// Numeric vendor and product IDs reported by GetSupportedBluetoothConnectedDevice; each
        /// PID uses the same hex digits as the PID part of the matching MalHWID string, for example
        /// PID_U1 and MalHWIDU1.
        /// </summary>
        private const uint VID_CREATIVE = 0x041E;
        private const uint PID_U1 = 0x323A;
        private const uint PID_U3CR = 0x323C;
        private const uint PID_G5 = 0x3243;
        private const uint PID_ZetaWirelessLite = 0x3228;

        //===================================
        // Init functions
        //===================================

        public static bool LoadProductInfo()
        {
            // The file name is whatever Util.GetAppExeNameWithoutExt returns plus .dat, resolved
            // against the application base directory rather than the working directory; if that
            // name is App, the file read is App.dat next to the executable.
            string filename = Util.GetAppExeNameWithoutExt() + ".dat";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);

            // A missing file is not an error: the method falls through to return false and leaves
            // the product ID, App.AppID, CurrentAppGUID and the software mask untouched.
            if (File.Exists(file))
            {
                // read from app file
                string appEmptyStr = "";
                // The product GUID is read from the Settings section under a fixed key, with the
                // empty string passed as the default value for the lookup.
                string appGUID = Util.GetIniFileString(file, "Settings", "6B18CF79-E415-44AF-A908-3641FB1A314E", appEmptyStr);

                // An empty value is treated the same as a missing file and ends in return false.
                if (appGUID != "")
                {
                    // A C# string switch compares ordinally and case-sensitively, so the GUID in
                    // the file must match a constant character for character; MalAppGUIDTrumpet
                    // contains a lowercase group, so an all-uppercase copy of it in the file would
                    // not match.
                    switch (appGUID)
                    {
                        case MalAppGUIDMORB:
                            {
                                MalProductID = MalcolmProductID.MORB; 
                                break;
                            }
                        case MalAppGUIDSaturn:
                            {
                                MalProductID = MalcolmProductID.Saturn;
                                break;
                            }
                        case MalAppGUIDSaturnSBX:
                            {
                                MalProductID = MalcolmProductID.SaturnSBX;
                                break;
                            }
                        case MalAppGUIDMercury:
                            {
                                MalProductID = MalcolmProductID.Mercury;
                                break;
                            }
                        case MalAppGUIDSBReconi:
                            {
                                MalProductID = MalcolmProductID.SBReconi;
                                break;
                            }
                        case MalAppGUIDSBReconiSBX:
                            {
                                MalProductID = MalcolmProductID.SBReconiSBX;
                                break;
                            }
                        case MalAppGUIDMars:
                            {
                                MalProductID = MalcolmProductID.Mars;
                                break;
                            }
                        case MalAppGUIDIronman:
                            {
                                MalProductID = MalcolmProductID.Ironman;
                                break;
                            }
                        case MalAppGUIDIronmanSBX:
                            {
                                MalProductID = MalcolmProductID.IronmanSBX;
                                break;
                            }
                        case MalAppGUIDSW20:
                            {
                                MalProductID = MalcolmProductID.SW20;
                                break;
                            }
                        case MalAppGUIDZeta:
                            {
                                MalProductID = MalcolmProductID.Zeta;
                                break;
                            }
                        case MalAppGUIDU2:
                            {
                                MalProductID = MalcolmProductID.U2;
                                break;
                            }
                        case MalAppGUIDUoke:
                            {
                                MalProductID = MalcolmProductID.Uoke;
                                break;
                            }
                        case MalAppGUIDC4:
                            {
                                MalProductID = MalcolmProductID.C4;
                                break;
                            }
                        case MalAppGUIDESeries:
                            {
                                MalProductID = MalcolmProductID.ESeries;
                                break;
                            }
                        case MalAppGUIDRSeries:
                            {
                                MalProductID = MalcolmProductID.RSeries;
                                break;
                            }
                        case MalAppGUIDGSeries:
                            {
                                MalProductID = MalcolmProductID.GSeries;
                                break;
                            }
                        case MalAppGUIDAce:
                            {
                                MalProductID = MalcolmProductID.Ace;
                                break;
                            }
                        case MalAppGUIDU1:
                            {
                                MalProductID = MalcolmProductID.U1; break;
                            }
                        case MalAppGUIDSBX50:
                            {
                                MalProductID = MalcolmProductID.SBX50; 
                                break;
                            }
                        case MalAppGUIDVortex:
                            {
                                MalProductID = MalcolmProductID.Vortex;
                                break;
                            }
                        case MalAppGUIDZxRi:
                            {
                                MalProductID = MalcolmProductID.ZxRi;
                                break;
                            }
                        case MalAppGUIDTrumpet:
                            {
                                MalProductID = MalcolmProductID.Trumpet;
                                break;
                            }
                        case MalAppGUIDApollo28:
                            {
                                MalProductID = MalcolmProductID.Apollo28;
                                break;
                            }
                        case MalAppGUIDApollo18:
                            {
                                MalProductID = MalcolmProductID.Apollo18;
                                break;
                            }
                        case MalAppGUIDApollo8:
                            {
                                MalProductID = MalcolmProductID.Apollo8;
                                break;
                            }
                        case MalAppGUIDMalcolm:
                            {
                                MalProductID = MalcolmProductID.Malcolm;
                                break;
                            }
                        // An unrecognised GUID returns before anything is assigned, so
                        // MalProductID keeps its previous value (Apollo18 on a first call) and
                        // CurrentAppGUID and App.AppID stay as they were.
                        default:
                            {
                                return false;
                            }
                    }
                    // These steps must follow the switch because GetAppID and
                    // SetSupportedSoftwareFlag both read the MalProductID just assigned.
                    // SetApplicationVariables is not called here, so callers still have to invoke
                    // it to refresh the cached flags.
                    App.AppID = GetAppID();
                    // Stored only on success; GetSupportedBluetoothConnectedDevice compares
                    // against this GUID rather than against the product ID.
                    CurrentAppGUID = appGUID;
                    SetSupportedSoftwareFlag();
                    return true;
                }
            }
            return false;
        }

        public static string GetAppDataFolderName()
        {
            // App.AppID is used as a folder name, so each slash becomes an underscore. Of the ID
            // strings in this class only the Uoke one contains a slash, so a/b becomes a_b. No
            // other character is changed, and the result only reflects the product after
            // LoadProductInfo has set App.AppID.
            return App.AppID.Replace("/", "_");
        }

        public static MalcolmProductID GetMalcolmProductID()
        {
            // Returns Apollo18 until LoadProductInfo succeeds.
            return MalProductID;
        }

        public static string GetAppGUID()
        {
            return CurrentAppGUID;
        }

        public static string GetSoftwareID()
        {
            // Reads the same .dat file as LoadProductInfo, from the General section's SoftwareID
            // key, but does not depend on it: it can be called before or without a product load,
            // and it re-reads the file on every call.
            string filename = Util.GetAppExeNameWithoutExt() + ".dat";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
            if (File.Exists(file))
            {
                // read from app file
                string emptyStr = "";
                return Util.GetIniFileString(file, "General", "SoftwareID", emptyStr);
            }
            // A missing file yields an empty ID instead of an exception.
            return "";
        }

        public static ulong GetSupportedSoftwareFlag()
        {
            return SupportedSoftwareFlag;
        }

        /// <summary>
        /// Each flag is reset to its default and then set from a product list, so calling this
        /// again after the product changes recomputes every flag instead of accumulating old
        /// values. It must run after LoadProductInfo. VarShowResourceButton is never touched here
        /// and keeps its initializer.
        /// </summary>
        public static void SetApplicationVariables()
        {
            VarHostBasedProduct = false;
            // Host-based covers Apollo8, Apollo18 and Apollo28. These are neither USB nor card
            // products, so IsCreativeProduct returns false for them.
            if (MalProductID == MalcolmProductID.Apollo8 || MalProductID == MalcolmProductID.Apollo18 || MalProductID == MalcolmProductID.Apollo28)
            {
                VarHostBasedProduct = true;
            }

            VarUSBProduct = false;
            // Fifteen products count as USB. Malcolm is in neither this list nor the card list
            // below.
            if (MalProductID == MalcolmProductID.Ironman || MalProductID == MalcolmProductID.IronmanSBX ||
                MalProductID == MalcolmProductID.SW20 || MalProductID == MalcolmProductID.Zeta || MalProductID == MalcolmProductID.U2 ||
                MalProductID == MalcolmProductID.Uoke || MalProductID == MalcolmProductID.C4 || MalProductID == MalcolmProductID.ESeries ||
                MalProductID == MalcolmProductID.RSeries || MalProductID == MalcolmProductID.GSeries || MalProductID == MalcolmProductID.Ace ||
                MalProductID == MalcolmProductID.U1 || MalProductID == MalcolmProductID.SBX50 || MalProductID == MalcolmProductID.Vortex ||
                MalProductID == MalcolmProductID.Trumpet)
            {
                VarUSBProduct = true;
            }

            VarMalcolmCardProduct = false;
            // Eight products count as card products; no product is in both this list and the USB
            // list.
            if (MalProductID == MalcolmProductID.Mercury || MalProductID == MalcolmProductID.ZxRi || MalProductID == MalcolmProductID.Saturn || MalProductID == MalcolmProductID.SaturnSBX ||
                MalProductID == MalcolmProductID.SBReconi ||  MalProductID == MalcolmProductID.SBReconiSBX || MalProductID == MalcolmProductID.Mars || MalProductID == MalcolmProductID.MORB)
            {
                VarMalcolmCardProduct = true;
            }

            VarHeadsetProduct = false;
            // Zeta, Vortex and Trumpet are also USB products, so the headset flag narrows the USB
            // category rather than standing beside it.
            if (MalProductID == MalcolmProductID.Zeta || MalProductID == MalcolmProductID.Vortex || MalProductID == MalcolmProductID.Trumpet)
            { 
                VarHeadsetProduct = true;
            }

            VarAdapterCentric = false;
            // Mercury, ZxRi and RSeries; RSeries is a USB product while the other two are card
            // products, so this flag cuts across the categories.
            if (MalProductID == MalcolmProductID.Mercury || MalProductID == MalcolmProductID.ZxRi || MalProductID == MalcolmProductID.RSeries)
            {
                VarAdapterCentric = true;
            }

            VarUIGeneration2 = false;
            // Besides the listed products, MalcolmUtil.SupportUIGeneration2() can turn generation
            // 2 on for any product, so a generation 3 product may end up with both flags set.
            // GetAppTitleLogoStyleName and GetDefaultTheme test generation 3 first, which settles
            // that case.
            if (MalProductID == MalcolmProductID.SW20 || MalProductID == MalcolmProductID.Zeta || MalProductID == MalcolmProductID.Ace ||
                MalProductID == MalcolmProductID.SBX50 || MalProductID == MalcolmProductID.Vortex || MalProductID == MalcolmProductID.Trumpet ||
                MalcolmUtil.SupportUIGeneration2())
            {
                VarUIGeneration2 = true;
            }

            VarUIGeneration3 = false;
            // ESeries, RSeries, GSeries, ZxRi and U1 form generation 3; this list does not overlap
            // the generation 2 product list above.
            if (MalProductID == MalcolmProductID.ESeries || MalProductID == MalcolmProductID.RSeries || MalProductID == MalcolmProductID.GSeries ||
                MalProductID == MalcolmProductID.ZxRi || MalProductID == MalcolmProductID.U1)
            {
                VarUIGeneration3 = true;
            }

            // Unlike the category flags, this one defaults to true and the list switches it off
            // for Saturn, SBReconi and Ironman only; their SBX variants keep it on.
            VarShowXFiBrand = true;
            if (MalProductID == MalcolmProductID.Saturn || MalProductID == MalcolmProductID.SBReconi || 
                MalProductID == MalcolmProductID.Ironman)
            {
                VarShowXFiBrand = false;
            }

            VarShowWindowsMasterVolume = true;
            // Ace, SBX50 and Trumpet hide the master volume; the same three are excluded from the
            // USB side of SupportMixerPage and from ShowProductPage.
            if (MalProductID == MalcolmProductID.Ace || MalProductID == MalcolmProductID.SBX50 || 
                MalProductID == MalcolmProductID.Trumpet)
            
            {
                VarShowWindowsMasterVolume = false;
            }

            VarShowApplicationLogo = true;
            if (MalProductID == MalcolmProductID.Trumpet || MalProductID == MalcolmProductID.GSeries)
            {
                VarShowApplicationLogo = false;
            }

            // Trumpet alone hides this button and the two below; every other product shows all
            // three.
            VarShowFacebookButton = true;
            if (MalProductID == MalcolmProductID.Trumpet)
            {
                VarShowFacebookButton = false;
            }

            VarShowSoundBlasterButton = true;
            if (MalProductID == MalcolmProductID.Trumpet)
            {
                VarShowSoundBlasterButton = false;
            }

            VarShowSBXDefaultValueButton = true;
            if (MalProductID == MalcolmProductID.Trumpet)
            {
                VarShowSBXDefaultValueButton = false;
            }
        }

        //===================================
        // Methods
        //===================================
        public static bool IsCreativeProduct()
        {
            // Built from cached flags, so it is false for the host-based products and Malcolm, and
            // false for every product until SetApplicationVariables has run.
            return VarUSBProduct || VarMalcolmCardProduct;
        }

        public static bool IsMalcolmCardProduct()
        {
            return VarMalcolmCardProduct;
        }

        public static bool IsUSBProduct()
        {
            return VarUSBProduct;
        }

        /// <summary>
        /// Exact string comparison against the U2, U1 and U3C IDs; null or any other spelling
        /// returns false.
        /// </summary>
        public static bool IsU3B20Device(string AHardwardID)
        {
            return AHardwardID == MalHWIDU2 || AHardwardID ==  MalHWIDU1 || AHardwardID == MalHWIDU3C;
        }

        public static bool IsHeadsetProduct()
        {
            return VarHeadsetProduct;
        }

        public static bool IsAdapterCentric()
        {
            return VarAdapterCentric;
        }

        public static bool IsRecordingCentric()
        {
            // Reads MalProductID directly, so unlike the Var-based queries it is correct straight
            // after LoadProductInfo, even before SetApplicationVariables.
            return (MalProductID == MalcolmProductID.Uoke || MalProductID == MalcolmProductID.RSeries);
        }

        public static bool SupportDualEndpoint()
        {
            // Mercury and ZxRi only, both card products.
            return (MalProductID == MalcolmProductID.Mercury || MalProductID == MalcolmProductID.ZxRi);
        }

        public static bool SupportDriverlessMode()
        {
            // The same four products also receive a non-empty CLSID from GetSoundCoreCLSID.
            return (MalProductID == MalcolmProductID.ESeries || MalProductID == MalcolmProductID.GSeries || 
                    MalProductID == MalcolmProductID.U1 || MalProductID == MalcolmProductID.Zeta);
        }

        /// <summary>
        /// Tied to the host-based flag, as are AllowEndpointFollowWindowsDefault,
        /// ShowMainWindowTitle and, negated, AllowImportExportProfile, so all four change together
        /// when that product list changes.
        /// </summary>
        public static bool SaveTHXProfileOnly() 
        { 
            return VarHostBasedProduct;
        }

        public static bool LoadFactoryProfileByHardwareID()
        {
            return (MalProductID == MalcolmProductID.ESeries);
        }

        public static bool AllowEndpointFollowWindowsDefault() 
        {
            return VarHostBasedProduct;
        }

        public static bool IsUIGeneration2()
        {
            return VarUIGeneration2;
        }

        public static bool IsUIGeneration3()
        {
            return VarUIGeneration3;
        }

        public static bool IsProfileUIGeneration2()
        {
            // Uses a subset of the generation 2 product list, without SW20 and Ace, and ignores
            // MalcolmUtil.SupportUIGeneration2(), so it can differ from IsUIGeneration2.
            return (MalProductID == MalcolmProductID.Zeta || MalProductID == MalcolmProductID.Vortex || 
                    MalProductID == MalcolmProductID.SBX50 || MalProductID == MalcolmProductID.Trumpet);
        }

        public static bool ShowXFiBrand()
        {
            return VarShowXFiBrand;
        }

        public static bool SupportMixerPage()
        {
            // True for every card product, for USB products other than Ace, SBX50 and Trumpet, and
            // for Malcolm. For example, Vortex (USB) gives true, Ace gives false, and Apollo18
            // gives false because it is in neither category.
            return ((VarMalcolmCardProduct || (VarUSBProduct && 
                    MalProductID != MalcolmProductID.Ace && MalProductID != MalcolmProductID.SBX50 && MalProductID != MalcolmProductID.Trumpet)) || 
                   (MalProductID == MalcolmProductID.Malcolm)); 
        }

        /// <summary>
        /// Matches the same two IDs as SupportHIDMicrophoneBoost and SupportAppProfileSync.
        /// </summary>
        public static bool IsMixerControlOverflow(string AHardwareID)
        {
            return (AHardwareID == MalHWIDU1 || AHardwareID == MalHWIDU3C);
        }

        public static bool SupportSoftwareInputMonitoring()
        { 
            // The double negation reduces to: the product is one of the six listed, or is Malcolm.
            // Mars gives !(!true && true) = true, Malcolm gives !(!false && false) = true, and
            // Zeta gives !(true && true) = false.
            return !(!(MalProductID == MalcolmProductID.Mercury || MalProductID == MalcolmProductID.Saturn || 
                        MalProductID == MalcolmProductID.SaturnSBX || MalProductID == MalcolmProductID.ZxRi || 
                        MalProductID == MalcolmProductID.Mars || MalProductID == MalcolmProductID.MORB) && (MalProductID != MalcolmProductID.Malcolm)); 
        }

        public static bool SupportSoftwarePlayStereoMix()
        { 
            // Mercury alone; LaunchSpeakerCalibrator uses the same single-product test.
            return (MalProductID == MalcolmProductID.Mercury);
        }

        public static bool SupportHIDMicrophoneBoost(string AHardwareID)
        {
            // Keyed on the device's hardware ID, not the product, so the answer depends on which
            // device is connected.
            return (AHardwareID == MalHWIDU1 || AHardwareID == MalHWIDU3C);
        }

        public static bool SupportEndpointBalanceControl()
        { 
            // True for every product except SW20, including Malcolm and the default Apollo18.
            return !(MalProductID == MalcolmProductID.SW20); 
        }

        public static bool SupportMicrophoneBalanceControl()
        { 
            // True for every product except Zeta and U2.
            return !(MalProductID == MalcolmProductID.Zeta || MalProductID == MalcolmProductID.U2) ; 
        }

        public static bool SupportMicrophoneMuteControl(string AHardwareID) 
        { 
            // Inverted test: any ID other than the UMic one, including null, reports support.
            return (AHardwareID != MalHWIDUMic); 
        }

        public static bool SupportWindowsMasterVolumeControl()
        {
            return VarShowWindowsMasterVolume;
        }

        public static bool ShowApplicationLogo()
        {
            return VarShowApplicationLogo;
        }

        public static bool ShowResourceButton()
        {
            // VarShowResourceButton is only ever set by its initializer, so this returns true for
            // every product.
            return VarShowResourceButton;
        }

        public static bool ShowFacebookButton()
        {
            return VarShowFacebookButton;
        }

        public static bool ShowSoundBlasterButton()
        {
            return VarShowSoundBlasterButton;
        }

        public static bool ShowSBXDefaultValueButton()
        {
            return VarShowSBXDefaultValueButton;
        }

        public static bool ShowProductPage()
        {
            // Applies the same three exclusions to every product, so host-based products and
            // Malcolm return true here even though they are not USB products.
            return (MalProductID != MalcolmProductID.Ace && MalProductID != MalcolmProductID.SBX50 && MalProductID != MalcolmProductID.Trumpet); 
        }

        public static bool ShowMainWindowTitle()
        {
            return VarHostBasedProduct;
        }

        public static bool ShowNoiseReductionLogo()
        {
            // SW20 and Zeta only.
            return (MalProductID == MalcolmProductID.SW20 || MalProductID == MalcolmProductID.Zeta);
        }

        public static ImageSource GetMiniViewLogo()
        {
            // Only Apollo8 and Apollo18 have their own logo; Apollo28 and every other product get
            // the default resource.
            switch (MalProductID)
            {
                case MalcolmProductID.Apollo8:      { return MalcolmUtil.GetResourceImageBrush("AppLogoTHX"); }
                case MalcolmProductID.Apollo18:     { return MalcolmUtil.GetResourceImageBrush("AppLogoTHXPro"); }
            }
            return MalcolmUtil.GetResourceImageBrush("AppLogoSB");          // default logo
        }

        public static string GetNotifyIconFilename()
        {
            // Returns an embedded resource name. Mercury, Mars and ZxRi share one icon, and the
            // four Saturn and SBReconi products share another. Unlisted products, including all
            // host-based ones, get an empty string, which callers must handle.
            switch (MalProductID)
            {
                case MalcolmProductID.Mercury:
                case MalcolmProductID.Mars:
                case MalcolmProductID.ZxRi:
                    {
                        return "Malcolm.Skins.ProjectIcon.NotifyIcon_SoundBlasterZ.ico";
                    }
                case MalcolmProductID.Saturn:
                case MalcolmProductID.SaturnSBX:
                case MalcolmProductID.SBReconi:
                case MalcolmProductID.SBReconiSBX:
                    {
                        return "Malcolm.Skins.ProjectIcon.NotifyIcon_SoundCore.ico";
                    }
                case MalcolmProductID.ESeries:      { return "Malcolm.Skins.ProjectIcon.NotifyIcon_ESeries.ico"; }
                case MalcolmProductID.RSeries:      { return "Malcolm.Skins.ProjectIcon.NotifyIcon_RSeries.ico"; }
                case MalcolmProductID.U1:           { return "Malcolm.Skins.ProjectIcon.NotifyIcon_U1.ico"; }
            }
            return "";
        }

        /// <summary>
        /// Depends on the cached generation flags, so SetApplicationVariables must have run.
        /// Generation 3 is checked first: U1 and GSeries get their own styles and the other
        /// generation 3 products share one. Within generation 2 only SW20 is singled out. A product
        /// in neither generation falls through to the plain style.
        /// </summary>
        public static string GetAppTitleLogoStyleName()
        {
            if (IsUIGeneration3())
            {
                if (MalProductID == MalcolmProductID.U1)
                {
                    return "ImageStyleTitleLogoSBDigamma";
                }
                else if (MalProductID == MalcolmProductID.GSeries)
                {
                    return "ImageStyleTitleLogoSBEpsilonGame";
                }
                else
                {
                    return "ImageStyleTitleLogoSBEpsilon";
                }
            }
            else if (IsUIGeneration2())
            {
                switch (MalProductID)
                {
                    case MalcolmProductID.SW20:
                        {
                            return "ImageStyleTitleLogoSW20";
                        }
                }

                // else UG2 products use this
                return "ImageStyleTitleLogoSBGamma";
            }

            // else headsets and default
            return "ImageStyleTitleLogoSB";
        }

        /// <summary>
        /// Same precedence as GetAppTitleLogoStyleName. Only products in neither generation reach
        /// the switch, where five products get red and the rest blue. For example, U2 is not in the
        /// generation 2 product list, so it gets red unless MalcolmUtil.SupportUIGeneration2() is
        /// true, in which case it gets Gamma.
        /// </summary>
        public static string GetDefaultTheme()
        {
            if (IsUIGeneration3())
            {
                if (MalProductID == MalcolmProductID.U1)
                {
                    return MalcolmUtil.MalThemeDigamma;
                }
                else if (MalProductID == MalcolmProductID.GSeries)
                {
                    return MalcolmUtil.MalThemeEpsilonGame;
                }
                else
                {
                    return MalcolmUtil.MalThemeEpsilon;
                }
            }
            else if (IsUIGeneration2())
            {
                return MalcolmUtil.MalThemeGamma;
            }

            // else headsets and default
            switch (MalProductID)
            {
                case MalcolmProductID.Mercury:
                case MalcolmProductID.Mars:
                case MalcolmProductID.U2:
                case MalcolmProductID.Uoke:
                case MalcolmProductID.C4:           { return MalcolmUtil.MalThemeRed; }
            }
            return MalcolmUtil.MalThemeBlue;        // default
        }

        public static bool StartAppWithMiniView()
        {
            // These products are a subset of those in CanToggleToMiniView; Malcolm can toggle to
            // the mini view but does not start in it.
            return (MalProductID == MalcolmProductID.Apollo18 || MalProductID == MalcolmProductID.Apollo8);
        }

        public static bool CanToggleToMiniView()
        {
            return (MalProductID == MalcolmProductID.Apollo18 || MalProductID == MalcolmProductID.Apollo8 || MalProductID == MalcolmProductID.Malcolm);
        }

        public static bool SupportEncoder()
        {
            // Same double-negation form as SupportSoftwareInputMonitoring; it reduces to Mercury,
            // Saturn, SaturnSBX, MORB or Malcolm.
            return !(!(MalProductID == MalcolmProductID.Mercury || MalProductID == MalcolmProductID.Saturn || 
                        MalProductID == MalcolmProductID.SaturnSBX || MalProductID == MalcolmProductID.MORB) && (MalProductID != MalcolmProductID.Malcolm)); 
        }

        public static bool IncludeXAudioWorkaround()
        {
            // U2 only.
            return (MalProductID == MalcolmProductID.U2);
        }

        public static bool SupportJackSetupDialog()
        { 
            // Reduces to SBReconi, SBReconiSBX, ZxRi, MORB or Malcolm.
            return !(!(MalProductID == MalcolmProductID.SBReconi || MalProductID == MalcolmProductID.SBReconiSBX || 
                        MalProductID == MalcolmProductID.ZxRi || MalProductID == MalcolmProductID.MORB) && (MalProductID != MalcolmProductID.Malcolm));
        }
        
        public static bool LaunchSpeakerCalibrator()
        { 
            return (MalProductID == MalcolmProductID.Mercury); 
        }

        public static bool SupportSBGamingPage()
        { 
            // Apollo28 only, the one host-based product without its own mini-view logo.
            return (MalProductID == MalcolmProductID.Apollo28); 
        }

        public static bool AllowImportExportProfile()
        { 
            // Host-based products are the only ones that cannot import or export profiles.
            return !(VarHostBasedProduct); 
        }

        public static bool SupportAppProfile()
        {
            // False for Uoke, for any generation 2 product (flag from SetApplicationVariables),
            // and for GSeries through SupportHybridProfile, so hybrid profiles and app profiles
            // never coexist.
            return !(MalProductID == MalcolmProductID.Uoke || VarUIGeneration2 || SupportHybridProfile());
        }

        /// <summary>
        /// Overload keyed on the hardware ID rather than the product; the UMic device is the only
        /// ID that returns false.
        /// </summary>
        public static bool SupportAppProfile(string AHardwareID)
        {
            return !(AHardwareID == MalHWIDUMic);
        }

        public static bool SupportHybridProfile()                                       
        { 
            // GSeries alone; it also drives ShowSBXButton and removes app profiles in
            // SupportAppProfile.
            return (MalProductID == MalcolmProductID.GSeries); 
        }

        public static bool ShowSBXButton()
        {
            return (MalProductID == MalcolmProductID.GSeries);
        }

        public static bool SupportAppProfileSync(string AHardwareID)
        { 
            return (AHardwareID == MalHWIDU1 || AHardwareID == MalHWIDU3C); 
        }

        public static bool CheckMicTestTurnOffSBX()
        { 
            // Keyed on the product, whereas CheckMicTestTurnOffAEC below is keyed on the hardware
            // ID.
            return (MalProductID == MalcolmProductID.Zeta); 
        }

        public static bool CheckMicTestTurnOffAEC(string AHardwareID)
        { 
            // Matches two Zeta-family hardware IDs; the Zeta wireless ID is not included.
            return (AHardwareID == MalHWIDZetaUSB || AHardwareID == MalHWIDZetaWirelessLite); 
        }

        public static bool ShowActiveModeLabel()
        { 
            return (MalProductID == MalcolmProductID.Uoke); 
        }

        public static Style GetProductModeButtonStyle()
        {
            // Only Uoke has a mode button style; every other product gets null, so callers must
            // check before applying it.
            switch (MalProductID)
            {
                case MalcolmProductID.Uoke:
                    {
                        return MalcolmUtil.GetResourceStyle("ModeBigButtonStyle");
                    }
            }

            return null;
        }

        /// <summary>
        /// Two-level lookup: the product chooses the branch and, for U2, ESeries, RSeries and
        /// GSeries, the hardware ID picks the image. ESeries with the U3B ID returns
        /// ImageProductE3, while ESeries with the U1 ID matches no inner case and returns null.
        /// Uoke, Mars, C4 and U1 ignore the ID. The ID is logged first through Util.PrintDebug.
        /// </summary>
        public static ImageSource GetProductLogo(string AHardwareID)
        {
            Util.PrintDebug("Product Logo: " + AHardwareID);
            switch (MalProductID)
            {
                case MalcolmProductID.U2:
                    {
                        switch (AHardwareID)
                        {
                            case MalHWIDU2:         { return MalcolmUtil.GetResourceImageBrush("ImageProductU2"); }
                        }
                        // This break leaves the outer switch and reaches the final return null.
                        break;
                    }
                case MalcolmProductID.Uoke:         { return MalcolmUtil.GetResourceImageBrush("ImageProductUoke"); }
                case MalcolmProductID.Mars:         { return MalcolmUtil.GetResourceImageBrush("ImageProductMars"); }
                case MalcolmProductID.ESeries:
                    {
                        switch (AHardwareID)
                        {
                            case MalHWIDU3A:        { return MalcolmUtil.GetResourceImageBrush("ImageProductE1"); }
                            case MalHWIDU3B:        { return MalcolmUtil.GetResourceImageBrush("ImageProductE3"); }
                            case MalHWIDU3C:        { return MalcolmUtil.GetResourceImageBrush("ImageProductE5"); }
                        }
                        break;
                    }
                case MalcolmProductID.RSeries:
                    {

                        switch (AHardwareID)
                        {
                            case MalHWIDUMic:       { return MalcolmUtil.GetResourceImageBrush("ImageProductR1"); }
                        }
                        break;
                    }
                case MalcolmProductID.GSeries:
                    {
                        switch (AHardwareID)
                        {
                            case MalHWIDG5:        { return MalcolmUtil.GetResourceImageBrush("ImageProductG5"); }
                        }
                        break;
                    }
                case MalcolmProductID.C4:           { return MalcolmUtil.GetResourceImageBrush("ImageProductC4"); }
                case MalcolmProductID.U1:           { return MalcolmUtil.GetResourceImageBrush("ImageProductU1"); }
                case MalcolmProductID.ZxRi:         { return null; }
                default:                            { return null; }
            }
            return null;
        }

        /// <summary>
        /// Ace, SBX50, Vortex and Trumpet each get a fixed image whatever the hardware ID. All
        /// other products look up the ID in a table of nine SW and Zeta-family entries and get null
        /// for anything else.
        /// </summary>
        public static ImageSource GetDeviceLogo(string AHardwareID)
        {
            Util.PrintDebug("Device Logo: " + AHardwareID);
            Util.PrintDebug("MalProductID: " + MalProductID);
            if (MalProductID == MalcolmProductID.Ace)
            {
                return MalcolmUtil.GetResourceImageBrush("ImageProductAce");
            }
            else if (MalProductID == MalcolmProductID.SBX50)
            {
                return MalcolmUtil.GetResourceImageBrush("ImageProductSBX50");
            }
            else if (MalProductID == MalcolmProductID.Vortex)
            {
                return MalcolmUtil.GetResourceImageBrush("ImageProductVortex");
            }
            else if (MalProductID == MalcolmProductID.Trumpet)
            {
                return MalcolmUtil.GetResourceImageBrush("ImageProductTrumpet");
            }
            else
            {
                //UG2 Software Set
                switch (AHardwareID)
                {
                    case MalHWIDSW20:           { return MalcolmUtil.GetResourceImageBrush("ImageProductSW20"); }
                    case MalHWIDSW10:           { return MalcolmUtil.GetResourceImageBrush("ImageProductSW10"); }
                    case MalHWIDSW8:            { return MalcolmUtil.GetResourceImageBrush("ImageProductSW8"); }
                    case MalHWIDSW15:           { return MalcolmUtil.GetResourceImageBrush("ImageProductSW15"); }
                    case MalHWIDSW12:           { return MalcolmUtil.GetResourceImageBrush("ImageProductSW12"); }
                    case MalHWIDZetaUSB:        { return MalcolmUtil.GetResourceImageBrush("ImageProductZetaUSB"); }
                    case MalHWIDZetaWirelessLite:{ return MalcolmUtil.GetResourceImageBrush("ImageProductZetaWirelessLite"); }
                    case MalHWIDZetaWireless:   { return MalcolmUtil.GetResourceImageBrush("ImageProductZetaWireless"); }
                    case MalHWIDSilverbolt:     { return MalcolmUtil.GetResourceImageBrush("ImageProductSilverbolt"); }
                }
            }
            return null;
        }

        public static ImageSource GetDeviceImageSource(string AHardwareID)
        {
            // Ignores the product and maps eleven hardware IDs to images; unknown IDs and null
            // match no case and yield null.
            switch (AHardwareID)
            {
                case MalHWIDSW20:           { return MalcolmUtil.GetResourceImageBrush("ImageSW20"); }
                case MalHWIDSW10:           { return MalcolmUtil.GetResourceImageBrush("ImageSW10"); }
                case MalHWIDSW8:            { return MalcolmUtil.GetResourceImageBrush("ImageSW8"); }
                case MalHWIDSW15:           { return MalcolmUtil.GetResourceImageBrush("ImageSW15"); }
                case MalHWIDSW12:           { return MalcolmUtil.GetResourceImageBrush("ImageSW12"); }
                case MalHWIDSilverbolt:     { return MalcolmUtil.GetResourceImageBrush("ImageSilverbolt"); }
                case MalHWIDZetaWireless:   { return MalcolmUtil.GetResourceImageBrush("ImageZetaWireless"); }
                case MalHWIDZetaWirelessLite:{ return MalcolmUtil.GetResourceImageBrush("ImageZetaWirelessLite"); }
                case MalHWIDZetaUSB:        { return MalcolmUtil.GetResourceImageBrush("ImageZetaUSB"); }
                case MalHWIDVortex:         { return MalcolmUtil.GetResourceImageBrush("ImageVortex"); }
                case MalHWIDTrumpet:        { return MalcolmUtil.GetResourceImageBrush("ImageTrumpet"); }
            }
            return null;
        }

        public static string GetSoundCoreCLSID()
        {
            // Non-empty only for the driverless-mode products (ESeries, GSeries, U1, Zeta); every
            // other product gets an empty string.
            if (SupportDriverlessMode())
                return "{495E4C24-85ED-4f19-885E-C2D01D7EA26C}";
            return ""; 
        }

        public static bool ShowSpeakerHeadphoneToggleOnMainWindow()
        {
            return (MalProductID == MalcolmProductID.U1 || MalProductID == MalcolmProductID.ZxRi);
        }

        public static bool AlwaysShowSpeakerSize()
        {
            // This and the U1-only queries below go through GetMalcolmProductID, which returns the
            // same field the other methods read directly.
            if (GetMalcolmProductID() == MalcolmProductID.U1)
            {
                return true;
            }
            return false;
        }

        public static bool AlwaysShowOptionalSpeakers()
        {
            if (GetMalcolmProductID() == MalcolmProductID.U1)
            {
                return true;
            }
            return false;
        }

        public static bool SupportDesktopShortcut()
        {
            if (GetMalcolmProductID() == MalcolmProductID.U1)
            {
                return true;
            }
            return false;
        }

        public static string GetShortcutIconFilename()
        {
            if (GetMalcolmProductID() == MalcolmProductID.U1)
            {
                // A bare file name; every other product gets an empty string.
                return "X7Profile.ico";
            }
            return "";
        }

        public static bool IsUseSetupWizard()
        {
            if (GetMalcolmProductID() == MalcolmProductID.U1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both ref arguments are always overwritten. It is keyed on CurrentAppGUID, so before a
        /// successful LoadProductInfo it takes the last branch. That fallback still sets the vendor
        /// constant but reports product 0.
        /// </summary>
        public static void GetSupportedBluetoothConnectedDevice(ref uint AVendorID, ref uint AProductID)
        {
            if (CurrentAppGUID == MalAppGUIDU1)
            {
                AVendorID = VID_CREATIVE;
                AProductID = PID_U1;
            }
            else if (CurrentAppGUID == MalAppGUIDESeries)
            {
                AVendorID = VID_CREATIVE;
                AProductID = PID_U3CR;
            }
            else if (CurrentAppGUID == MalAppGUIDGSeries)
            {
                AVendorID = VID_CREATIVE;
                AProductID = PID_G5;
            }
            else if (CurrentAppGUID == MalAppGUIDZeta)
            {
                AVendorID = VID_CREATIVE;
                AProductID = PID_ZetaWirelessLite;
            }
            else
            {
                AVendorID = VID_CREATIVE;
                AProductID = 0;
            }
        }

        //===================================
        // Private 
        //===================================
        private static string GetAppID()
        {
            // Covers each product LoadProductInfo can set. The default branch returns the Malcolm
            // string, and MalAppIDMORB holds the same text, so MORB and Malcolm share one
            // App.AppID and one data folder.
            switch (MalProductID)
            {
                case MalcolmProductID.MORB:         { return MalAppIDMORB; }
                case MalcolmProductID.Saturn:       { return MalAppIDSaturn; }
                case MalcolmProductID.SaturnSBX:    { return MalAppIDSaturnSBX; }
                case MalcolmProductID.Mercury:      { return MalAppIDMercury; }
                case MalcolmProductID.SBReconi:     { return MalAppIDSBReconi; }
                case MalcolmProductID.SBReconiSBX:  { return MalAppIDSBReconiSBX; }
                case MalcolmProductID.Mars:         { return MalAppIDMars; }
                case MalcolmProductID.ZxRi:         { return MalAppIDZxRi; }
                case MalcolmProductID.Ironman:      { return MalAppIDIronman; }
                case MalcolmProductID.IronmanSBX:   { return MalAppIDIronmanSBX; }
                case MalcolmProductID.SW20:         { return MalAppIDSW20; }
                case MalcolmProductID.Zeta:         { return MalAppIDZeta; }
                case MalcolmProductID.U2:           { return MalAppIDU2; }
                case MalcolmProductID.Uoke:         { return MalAppIDUoke; }
                case MalcolmProductID.C4:           { return MalAppIDC4; }
                case MalcolmProductID.ESeries:      { return MalAppIDESeries; }
                case MalcolmProductID.RSeries:      { return MalAppIDRSeries; }
                case MalcolmProductID.GSeries:      { return MalAppIDGSeries; }
                case MalcolmProductID.Ace:          { return MalAppIDAce; }
                case MalcolmProductID.U1:           { return MalAppIDU1; }
                case MalcolmProductID.SBX50:        { return MalAppIDSBX50; }
                case MalcolmProductID.Vortex:       { return MalAppIDVortex; }
                case MalcolmProductID.Trumpet:      { return MalAppIDTrumpet; }
                case MalcolmProductID.Apollo8:      { return MalAppIDApollo8; }
                case MalcolmProductID.Apollo18:     { return MalAppIDApollo18; }
                case MalcolmProductID.Apollo28:     { return MalAppIDApollo28; }
                default:                            { return MalAppIDMalcolm; }
            }
        }

        /// <summary>
        /// Called only from LoadProductInfo, after MalProductID is set. Each product maps to one
        /// CTSSF_ value and Malcolm to CTSSF_All. The mask is reset first, so a reload never keeps
        /// bits from an earlier product.
        /// </summary>
        private static void SetSupportedSoftwareFlag()
        {
            SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None;
            switch (GetMalcolmProductID())
            {
                case MalcolmProductID.SBReconi:     { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DiControlPanel; break; }
                case MalcolmProductID.SBReconiSBX:  { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DiSBXControlPanel; break; }
                case MalcolmProductID.Saturn:       { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DPCIeControlPanel; break; }
                case MalcolmProductID.SaturnSBX:    { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DPCIeSBXControlPanel; break; }
                case MalcolmProductID.Mercury:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBZSeriesControlPanel; break; }
                case MalcolmProductID.Mars:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBAudigyFXControlPanel; break; }
                case MalcolmProductID.MORB:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBMORBControlPanel; break; }
                case MalcolmProductID.Ironman:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DControlPanel; break; }
                case MalcolmProductID.IronmanSBX:   { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DSBXControlPanel; break; }
                case MalcolmProductID.SW20:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBAxxControlPanel; break; }
                case MalcolmProductID.Zeta:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBZetaSeriesControlPanel; break; }
                case MalcolmProductID.U2:           { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBU2ControlPanel; break; }
                case MalcolmProductID.Uoke:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBUoKeControlPanel; break; }
                case MalcolmProductID.C4:           { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBC4ControlPanel; break; }
                case MalcolmProductID.ESeries:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBESeriesControlPanel; break; }
                case MalcolmProductID.RSeries:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRSeriesControlPanel; break; }
                case MalcolmProductID.GSeries:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBG5ControlPanel; break; }
                case MalcolmProductID.Ace:          { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBACESeriesControlPanel; break; }
                case MalcolmProductID.U1:           { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBX7ControlPanel; break; }
                case MalcolmProductID.SBX50:        { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBX50ControlPanel; break; }
                case MalcolmProductID.Vortex:       { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBVortexControlPanel; break; }
                case MalcolmProductID.ZxRi:         { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBZxRiControlPanel; break; }
                case MalcolmProductID.Trumpet:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBOutlierControlPanel; break; }
                case MalcolmProductID.Apollo28:     { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBXFiMB3ControlPanel; break; }
                case MalcolmProductID.Apollo18:     { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_THXTruStudioProControlPanel; break; }
                case MalcolmProductID.Apollo8:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_THXTruStudioControlPanel; break; }
                case MalcolmProductID.Malcolm:      { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_All; break; }
                default:                            { SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None; break; }
            }
            // add the MORB card flag when requested
            if (MalcolmUtil.AddMalcolmMORBCard())
                SupportedSoftwareFlag |= CTGetPdtLibrary.CTSSF_SBMORBControlPanel;
        }
    }
}
