// Stand-in for MasterAudio (DarkTonic.MasterAudio): src only imports the namespace and calls nothing in it,
// so this file only makes the namespace exist.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceAnchor
    {
    }
}
