/*
 * Reuses MagicBall's homing and hit behaviour unchanged under a separate type.
 */
using UnityEngine;

namespace Bullet
{
    public class MagicBossOrc : MagicBall
    {
    }
}
