/*
 * Validates names with regular expressions and checks strings against the platform's invalid
 * filename characters.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    class StringUtil
    {
        public static bool IsAlphaNumericWithSpaces(string str)
        {
            // The first character must be an ASCII letter. "Router 1" matches, but "1Router" does
            // not. A null argument makes IsMatch throw ArgumentNullException.
            Regex regex = new Regex("^[a-zA-Z][a-zA-Z0-9\\s-_]*$");
            return regex.IsMatch(str);
        }

        public static bool IsAlphaNumeric(string str)
        {
            // Only ASCII letters and digits are allowed after a leading letter. "Switch01" passes,
            // while "Switch_01" and "Switch 01" fail.
            Regex regex = new Regex("^[a-zA-Z][a-zA-Z0-9]*$");
            return regex.IsMatch(str);
        }

        public static bool ContainsWhiteSpace(string str)
        {
            // Matches any whitespace anywhere in the string, including tabs and line breaks.
            Regex regex = new Regex("\\s");
            return regex.IsMatch(str);
        }
        public static bool ContainsInvalidFilenameChars(string str)
        {
            // Null and empty strings count as free of invalid characters.
            if (string.IsNullOrEmpty(str)) return false;
            // The returned set depends on the operating system the program runs on.
            char[] invalids = Path.GetInvalidFileNameChars();
            foreach (char invalidChar in invalids)
            {
                if (str.Contains(invalidChar.ToString()))
                    return true;
            }
            return false;
        }
    }
}
