/*
 * Defines a serializable key/value pair and static tournament numbers; TournamentScene wraps
 * season numbers into 1..NumberPerGrandSeason.
 */
using UnityEngine;

namespace Tournament
{
    [System.Serializable]
    public class ParamData
    {
        public string key;
        public string value;
    }

    public class TournamentConstant
    {
        public static int StartSeasonID = 0;
        public static int NumberPerGrandSeason = 4;
        public static int StartGrandSeasonID = 1000000;
    }
}
