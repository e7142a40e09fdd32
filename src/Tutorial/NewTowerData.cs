using System;

namespace Tutorial
{
    /// <summary>
    /// Data a map event hands to the "NewTowerPopupScene" popup that announces a new tower; it is
    /// filled in on the map prefab.
    /// </summary>
    [Serializable]
    public class NewTowerData
    {
    }
}
