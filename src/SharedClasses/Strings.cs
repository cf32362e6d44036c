using System;
using System.Collections.Generic;

namespace SharedClasses
{
    /// <summary>
    /// The app's UI texts. They are read on first use from the strings file of the app's language,
    /// Content/Strings/&lt;language&gt;.txt: one "Key=Value" per line, "\n" in a value standing for a
    /// line break, lines starting with '#' ignored. English is the one language shipped.
    /// </summary>
    public static class Strings
    {
        #region Fields

        /// <summary>
        /// The two-letter code of the language the texts are in; LoaddedEffects picks the font
        /// group from it ("en" gives the "En" fonts).
        /// </summary>
        private const string Language = "en";

        private static Dictionary<string, string> texts = null;

        #endregion

        #region Properties

        /// <summary>
        /// True when the language separates words with spaces, so text wraps at spaces; false for
        /// languages written without them (Chinese, Japanese, Thai), which wrap at any character.
        /// </summary>
        public static bool IsSplitSpace
        {
            get
            {
                return Language != "zh" && Language != "ja" && Language != "th";
            }
        }

        #endregion

        #region Methods

        public static string GetLngTwoLetter()
        {
            return Language;
        }

        /// <summary>
        /// The text for key. A key the strings file lacks gives the key itself, so a missing text
        /// shows on screen as its name.
        /// </summary>
        public static string GetString(string key)
        {
            if (texts == null)
                texts = Load("Content/Strings/" + Language + ".txt");

            string text;
            if (texts.TryGetValue(key, out text))
                return text;
            return key;
        }

        private static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // ReadAllLines reads the file from the app's assets and drops blank lines.
            foreach (string line in PlatformSpec.ReadAllLines(path))
            {
                if (line.StartsWith("#"))
                    continue;
                // The key ends at the first '=', so a value may itself contain '='.
                int index = line.IndexOf('=');
                if (index < 0)
                    continue;
                result[line.Substring(0, index)] = line.Substring(index + 1).Replace("\\n", "\n");
            }
            return result;
        }

        #endregion
    }
}
