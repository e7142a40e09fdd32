// Stand-in for UnityEngine.SceneManagement: a scene is the group of root objects made while it was the active scene
// (DontDestroyOnLoad objects leave it). The host's own objects are in the first scene; the SS scene manager stand-in makes
// a scene for each of its scenes and unloads it with that scene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Host.objects.Where(go => !go.destroyed && !go.prefab && !go.dontDestroyOnLoad && go.transform.parent == null
                && go.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        static int last;
        internal static Scene active;

        public static Scene CreateScene(string sceneName) => new Scene { handle = ++last, name = sceneName };

        public static Scene GetActiveScene() => active;

        public static bool SetActiveScene(Scene scene)
        {
            active = scene;
            return true;
        }
    }
}
