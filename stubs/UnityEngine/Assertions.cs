// Stand-in for UnityEngine.Assertions. The game's scripts only import the namespace, so it holds nothing but the class.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
