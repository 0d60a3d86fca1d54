// Stand-in for I2 Localization's LocalizationManager: terms come from Resources/Localization.csv next to the game (Key,Language1,Language2,...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly string DataPath = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;

        static void Load()
        {
            if (languages != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            if (!File.Exists(DataPath)) { Debug.LogWarning("Localization data not found: " + DataPath); return; }
            var lines = File.ReadAllLines(DataPath, Encoding.UTF8);
            if (lines.Length > 0) languages.AddRange(SplitCsv(lines[0]).Skip(1));
            for (int i = 1; i < lines.Length; i++)
            {
                var cells = SplitCsv(lines[i]);
                if (cells.Count > 1 && cells[0].Length > 0) terms[cells[0]] = cells.GetRange(1, cells.Count - 1).ToArray();
            }
            // As I2 does at startup: the language saved under "I2 Language", else the first one.
            string saved = PlayerPrefs.GetString("I2 Language", "");
            current = HasLanguage(saved) ? languages.Find(l => l.Equals(saved, StringComparison.OrdinalIgnoreCase)) : languages.Count > 0 ? languages[0] : "";
        }

        // A new start reads the saved language again, as I2 does when the app opens.
        internal static void Reset() => languages = null;

        static List<string> SplitCsv(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { cells.Add(cell.ToString()); cell.Clear(); }
                else cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells;
        }

        public static string CurrentLanguage
        {
            get { Load(); return current; }
            // Setting a language here never stores it under "I2 Language", so after Reset the
            // saved or first language comes back; I2 itself remembers the chosen language there.
            set { Load(); if (HasLanguage(value)) current = languages.Find(l => l.Equals(value, StringComparison.OrdinalIgnoreCase)); }
        }

        public static bool HasLanguage(string Language)
        {
            Load();
            return !string.IsNullOrEmpty(Language) && languages.Exists(l => l.Equals(Language, StringComparison.OrdinalIgnoreCase));
        }

        // A missing term (or an empty translation) gives back the term itself.
        public static string GetTranslation(string Term)
        {
            Load();
            int column = languages.IndexOf(current);
            return Term != null && terms.TryGetValue(Term, out var row) && column >= 0 && column < row.Length && row[column].Length > 0 ? row[column] : Term;
        }
    }
}
