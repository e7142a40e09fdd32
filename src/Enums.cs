namespace RPGCaro.Constant
{
    /// <summary>
    /// Index enums of the shop: its tabs (Gems is tab 0) and the sale bundles it shows, as rows of the sale bundle table.
    /// </summary>
    public static class Enums
    {
        public enum Tabs
        {
            Gems,
            Summon,
            Items,
            Sale
        }

        public enum ListSaleBundle
        {
            FastStartPackage,
            Stronger
        }
    }
}
