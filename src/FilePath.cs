/*
 * Builds resource paths for the upgrade parameters, each map's parameters and per-map dialogs. For
 * example, Map(3) gives "Parameters/maps/map_3" and MapDialog(3, 2) gives "Dialogs/map_3_2".
 */
using UnityEngine;

public class FilePath
{
    public string UpgradeParameter = "Parameters/upgrade_parameter";

    string map = "Parameters/maps/map_";
    string mapDialog = "Dialogs/map_";

    public string Map(int mapId)
    {
        return map + mapId.ToString();
    }

    public string MapDialog(int mapId, int dialogId)
    {
        return mapDialog + mapId.ToString() + "_" + dialogId.ToString();
    }
}
