/*
 * Gives the app's store links: Rate opens this game's store page and MoreGame searches the
 * developer's games. Each getter builds its market URI again on every read.
 */
using UnityEngine;

public class Link
{
    public string FacebookId = "YOUR_FACEBOOK_APP_ID";

    public string Rate
    {
        get
        {
            string link = string.Empty;
            {
                link = "market://details?id=com.example.towerdefense";
            }
            return link;
        }
    }

    public string MoreGame
    {
        get
        {
            string link = string.Empty;
            {
                link = "market://search?q=Example+Studio";
            }
            return link;
        }
    }
}
