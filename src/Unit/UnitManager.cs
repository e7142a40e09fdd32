namespace Unit
{
    /// <summary>
    /// Pool ids that scripted events ask for by name.
    /// </summary>
    public class UnitManager
    {
        public enum Effects
        {
            DialogEffect = 78
        }

        public enum Enemies
        {
            MU_TRUONG = 5
        }
    }
}
