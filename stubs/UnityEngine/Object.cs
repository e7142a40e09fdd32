// Stand-in for UnityEngine's object model (Object, Component, Behaviour, MonoBehaviour, GameObject, Transform).
// Unity itself is a host that is not rebuilt here: this file only lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public sealed class GameObject : Object
    {
        public Transform transform { get; internal set; }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }
}
