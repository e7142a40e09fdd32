// Stand-in for I2 Localization (I2.Loc): translations read from the CSV TextAsset "I2Languages" in Resources. Its
// header is "Key" and then one column per language, named "Language [code]" (e.g. "English [en]"); each further row
// is a term and its translations. The first language is the current one until a code is set. A term without a
// translation translates to itself.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> codes;
        static Dictionary<string, List<string>> terms;
        static int language;

        // setting a code no column has keeps the language; codes match in any case
        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return codes[language];
            }
            set
            {
                Load();
                int i = codes.FindIndex(c => string.Equals(c, value, StringComparison.OrdinalIgnoreCase));
                if (i >= 0)
                    language = i;
            }
        }

        public static string GetTranslation(string term)
        {
            Load();
            if (terms.TryGetValue(term, out var row) && language + 1 < row.Count && row[language + 1] != "")
                return row[language + 1];
            return term;
        }

        static void Load()
        {
            if (terms != null)
                return;
            var rows = ParseCsv(Resources.Load<TextAsset>("I2Languages").text);
            codes = new List<string>();
            for (int i = 1; i < rows[0].Count; i++)
            {
                string header = rows[0][i];
                int open = header.IndexOf('[');
                codes.Add(header.Substring(open + 1, header.IndexOf(']') - open - 1));
            }
            terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < rows.Count; i++)
                terms[rows[i][0]] = rows[i];
        }

        // fields split by commas; a quoted field may hold commas, line breaks and doubled quotes
        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else if (c != '\r')
                    field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) => LocalizationManager.GetTranslation(term);
    }
}
