// Stand-in for Unity's art components: sprites, textures, materials, renderers, particles, Animator, Animation, Camera
// and the immediate-mode GUI. Nothing is drawn; each keeps the state the game sets and reads, and Camera does its
// screen/world mapping as plain orthographic math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class RuntimeAnimatorController : Object { }

    public static class SortingLayer
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };

        // Each layer name gets its own id, the first time it is asked for.
        public static int NameToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count;
                return id;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class TrailRenderer : Renderer
    {
        // There are no trail points to clear.
        public void Clear() { }
    }

    // Plays on awake, as Unity's default does; a paused system keeps its particles and so stays alive.
    public class ParticleSystem : Component
    {
        bool playing = true;

        public void Play() => playing = true;
        public void Pause() { }
        public bool IsAlive(bool withChildren = true) => playing;
    }

    public struct AnimatorStateInfo
    {
        readonly int hash;
        internal AnimatorStateInfo(int hash) { this.hash = hash; }

        public int tagHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public bool IsTag(string tag) => Animator.StringToHash(tag) == hash;
    }

    // Keeps its parameters and plays no clip (so no animation event fires). Without the controller's state graph, the
    // current state is the one last named by Play or by a trigger (a trigger moves to the state of the same name,
    // whose tag is that name too), so code that waits for e.g. the "move" state sees it after SetTrigger("move").
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [NonSerialized] int state;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // FNV-1a: the same name always gives the same id.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
            {
                h ^= c;
                h *= 16777619;
            }
            return (int)h;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => state = id;
        public void ResetTrigger(string name) { }
        public void ResetTrigger(int id) { }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;

        public void Play(string stateName) => state = StringToHash(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    // The legacy Animation component: there are no clips, so Play plays nothing.
    public class Animation : Behaviour
    {
        public bool Play() => false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in Host.LiveObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        // Screen pixels (origin bottom-left) to the camera's plane: x and y span the orthographic view, z is the distance
        // in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        // Nothing is drawn.
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
