/*
 * Moves units inside the trigger to layer 2, Unity's Ignore Raycast layer, and puts them on the
 * enemy layer when they leave, whatever layer they had before.
 */
using UnityEngine;

namespace Environments
{
    public class IndoorArea : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D other)
        {
            Unit.BaseUnit b =(Unit.BaseUnit)other.GetComponent(typeof(Unit.BaseUnit));
            if (b)
            {
                b.gameObject.layer = 2;
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            Unit.BaseUnit b = (Unit.BaseUnit)other.GetComponent(typeof(Unit.BaseUnit));
            if (b)
            {
                b.gameObject.layer = ConstantLayer.enemy;
            }
        }
    }
}
