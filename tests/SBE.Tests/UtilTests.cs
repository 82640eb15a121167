/*
 * Checks helpers in Util: reading a key from an INI file, splitting a run-at-startup command line,
 * making a new file name in a folder, and turning NUL-terminated device name buffers into strings.
 */
using System;
using System.IO;
using System.Text;
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    public class UtilTests
    {
        [Fact]
        public void IniValueIsReadFromItsOwnSectionLikeGetPrivateProfileString()
        {
            string file = Path.GetTempFileName();
            // Section and key match without regard to case. Spaces around key and value are
            // trimmed and quotes are stripped. An empty value gives "" and not the default. A
            // missing key or a deleted file gives the default.
            File.WriteAllText(file, "[General]\nSoftwareID=general\n\n[settings]\n  softwareid = \"Malcolm Audio\"  \nEmpty=\n");

            Assert.Equal("Malcolm Audio", Util.GetIniFileString(file, "Settings", "SoftwareID", "none"));
            Assert.Equal("general", Util.GetIniFileString(file, "General", "SoftwareID", "none"));
            Assert.Equal("", Util.GetIniFileString(file, "Settings", "Empty", "none"));
            Assert.Equal("none", Util.GetIniFileString(file, "Settings", "DefaultProfile", "none"));
            File.Delete(file);
            Assert.Equal("none", Util.GetIniFileString(file, "Settings", "SoftwareID", "none"));
        }

        [Fact]
        public void RunAtStartupCommandLineSplitsIntoProgramAndSwitches()
        {
            // Quotes keep a path with spaces together, runs of spaces or tabs separate arguments,
            // "" gives an empty argument, and blank input gives no arguments.
            Assert.Equal(new[] { @"C:\Program Files\Creative\SBE.exe", "/r" }, Util.ParseCmdlineStr("\"C:\\Program Files\\Creative\\SBE.exe\"   /r"));
            Assert.Equal(new[] { @"C:\SBE.exe", "/r", "" }, Util.ParseCmdlineStr("C:\\SBE.exe\t/r \"\""));
            Assert.Empty(Util.ParseCmdlineStr("  "));
        }

        [Fact]
        public void SavedProfileGetsANewFileOfItsTypeInTheFolder()
        {
            string folder = Path.GetTempPath();

            string name = Util.GetSaveGuidFullName(folder, ".xml");

            // The name lies directly in the folder. It is not created yet, and a second call gives
            // a different name.
            Assert.Equal(Path.Combine(folder, Path.GetFileName(name)), name);
            Assert.Equal(".xml", Path.GetExtension(name));
            Assert.False(File.Exists(name));
            Assert.NotEqual(name, Util.GetSaveGuidFullName(folder, ".xml"));
        }

        [Fact]
        public void DeviceNamesEndAtTheFirstNul()
        {
            ushort[] chars = Array.ConvertAll("Mic 1\0ab".ToCharArray(), c => (ushort)c);
            byte[] bytes = new byte[64];
            // UTF-16 bytes in a zero-padded 64-byte buffer. "Büro" must survive and the text after
            // the NUL must be cut off.
            Encoding.Unicode.GetBytes("Büro\0Old name").CopyTo(bytes, 0);

            Assert.Equal("Mic 1", Util.ConvertToString(chars));
            Assert.Equal("Büro", Util.ConvertToUnicodeString(bytes));
            // Without any NUL the whole array is converted.
            Assert.Equal("Full", Util.ConvertToString(Array.ConvertAll("Full".ToCharArray(), c => (ushort)c)));
        }
    }
}
