using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads a comma-separated table from Resources. The first line names the columns and each later
/// non-empty line becomes one row, column name to value; a value is an int where it parses as one,
/// else a float, else the string without surrounding quotes.
/// </summary>
public class CSVReader
{
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(file);

        string[] lines = data.text.Replace("\r", "").Split('\n');
        string[] header = lines[0].Split(',');
        for (int j = 0; j < header.Length; j++)
        {
            header[j] = header[j].Trim();
        }

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "")
            {
                continue;
            }

            string[] values = lines[i].Split(',');
            Dictionary<string, object> entry = new Dictionary<string, object>();

            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j].Trim().Trim('"');
                int intValue;
                float floatValue;

                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                {
                    entry[header[j]] = intValue;
                }
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                {
                    entry[header[j]] = floatValue;
                }
                else
                {
                    entry[header[j]] = value;
                }
            }
            list.Add(entry);
        }
        return list;
    }
}
