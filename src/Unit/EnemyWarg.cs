namespace Unit
{
    /// <summary>
    /// The wolf a boss summons onto its path; it walks and fights as any melee enemy.
    /// </summary>
    public class EnemyWarg : BaseEnemy
    {
    }
}
