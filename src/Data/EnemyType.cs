namespace Data
{
    /// <summary>
    /// Difficulty of the enemy table a battle uses.
    /// </summary>
    public enum EnemyType
    {
        Normal,
        Hard
    }
}
