/*
 * Static helpers shared across the app: Win32 imports for window placement, invariant-culture
 * number parsing, conversion of zero-terminated UTF-16 buffers and raw bytes to text, a
 * line-by-line INI reader, a command-line splitter, registry lookups, GUID file naming and a WPF
 * text-overflow check. None of them keeps state between calls. The number parsers, the INI reader
 * and the registry reader catch failures, log them through PrintDebug and return 0 or the given
 * default, so a caller cannot tell a failure from a real 0 or default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace Meltazo
{
    public class Util
    {
        /// <summary>
        /// Sequential layout makes the two ints match the native POINT that ClientToScreen fills in
        /// by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            /// <summary>
            /// Casting truncates toward zero, so a WPF point (12.7, -3.4) becomes (12, -3).
            /// </summary>
            public POINT(Point APoint)
            {
                X = (int)APoint.X;
                Y = (int)APoint.Y;
            }
        }

        /// <summary>
        /// Converts in place a point relative to hWnd's client area into screen coordinates; the
        /// bool reports success.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        public static void PrintDebug(string AMessage)
        {
            Debug.WriteLine(AMessage);
        }

        public static float ConvertStringToFloat(string AValue)
        {
            try
            {
                // Invariant culture means "1.5" parses as 1.5 whatever the user's locale, while
                // "1,5" is rejected because NumberStyles.Float allows no group separators.
                return float.Parse(AValue, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                PrintDebug("ConvertStringToFloat fail: " + AValue);
                // Null input also lands here, since Parse throws on it.
                return 0;
            }
        }

        public static int ConvertStringToInt(string AValue)
        {
            try
            {
                // NumberStyles.Integer allows surrounding blanks and a leading sign but no decimal
                // point, so "7.0" and values beyond the int range both fall through to 0.
                return int.Parse(AValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                PrintDebug("ConvertStringToInt fail: " + AValue);
                return 0;
            }
        }

        // zero-terminated UTF-16 character array of the sound core structures
        public static string ConvertToString(ushort[] AChars)
        {
            StringBuilder Result = new StringBuilder();
            // Stops at the first zero, so { 'A', 'B', 0, 'C' } gives "AB"; an array with no zero
            // is used whole.
            foreach (ushort c in AChars)
            {
                if (c == 0)
                    break;
                Result.Append((char)c);
            }
            return Result.ToString();
        }

        // zero-terminated UTF-16 name in a byte array (preset blobs)
        public static string ConvertToUnicodeString(byte[] AData)
        {
            // Encoding.Unicode is little-endian UTF-16; everything from the first '\0' on is
            // dropped, so an unterminated buffer is returned whole.
            return Encoding.Unicode.GetString(AData).Split('\0')[0];
        }

        // raw bytes as hex (profile effect values)
        public static string ConvertToStringX(byte[] AData)
        {
            // Gives dash-separated uppercase pairs, e.g. { 0x0A, 0xFF } becomes "0A-FF".
            return BitConverter.ToString(AData);
        }

        public static string GetAppExeNameWithoutExt()
        {
            // Uses the executing assembly's location, so a path ending in Tool.exe yields "Tool".
            return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        }

        // what GetPrivateProfileString returns, read from the file itself
        public static string GetIniFileString(string AFileName, string ASection, string AKey, string ADefault)
        {
            try
            {
                // Section starts empty, so keys above any [section] header match only when
                // ASection is empty.
                string Section = "";
                foreach (string ALine in File.ReadAllLines(AFileName))
                {
                    string Line = ALine.Trim();
                    // Pos > 0 below rejects lines without '=' and lines starting with '=', which
                    // have no key.
                    int Pos = Line.IndexOf('=');
                    // Header detection comes first, so a bracketed line counts as a header even if
                    // it contains '='.
                    if (Line.StartsWith("[") && Line.EndsWith("]"))
                        Section = Line.Substring(1, Line.Length - 2).Trim();
                    else if (Pos > 0 && String.Equals(Section, ASection, StringComparison.OrdinalIgnoreCase) &&
                             String.Equals(Line.Substring(0, Pos).Trim(), AKey, StringComparison.OrdinalIgnoreCase))
                    {
                        // The first matching key wins; later duplicates in the same section are
                        // never read.
                        string Value = Line.Substring(Pos + 1).Trim();
                        // One pair of surrounding quotes is removed, so "a b" in quotes yields a
                        // b; Length > 1 leaves a lone quote character as it is.
                        if (Value.Length > 1 && Value.StartsWith("\"") && Value.EndsWith("\""))
                            Value = Value.Substring(1, Value.Length - 2);
                        return Value;
                    }
                }
            }
            catch (Exception e)
            {
                PrintDebug("GetIniFileString fail: " + AFileName + " " + e.Message);
            }
            // Reached when the file, section or key is missing or reading fails.
            return ADefault;
        }

        // split a command line into its arguments, quotes group blanks
        public static string[] ParseCmdlineStr(string ACmdLine)
        {
            List<string> Params = new List<string>();
            StringBuilder Param = new StringBuilder();
            bool bInQuote = false;
            bool bHasParam = false;

            foreach (char c in ACmdLine)
            {
                // A quote toggles quoting, is itself dropped and marks an argument as present, so
                // a pair of quotes alone yields an empty argument and a"b c"d yields the single
                // argument ab cd.
                if (c == '"')
                {
                    bInQuote = !bInQuote;
                    bHasParam = true;
                }
                else if (Char.IsWhiteSpace(c) && !bInQuote)
                {
                    // Runs of blanks add no empty arguments, because bHasParam is already false
                    // after the first blank.
                    if (bHasParam)
                        Params.Add(Param.ToString());
                    Param.Clear();
                    bHasParam = false;
                }
                else
                {
                    Param.Append(c);
                    bHasParam = true;
                }
            }
            // An unclosed quote simply runs to the end of the string, and its text becomes the
            // last argument.
            if (bHasParam)
                Params.Add(Param.ToString());

            return Params.ToArray();
        }

        public static string GetRegistryValue(RegistryKey AHive, string ASubKey, string AName, string ADefault)
        {
            try
            {
                // OpenSubKey returns null for a missing key, which falls through to ADefault; the
                // using block closes the key when done.
                using (RegistryKey Key = AHive.OpenSubKey(ASubKey))
                {
                    // A present key without the value also yields ADefault through GetValue's
                    // default; non-string values are turned into text by Convert.ToString.
                    if (Key != null)
                        return Convert.ToString(Key.GetValue(AName, ADefault));
                }
            }
            catch (Exception e)
            {
                PrintDebug("GetRegistryValue fail: " + ASubKey + "\\" + AName + " " + e.Message);
            }
            return ADefault;
        }

        public static string GetHKLMRegistryKey(string ASubKey, string AName)
        {
            return GetRegistryValue(Registry.LocalMachine, ASubKey, AName, "");
        }

        public static string GetHKLMRegistryAppPathsKey(string AExeName)
        {
            // The empty name reads the key's default value, which in an App Paths entry holds the
            // executable's full path.
            return GetHKLMRegistryKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + AExeName, "");
        }

        // full name of a new GUID-named file in AFolder, neither existing nor black-listed
        public static string GetSaveGuidFullName(string AFolder, string AExtension, string[] ABlackList = null)
        {
            string FileName;
            // Draws new names until one neither exists in AFolder nor appears in ABlackList; the
            // black list is compared with the bare file name, case-sensitively.
            do
            {
                // The 32 lowercase hex digits of a GUID without dashes, with AExtension appended
                // as given, so it must carry its own dot.
                FileName = Guid.NewGuid().ToString().ToLower().Replace("-", "") + AExtension;
            }
            while (File.Exists(Path.Combine(AFolder, FileName)) || (ABlackList != null && Array.IndexOf(ABlackList, FileName) >= 0));

            return Path.Combine(AFolder, FileName);
        }

        public static bool IsTextTrimming(TextBlock ATextBlock)
        {
            // Measures the text as one unconstrained run in the block's font, size, flow direction
            // and DPI scale.
            FormattedText Text = new FormattedText(ATextBlock.Text, CultureInfo.CurrentCulture, ATextBlock.FlowDirection,
                new Typeface(ATextBlock.FontFamily, ATextBlock.FontStyle, ATextBlock.FontWeight, ATextBlock.FontStretch),
                ATextBlock.FontSize, ATextBlock.Foreground, VisualTreeHelper.GetDpi(ATextBlock).PixelsPerDip);

            // Before layout ActualWidth is 0, so any non-empty text reports true at that point.
            return (Text.Width > ATextBlock.ActualWidth);
        }
    }
}
