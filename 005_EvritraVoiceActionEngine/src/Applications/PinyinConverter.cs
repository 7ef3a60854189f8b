using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Evritra.Voice.ActionEngine.Applications
{
    /// <summary>
    /// Spells Chinese text in pinyin, one syllable a character and without tones, so that a spoken
    /// app name can be matched against installed app names ("微信" gives "weixin"). Characters the
    /// table does not hold, such as Latin letters and digits, are kept as they are. The table
    /// (PinyinTable.txt, embedded) covers the GB2312 characters.
    /// </summary>
    internal static class PinyinConverter
    {
        private static readonly Lazy<Dictionary<char, string>> Table = new Lazy<Dictionary<char, string>>(LoadTable);

        public static string GetPinyin(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = new StringBuilder(text.Length * 3);
            foreach (char c in text)
            {
                if (Table.Value.TryGetValue(c, out string syllable))
                {
                    result.Append(syllable);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        private static Dictionary<char, string> LoadTable()
        {
            var table = new Dictionary<char, string>();
            using (Stream stream = typeof(PinyinConverter).Assembly.GetManifestResourceStream("Evritra.Voice.ActionEngine.Applications.PinyinTable.txt"))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("#") || line.IndexOf(' ') < 0)
                    {
                        continue;
                    }
                    int space = line.IndexOf(' ');
                    string syllable = line.Substring(0, space);
                    for (int i = space + 1; i < line.Length; i++)
                    {
                        table[line[i]] = syllable;
                    }
                }
            }
            return table;
        }
    }
}
