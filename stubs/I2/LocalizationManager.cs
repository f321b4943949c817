// Stand-in for I2 Localization: not rebuilt; looks terms up in data/Terms.csv (English) beside the running assembly.
namespace I2.Loc
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        /// <summary>The term's English text, null for an unknown term.</summary>
        public static string GetTermTranslation(string Term)
        {
            if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "data", "Terms.csv"));
            return Term != null && terms.TryGetValue(Term, out string text) ? text : null;
        }

        // "Key,English" header, then one "term,text" per line; text may be quoted ("" inside quotes is a quote).
        static Dictionary<string, string> Load(string file)
        {
            var d = new Dictionary<string, string>();
            if (!File.Exists(file)) { UnityEngine.Debug.LogError("Terms file missing: " + file); return d; }
            string[] lines = File.ReadAllLines(file);
            for (int i = 1; i < lines.Length; i++)
            {
                int comma = lines[i].IndexOf(',');
                if (comma <= 0) continue;
                string text = lines[i].Substring(comma + 1);
                if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
                    text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
                d[lines[i].Substring(0, comma).Trim()] = text;
            }
            return d;
        }
    }
}
