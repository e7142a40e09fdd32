using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Reads a data table: comma-separated UTF-8 text, a header line and then one row per line (blank lines
/// skipped). Each row becomes a new dictionary from header to trimmed cell; every header is present, an
/// empty or missing cell as "".
/// </summary>
public static class CSVReader
{
    static readonly Regex decimalPoint = new Regex(@"(?<=\d)\.(?=\d)");

    /// <summary>
    /// No table gives no rows. Decimals in the tables use '.'; they are handed on with the current
    /// culture's decimal separator, since the readers parse them with the current culture.
    /// </summary>
    public static List<Dictionary<string, string>> Read(TextAsset data)
    {
        var list = new List<Dictionary<string, string>>();
        if (data == null)
        {
            return list;
        }
        string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        string[] lines = data.text.Split('\n');
        string[] header = null;
        foreach (string line in lines)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] cells = line.Split(',');
            if (header == null)
            {
                header = cells;
                for (int i = 0; i < header.Length; i++)
                {
                    header[i] = header[i].Trim();
                }
                continue;
            }
            var row = new Dictionary<string, string>();
            for (int i = 0; i < header.Length; i++)
            {
                string cell = i < cells.Length ? cells[i].Trim() : string.Empty;
                if (separator != ".")
                {
                    cell = decimalPoint.Replace(cell, separator);
                }
                row[header[i]] = cell;
            }
            list.Add(row);
        }
        return list;
    }
}
