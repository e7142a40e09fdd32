/*
 * Jarvan replaces the hero's per-frame update with a timed leap while in the JUMP state, and runs
 * the base update unchanged in every other state. Jump cancels combat, locks control and
 * attacking, stores the destination and a unit direction, and computes a speed. Update then moves
 * the hero along that direction while the move-tagged animation plays. When the total time runs
 * out, it snaps the hero to the destination and returns it to idle.
 */
using UnityEngine;
using Unit;
using Skill;
using DG.Tweening;

public class Jarvan : BaseHero
{
    private float moveSpeedSkill;
    private float timeMoveSkill;

    public override void Start()
    {
        base.Start();
        // Jump overwrites this speed before any leap, so the starting value only matters until the
        // first Jump.
        moveSpeedSkill = moveSpeed;
    }

    public override void Update()
    {
        if (myState == StateUnit.JUMP)
        {
            if (timeMoveCurrent > 0)
            {
                timeMoveCurrent -= Time.deltaTime;

                // Movement waits for the animator to report a move-tagged state; until then the
                // state info is re-read every frame.
                if (infoAnim.tagHash.Equals(ConstantAnim.MOVE_TAG_HASH))
                {
                    if (timeMoveSkill >= 0)
                    {
                        timeMoveSkill -= Time.deltaTime;
                        myTransform.position += direction * Time.deltaTime * moveSpeedSkill;
                        Vector3 pos = myTransform.position;
                        // Depth follows height, z = y / 10, so a position with y = 3 gets z = 0.3.
                        pos.z = pos.y / 10;
                        myTransform.position = pos;
                    }
                }
                else
                {
                    infoAnim = myAnim.GetCurrentAnimatorStateInfo(0);
                }
            }
            else
            {
                if (!canControl)
                {
                    canControl = true;
                }
                myState = StateUnit.IDLE;
                canAttack = true;
                // Snapping to nextPoint removes any gap left by frame-sized steps or by the
                // shortened travel window.
                myTransform.position = nextPoint;
                SetPreviousPosition(myTransform.position);
                agent.Stop();
            }
        }
        else
        {
            base.Update();
        }
    }

    public override void Jump(Vector3 position, float time, float gravityScale)
    {

        if (isDead)
        {
            return;
        }

        OnCancelCombat();
        timeMoveCurrent = time;
        // Travel lasts about two thirds of the leap, minus 0.05 s: time 1.5 gives 0.6666667 * 1.5
        // - 0.05 = 0.95 s of movement inside 1.5 s in the JUMP state.
        timeMoveSkill = 0.6666667f * time - 0.05f;
        canControl = false;
        canAttack = false;
        myState = StateUnit.JUMP;
        direction = (position - myTransform.position);
        // Speed is distance over the travel window, so 3.8 units over 0.95 s gives 4 units/s. The
        // length is read before the direction is normalized.
        moveSpeedSkill = direction.magnitude / timeMoveSkill;
        direction = direction.normalized;
        nextPoint = position;
        SetMoveType(position);
    }
}
