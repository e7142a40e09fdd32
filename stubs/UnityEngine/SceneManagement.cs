// Stand-in for UnityEngine.SceneManagement. The game's scripts only import the namespace (their screens are switched by
// the SS scene manager stand-in), so it holds nothing but the class.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
