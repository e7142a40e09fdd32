namespace Rune
{
    /// <summary>
    /// The rune actions; the first ones are also the indexes of the rune panels and of the menu buttons.
    /// </summary>
    public enum RuneCallbackType
    {
        Menu,
        Compose,
        Enhance,
        Sell,
        Equip,
        UnEquip,
        Exit,
        ComposeComplete,
        EnhanceComplete
    }
}
