// Stand-in for the Logicross point-name helper: steps the number at the end of a name and cleans
// names for file use.
using System.IO;
using System.Linq;

namespace Logicross
{
    public static class NameMaker
    {
        /// <summary>
        /// The name with its trailing number moved by <paramref name="displacement"/>, keeping its
        /// width ("P09" + 1 is "P10"). A name without a trailing number, or a step below 0, leaves
        /// <paramref name="newName"/> as it was and returns false.
        /// </summary>
        public static bool MakeIncrementName(string baseName, int displacement, ref string newName)
        {
            if (string.IsNullOrEmpty(baseName))
            {
                return false;
            }
            int start = baseName.Length;
            while (start > 0 && char.IsDigit(baseName[start - 1]))
            {
                start--;
            }
            string digits = baseName.Substring(start);
            if (digits.Length == 0 || digits.Length > 18)
            {
                return false;
            }
            long number = long.Parse(digits) + displacement;
            if (number < 0)
            {
                return false;
            }
            newName = baseName.Substring(0, start) + number.ToString().PadLeft(digits.Length, '0');
            return true;
        }

        /// <summary>The name with every character not allowed in a file name replaced.</summary>
        public static string ReplaceInvalidChar(string name, char replacement)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string((name ?? "").Select(c => invalid.Contains(c) ? replacement : c).ToArray());
        }
    }
}
