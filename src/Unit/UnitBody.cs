/*
 * Lets a game object refer back to the BaseUnit it belongs to.
 */
using UnityEngine;

namespace Unit
{
    public class UnitBody : MonoBehaviour
    {
        public BaseUnit myUnit;
    }
}
