// Stand-in for the "Import Data" key/value sheet script (ImportData, ImportedDataContainer, ImportedDataPoint), with the
// Contains and ToFloatArray the project added. A container is the text asset Resources/Data/import/<id>: a "key,value"
// header, then one "key,value" row per key; an array value lists one number per level joined by '@' ("20@18@15").
// Numbers are in invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ImportData
{
    private static readonly Dictionary<string, ImportedDataContainer> containers = new Dictionary<string, ImportedDataContainer>();

    // Null when there is no such sheet.
    public static ImportedDataContainer GetContainer(string id)
    {
        if (containers.TryGetValue(id, out ImportedDataContainer container))
        {
            return container;
        }
        TextAsset asset = Resources.Load<TextAsset>("Data/import/" + id);
        if (asset == null)
        {
            return null;
        }
        container = new ImportedDataContainer(asset.text);
        containers[id] = container;
        return container;
    }
}

public class ImportedDataContainer
{
    private readonly Dictionary<string, ImportedDataPoint> points = new Dictionary<string, ImportedDataPoint>();

    public ImportedDataContainer(string text)
    {
        string[] lines = text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            int comma = lines[i].IndexOf(',');
            if (comma > 0)
            {
                points[lines[i].Substring(0, comma).Trim()] = new ImportedDataPoint(lines[i].Substring(comma + 1).Trim());
            }
        }
    }

    public bool Contains(string key)
    {
        return points.ContainsKey(key);
    }

    public ImportedDataPoint GetData(string key)
    {
        return points[key];
    }
}

public class ImportedDataPoint
{
    private readonly string value;

    public ImportedDataPoint(string value)
    {
        this.value = value;
    }

    public int ToInt()
    {
        return int.Parse(value, CultureInfo.InvariantCulture);
    }

    public float ToFloat()
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    public float[] ToFloatArray()
    {
        return Array.ConvertAll(value.Split('@'), v => float.Parse(v, CultureInfo.InvariantCulture));
    }
}
