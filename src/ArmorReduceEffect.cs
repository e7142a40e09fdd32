/*
 * Lowers a unit's armor and resistance by armorReduce per stack, up to five stacks. A later effect
 * with the same id is absorbed here as an extra stack, and Expire restores the total taken.
 */
using Unit;
using UnityEngine;

public class ArmorReduceEffect : DynamicEffect
{
    private int stack;
    private float armorReduce;

    public void Init(BaseUnit target, float armorReduce)
    {
        stack = 0;
        this.target = target;
        this.armorReduce = armorReduce;
        base.Init();

        if (isAcceptable)
        {
            AddStack();
        }
    }
    
    public override void Expire()
    {
        // Restores armorReduce times stack. For example, armorReduce 2 with three stacks raises
        // both stats by 6.
        target.armor += armorReduce * stack;
        target.resistance += armorReduce * stack;
        base.Expire();
    }

    protected override void HandleOnNewEffectAdded(DynamicEffect e)
    {
        if (e.isAcceptable && isStackable)
        {
            if (e.id == id)
            {
                // The newcomer is flagged unacceptable so it does not apply its own reduction;
                // this effect counts it instead. Once stack is 5 the newcomer is still rejected,
                // so the cap holds.
                e.isAcceptable = false;
                if (stack < 5)
                {
                    AddStack();
                }
            }
        }
    }
    
    private void AddStack()
    {
        stack++;
        target.armor -= armorReduce;
        target.resistance -= armorReduce;
    }
}
