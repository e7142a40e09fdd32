using UnityEngine;

namespace Unit
{
    /// <summary>
    /// A unit told by its range relay when enemies come into and leave its sight.
    /// </summary>
    public interface HasRangeUnit
    {
        void OnDetectEnemyInRange(BaseUnit enemy);
        void OnEnemyGetOutRange(BaseUnit enemy);
    }

    /// <summary>
    /// A unit told by its AllyRange relay when allies come into and leave its area.
    /// </summary>
    public interface HasAllyRangeUnit
    {
        void OnDetectAllyInRange(BaseUnit ally);
        void OnAllyGetOutRange(BaseUnit ally);
    }

    /// <summary>
    /// A tower whose units go to a rally point the player picks on the map.
    /// </summary>
    public interface HasUnitTower
    {
        void HandleOnRallyDone(Vector3 point, bool isSuccess);
        void HandleOnRallyCancel();
    }

    /// <summary>
    /// Marks a unit an enemy may stop and fight.
    /// </summary>
    public interface AttackableTarget
    {
    }

    public enum StateUnit
    {
        NONE,
        IDLE,
        MOVE,
        ATTACK,
        RALLY,
        DIE,
        JUMP,
        SKILL
    }

    public enum MoveType
    {
        NORMAL,
        FLY
    }
}
