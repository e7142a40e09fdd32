using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers named notifications: each observer of a name gets, on its GameObject, the message of that name
/// with the Notification. Badge counts go out as the notification "UpdateBadge".
/// </summary>
public class NotificationCenter : MonoBehaviour
{
    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component sender, string name, Hashtable data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }

    static NotificationCenter defaultCenter;

    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    /// <summary>
    /// Created on first use if the scene has none.
    /// </summary>
    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                CreateDefaultCenter();
            }
            return defaultCenter;
        }
    }

    public static void CreateDefaultCenter()
    {
        defaultCenter = new GameObject("Default Notification Center").AddComponent<NotificationCenter>();
    }

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (observers.TryGetValue(name, out list))
        {
            list.Remove(observer);
        }
    }

    /// <summary>
    /// Observers destroyed since they registered are dropped.
    /// </summary>
    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            return;
        }
        list.RemoveAll(o => o == null);
        var notification = new Notification(sender, name, data);
        foreach (Component observer in list.ToArray())
        {
            observer.SendMessage(name, notification, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Tells the badges of a kind how many things wait there.
    /// </summary>
    public void PostNotificationBadge(BadgeType type, int count)
    {
        PostNotification(this, "UpdateBadge", new Hashtable { { "type", type }, { "count", count } });
    }
}
