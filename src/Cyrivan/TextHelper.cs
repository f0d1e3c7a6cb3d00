using System;

namespace Cyrivan
{
    /// <summary>
    /// Splits table text into its parts.
    /// </summary>
    public static class TextHelper
    {
        /// <summary>
        /// The parts between separators, trimmed; empty text gives none.
        /// </summary>
        public static string[] ParseStringArray(string text, char separator)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }
            string[] parts = text.Split(separator);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim();
            }
            return parts;
        }

        public static int[] ParseIntArray(string text, char separator)
        {
            return Array.ConvertAll(ParseStringArray(text, separator), int.Parse);
        }
    }
}
