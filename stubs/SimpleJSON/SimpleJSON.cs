// Stand-in for SimpleJSON: src only imports the namespace (its JSON goes through Newtonsoft.Json),
// so this file only makes the namespace exist.
namespace SimpleJSON
{
    internal static class NamespaceAnchor
    {
    }
}
