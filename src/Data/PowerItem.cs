/*
 * Declares a serializable item type that adds nothing to BaseItem.
 */
namespace Data
{
    [System.Serializable]
    public class PowerItem : BaseItem { }
}
